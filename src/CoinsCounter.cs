/*
 * Shows the coin total in a text field. It reads saved data on Init and on each show, and replaces
 * the text with the value carried by each OnChangeCountCoins message.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsCounter : MonoBehaviour, ILifeCycle
{
    public Text TextField;


    public void Init()
    {
        Messenger.AddListener<int>("OnChangeCountCoins", OnAddCoins);

        TextField.text = SaveDataFile.Instance.Data.Coins.ToString();
    }

    public void WhenShowScreen()
    {
        TextField.text = SaveDataFile.Instance.Data.Coins.ToString();
    }

    public void WhenCloseScreen()
    {
        
    }

    private void OnAddCoins(int count)
    {
        // The message value is shown as the total; it is not added to the current count.
        TextField.text = count.ToString();
    }
}
