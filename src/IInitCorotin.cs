/// <summary>
/// A pool that fills itself when Pools initialises it.
/// </summary>
public interface IInitCorotin
{
    void Init();
}
