using UnityEngine;

/// <summary>
/// Keeps whether the device is online. IsConnectedToInternet is the value of the last Check;
/// FastCheckInternetConnection asks the device at the moment of the call.
/// </summary>
public class CheckInternet : MonoBehaviour
{
    public static bool IsConnectedToInternet { get; private set; }

    public static bool FastCheckInternetConnection
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public void Init()
    {
        Check();
    }

    public void Check()
    {
        IsConnectedToInternet = FastCheckInternetConnection;
    }
}
