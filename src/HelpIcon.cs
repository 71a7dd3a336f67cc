/*
 * Hint icon that is hidden until it blinks. A blink fades and grows the icon in, holds it, fades
 * and shrinks it out, then deactivates it. It does not appear at all when the hero uses Tap
 * control; otherwise it blinks once after a delay when the screen opens. Subclasses call Blink to
 * repeat the hint.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpIcon : MonoBehaviour, ILifeCycle
{
    /// <summary>
    /// Fraction of the animation advanced per frame; it must be positive for the loops to end. For
    /// example, 0.05 gives about 20 frames each way.
    /// </summary>
    public float StepEasing;
    public float HelpWaitView; 

    Image _img;
    RectTransform _rectTrans;
    Vector3 _scale;

    public HeroInputDetector Inputor;

    private float _startAlpha;
    private Color _startColor;
    
    private float _easing;

    public virtual void Init()
    {
        _scale = Vector3.one;
        _rectTrans = GetComponent<RectTransform>();
        _img = GetComponent<Image>();
        _startColor = _img.color;
        // The designer-set alpha becomes the peak alpha of every blink.
        _startAlpha = _img.color.a;
        SetAlpha(0);

        gameObject.SetActive(false);
    }
    public virtual void WhenShowScreen()
    {
        SetAlpha(0);
        if (Inputor.Control == HeroInputDetector.ControlType.Tap) 
        {
            gameObject.SetActive(false);
        }
        else
        {
            // This first blink waits a third of HelpWaitView before appearing, then holds for the
            // full HelpWaitView.
            Blink(HelpWaitView,true);
        }            
    }

    public virtual void WhenCloseScreen()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates the object before starting the coroutine, because Unity cannot start coroutines on
    /// an inactive object.
    /// </summary>
    protected void Blink(float waitTime, bool isStartWait = false)
    {
        SetAlpha(0);
        gameObject.SetActive(true);
        StartCoroutine( AnimateBullets(waitTime,isStartWait));
    }
    IEnumerator AnimateBullets(float waitTime, bool isStartWait)
    {
        if (isStartWait)
        {
            yield return new WaitForSeconds(waitTime / 3.0f);
        }
        yield return null;

        for (float i = 0.0f; i <= 1.0f; i += StepEasing)
        {           

            _easing = Utils.Easing.EaseIn(i, Utils.EasingType.Sine);
            
            SetAlpha(_easing* _startAlpha);

            // Scale grows from 0.8 to 1.0 as the eased value goes from 0 to 1.
            _scale.x = _scale.y = _scale.z = _easing * 0.2f + 0.8f;
            _rectTrans.localScale = _scale;
            yield return null;
        }

        // Holds at full size; WaitForSeconds counts scaled time.
        yield return new WaitForSeconds(waitTime);

        for (float i = 0.0f; i <= 1.0f; i += StepEasing)
        {

            _easing = Utils.Easing.EaseOut(i, Utils.EasingType.Sine);
            // Scale shrinks from 1.0 back to 0.8 while alpha falls from the peak to 0.
            _scale.x = _scale.y = _scale.z = 1f - _easing * 0.2f;
            _rectTrans.localScale = _scale;

            SetAlpha(_startAlpha - _easing * _startAlpha);
            yield return null;
        }
        gameObject.SetActive(false);
    }

    void SetAlpha(float value)
    {
        // Only alpha is replaced; the RGB of the colour cached in Init is kept.
        _startColor.a = value;
        _img.color = _startColor;
    }

}
