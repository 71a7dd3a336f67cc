using UnityEngine;

public class EnableWhenIOS : MonoBehaviour, ILifeCycle {
    public void Init()
    {
        // This object is always deactivated, on init and again on each show.
        gameObject.SetActive(false);
    }

    public void WhenShowScreen()
    {
        gameObject.SetActive(false);
    }

    public void WhenCloseScreen()
    {
    }
}
