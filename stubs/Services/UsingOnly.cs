// Stand-in for outside libraries that src/ only names in `using` lines: the anti-cheat obscured
// types, the tweening library, the table-view library and the cloud-storage subset.
// A namespace from a referenced assembly exists for the compiler only if it holds a type, so each
// one holds an empty internal placeholder class.

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal class UsingOnlyPlaceholder
    {
    }
}

namespace DG.Tweening
{
    internal class UsingOnlyPlaceholder
    {
    }
}

namespace Tacticsoft
{
    internal class UsingOnlyPlaceholder
    {
    }
}

namespace LeanCloud_subset
{
    internal class UsingOnlyPlaceholder
    {
    }
}
