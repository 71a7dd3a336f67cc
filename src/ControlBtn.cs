/*
 * Shows whether a control-scheme button is selected. Selected shows the Back image and a black
 * icon; unselected hides Back and turns the icon white.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlBtn : MonoBehaviour, ILifeCycle
{
    Image Back, Icon;
    public void Init()
    {
        // IsActive uses these children, so Init must run before the setter is used.
        Back = transform.Find("Back").gameObject.GetComponent<Image>();
        Icon = transform.Find("Icon").gameObject.GetComponent<Image>();
    }

    public void WhenShowScreen()
    {
    }

    public void WhenCloseScreen()
    {
    }

    public bool IsActive
    {
        set
        {
            if (value)
            {
                Back.enabled = true;
                Icon.color = Color.black;
            }
            else
            {
                Back.enabled = false;
                Icon.color = Color.white;
            }
        }
    }

}
