/*
 * Shows the bullet supply as a row of child icons. Each child of this RectTransform is one slot,
 * set to filled or empty from the count in every OnChangeCountBullets message, and the last filled
 * slot blinks.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class BulletFullCounter : LifeCycleContainer {
    public Sprite HaveBullet;
    public Sprite EmptyBullet;

    private RectTransform _rectTrans;
    private Image[] _bulletsImage;
    private BulletIcon[] _bulletIcons;
    
    private int _maxBullets;

    public override void Init()
    {
        base.Init();

        Messenger.AddListener<int>("OnChangeCountBullets", OnChangeCountBullets);

        _rectTrans = GetComponent<RectTransform>();
        // The slot count is the child count, so each child icon adds one slot. Every child needs
        // an Image and a BulletIcon.
        _maxBullets = _rectTrans.childCount;
        _bulletsImage = new Image[_maxBullets];
        _bulletIcons = new BulletIcon[_maxBullets];

        for (var i = 0; i < _maxBullets; ++i)    
        {
            _bulletIcons[i] = _rectTrans.GetChild(i).gameObject.GetComponent<BulletIcon>();
            _bulletsImage[i] = _rectTrans.GetChild(i).gameObject.GetComponent<Image>();
        }
    }

    private void OnChangeCountBullets(int count)
    {
        var i = 0;
        
        for (i = 0; i < _maxBullets; ++i)
        {
            // A sprite is set only when it differs. For example, with 5 slots and a count of 3,
            // slots 0 to 2 get HaveBullet, slots 3 and 4 get EmptyBullet, and slot 2 blinks.
            if (i < count && (_bulletsImage[i].sprite != HaveBullet)) _bulletsImage[i].sprite = HaveBullet;
            else if (i >= count && (_bulletsImage[i].sprite != EmptyBullet)) _bulletsImage[i].sprite= EmptyBullet;
                    
            // Blinking is cleared on every slot first so that only the newest filled slot keeps
            // blinking.
            _bulletIcons[i].DisableBlink();
        }
        i = count - 1;
        // A count of 0 gives -1 here, so no slot blinks.
        if (i >= 0) _bulletIcons[i].Blink();
    }

    public override void WhenShowScreen()
    {
        
    }

    public override void WhenCloseScreen()
    {
        
    }
}
