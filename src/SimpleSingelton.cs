/// <summary>
/// For a reference type T, creates one shared instance on first Instance read and returns it
/// afterwards.
/// </summary>
public class SimpleSingelton<T> where T :new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (default(T) == null) ? new T() : default(T);
            }
            return _instance;
        }
    }
}
