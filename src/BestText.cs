/*
 * Puts a translated label, three spaces, then the saved best distance into the text field each
 * time its screen opens.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;
public class BestText : MonoBehaviour, ILifeCycle
{
    public Text TextField;
    public void Init()
    {
       
    }
    public void WhenShowScreen()
    {
        TextField.text = string.Format("{0}   {1}",
            Localization.StringExtension.TranslateAndDecorate("retry_screen_best"),
            SimpleSingelton<SaveDataFile>.Instance.Data.BestDistance);
    }

    public void WhenCloseScreen()
    {
        
    }
}
