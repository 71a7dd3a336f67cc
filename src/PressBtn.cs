/*
 * Touch zone image that sits at a faint alpha and flashes when highlighted. A flash eases alpha
 * from 0.2 to 1 over 0.25 s, holds for 0.1 s, then eases back over 0.25 s. Subclasses position
 * themselves and subscribe OnHighlight to a message in their own Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class PressBtn : MonoBehaviour, ILifeCycle
{
    protected RectTransform _rectTrans;
    protected Image _img;

    /// <summary>
    /// Alphas run from 0 to 1; the times are in seconds.
    /// </summary>
    protected float MaxAlphaHighlight = 1f;
    protected float MinAlphaHighlight = 0.2f;
    private float TimeInHighlight = 0.25f;
    protected float TimeOutHighlight = 0.25f;
    private float TimeWaitHighlight = 0.1f;

    private Color _fadeColor;

    /// <summary>
    /// anchor is a fraction of ScreensUI.ScreenRect; e.g. (0.165, 0.25) on a 1000x600 rect at
    /// origin (0,0) lands at (165, 150).
    /// </summary>
    protected void SetPositionFromAnchor(Vector2 anchor)
    {
        var pos = _rectTrans.localPosition;
        pos.x = anchor.x * ScreensUI.ScreenRect.width + ScreensUI.ScreenRect.x;
        pos.y = anchor.y * ScreensUI.ScreenRect.height + ScreensUI.ScreenRect.y;
        _rectTrans.localPosition = pos;
    }
    public virtual void Init()
    {
        // The image is tinted white, and only the alpha changes after that.
        _fadeColor = Color.white;
        _rectTrans = GetComponent<RectTransform>();
        _img = GetComponent<Image>();
    }

    public virtual void WhenShowScreen()
    {
        StopAllCoroutines();
        // Showing cancels any running flash and resets the image to the resting alpha.
        Alpha = MinAlphaHighlight;
        _img.enabled = true;
    }

    public virtual void WhenCloseScreen()
    {
        StopAllCoroutines();
        _img.enabled = false;    
    }

    protected virtual void OnHighlight()
    {
        // Coroutines cannot start on an inactive object, so highlights are ignored while it is
        // hidden.
        if (!gameObject.activeInHierarchy) return;
        // A new highlight restarts the flash from the resting alpha instead of running two flashes
        // at once.
        if (_corotineHighlighting != null) StopCoroutine(_corotineHighlighting);
        _corotineHighlighting = Highlighting();
        StartCoroutine(_corotineHighlighting);
    }

    protected float Alpha
    {
        get { return _img.color.a; }
        set
        {
            _fadeColor.a = value;
            _img.color = _fadeColor;
        }
    }
    System.Collections.IEnumerator _corotineHighlighting;
    System.Collections.IEnumerator Highlighting()
    {
        float deltaAlpha = MaxAlphaHighlight - MinAlphaHighlight;
        for (float i = 0.0f; i <= TimeInHighlight; i += Time.deltaTime)
        {
            // Goes from 0.2 at i = 0 toward 1.0 as i reaches TimeInHighlight.
            Alpha = MinAlphaHighlight + deltaAlpha * Utils.Easing.EaseIn(i / TimeInHighlight, Utils.EasingType.Sine);
            yield return null;
        }

        // Snaps to the exact maximum, because the loop can stop just short of it.
        Alpha = MaxAlphaHighlight;
        yield return new WaitForSeconds(TimeWaitHighlight);

        for (float i = 0.0f; i <= TimeOutHighlight; i += Time.deltaTime)
        {
            // Mirrors the rise: starts at 1.0 and eases back toward 0.2.
            Alpha = MinAlphaHighlight + deltaAlpha - deltaAlpha*Utils.Easing.EaseOut(i / TimeOutHighlight, Utils.EasingType.Sine);
            yield return null;
        }
    }
}
