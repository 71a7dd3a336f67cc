/// <summary>
/// How many shop heroes are owned out of all of them.
/// </summary>
public class ShopStatInfo
{
    public int AvailableItems;
    public int TotalItems;

    public ShopStatInfo(int available, int total)
    {
        AvailableItems = available;
        TotalItems = total;
    }
}
