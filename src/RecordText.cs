/*
 * Shows the distance of the attempt that just ended, taken from the OnHeroDiedStats message;
 * showing or closing the screen changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordText : MonoBehaviour, ILifeCycle
{
    public Text TextField;


    public void Init()
    {
        Messenger.AddListener<AttemptStatInfo>("OnHeroDiedStats", OnHeroDiedStats);
    }

    public void WhenShowScreen()
    {

    }

    public void WhenCloseScreen()
    {

    }

    void OnHeroDiedStats(AttemptStatInfo info)
    {
        TextField.text = info.Distance.ToString();
    }
}
