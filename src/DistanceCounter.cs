/*
 * Shows the run distance from OnChangeDistance messages and resets the display to 0 on each show.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceCounter : MonoBehaviour, ILifeCycle
{
    public Text TextField;

    private int _distance;

    public void Init()
    {
        Messenger.AddListener<int>(GameEvents.OnChangeDistance, ViewUpdate);
    }

    public void WhenShowScreen()
    {
        // -1 differs from 0, so ViewUpdate(0) always writes the text. After that, repeated equal
        // distances skip the text update.
        _distance = -1;
        ViewUpdate(0);
    }

    public void WhenCloseScreen()
    {}

    private void ViewUpdate(int distance)
    {
        if (_distance != distance)
        {
            TextField.text = distance.ToString();
            _distance = distance;
        }
    }
}
