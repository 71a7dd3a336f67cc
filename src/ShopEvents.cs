/// <summary>
/// Messenger event names broadcast by Shop; listeners must subscribe with these string values.
/// </summary>
public class ShopEvents
{
    public const string ItemPickedAndPlay = "ItemPicked";
    public const string HeroOpened = "HeroOpened";

    public const string HeroBought = "ItemBought";
}
