/// <summary>
/// What one attempt gathered; Hero fills it during the round and sends it with "OnHeroDiedStats".
/// </summary>
public class AttemptStatInfo
{
    public int Distance;
    public float TimePlayed;
    public int Coin;
    public int CubesDestroyed;
    public int Shield;
    public int Bullet;
    public int Fired;
    public string NameHero;
}
