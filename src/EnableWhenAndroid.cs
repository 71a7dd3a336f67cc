using UnityEngine;

public class EnableWhenAndroid : MonoBehaviour, ILifeCycle
{
    public void Init()
    {
        // This object is always activated, on init and again on each show.
        gameObject.SetActive(true);

    }

    public void WhenShowScreen()
    {
        gameObject.SetActive(true);
    }

    public void WhenCloseScreen()
    {
    }
}
