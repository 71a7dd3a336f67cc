/*
 * Play buttons on the retry screen. StartView opens the quick-start button, showing the remaining
 * count, when the player has quick starts; otherwise it opens the retry button. Closing fires both
 * close animations, and WhenFinishedClosing deactivates both buttons afterwards. Clicks restart
 * the run through the root launcher, normally or with a quick start.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
public class PlayBtn : MonoBehaviour, ILifeCycle
{
    const string OpenTriger = "Open";
    const string CloseTriger = "Close";

    //----- Инспектор
    public RootLauncher root;
    public GameObject retryBtn;
    public GameObject quickBtn;
    public Text quickTxt;
    public Animator quickBtnAnimator;
    public Animator retryBtnAnimator;
    //-----

    private SaveData _saveData;

    public void Init()
    {
        _saveData = SimpleSingelton<SaveDataFile>.Instance.Data;
    }

    public void WhenShowScreen()
    {
    }

    public void StartView()
    {
        // Exactly one button is opened: quick start when the count is above 0, otherwise retry.
        bool hasAnyBoost = _saveData.CountQuickStart > 0;
        if (hasAnyBoost)
        {
            quickTxt.text = _saveData.CountQuickStart.ToString();
        }
        
        if (hasAnyBoost)
        {
            quickBtn.SetActive(true);
            quickBtnAnimator.SetTrigger(OpenTriger);
        }
        else
        {
            retryBtn.SetActive(true);
            retryBtnAnimator.SetTrigger(OpenTriger);
        }
    }

    public void WhenCloseScreen()
    {
        // Both animators get the close trigger, whichever button was opened.
        quickBtnAnimator.SetTrigger(CloseTriger);
        retryBtnAnimator.SetTrigger(CloseTriger);
    }

    /// <summary>
    /// Called once closing has played out, and also before StartView when the buttons need to be
    /// reopened.
    /// </summary>
    public void WhenFinishedClosing()
    {
        quickBtn.SetActive(false);
        retryBtn.SetActive(false);
    }

    public void OnRetry()
    {
        root.RestartGame(false);
    }

    public void OnQuickStart()
    {
        // Spends one quick start and saves before restarting, for example 5 becomes 4.
        _saveData.CountQuickStart--;
        SimpleSingelton<SaveDataFile>.Instance.Save();

        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "HyperJump", 1, "RoundItem", "RoundId");
        root.RestartGame(true);
    }
}
