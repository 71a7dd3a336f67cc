/*
 * Help icon that blinks each time the bullet count from the OnChangeCountBullets message goes up.
 * The blink holds for ReminderWaitTime.
 */
using UnityEngine;

public class FireIcon : HelpIcon
{
    public float ReminderWaitTime;
    public override void Init()
    {
        base.Init();
        Messenger.AddListener<int>("OnChangeCountBullets", OnChangeCountBullets);
    }

    public override void WhenShowScreen()
    {
        base.WhenShowScreen();
        // Reset to 0 so the first positive bullet count after the screen opens counts as a rise.
        _lastCountBullets = 0;
    }

    private int _lastCountBullets;
    void OnChangeCountBullets(int bullets)
    {
        if (bullets > _lastCountBullets)
        {
            Blink(ReminderWaitTime);
        }
        _lastCountBullets = bullets;
    }
}
