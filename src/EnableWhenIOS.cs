using UnityEngine;

public class EnableWhenIOS : MonoBehaviour, ILifeCycle {
    public void Init()
    {
        // This object is shown on iOS only, on init and again on each show.
#if UNITY_IOS
        gameObject.SetActive(true);
#else
        gameObject.SetActive(false);
#endif
    }

    public void WhenShowScreen()
    {
#if UNITY_IOS
        gameObject.SetActive(true);
#else
        gameObject.SetActive(false);
#endif
    }

    public void WhenCloseScreen()
    {
    }
}
