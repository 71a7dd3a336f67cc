using UnityEngine;

public class EnableWhenAndroid : MonoBehaviour, ILifeCycle
{
    public void Init()
    {
        // This object is shown on Android only, on init and again on each show.
#if UNITY_ANDROID
        gameObject.SetActive(true);
#else
        gameObject.SetActive(false);
#endif

    }

    public void WhenShowScreen()
    {
#if UNITY_ANDROID
        gameObject.SetActive(true);
#else
        gameObject.SetActive(false);
#endif
    }

    public void WhenCloseScreen()
    {
    }
}
