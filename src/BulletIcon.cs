/*
 * Animates one bullet icon as a pulse: the scale grows by a fixed amount, then eases back to
 * normal. Blinking repeats that pulse with a short pause for as long as a flag stays set. The flag
 * survives disabling, so OnEnable restarts the blink.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using Utils;

public class BulletIcon : MonoBehaviour, ILifeCycle
{
    private const float TimeAppear1 = 0.15f;
    private const float TimeAppear2 = 0.25f;
    private const float TimeWaitBlink = 0.2f;

    private RectTransform rect;

    /// <summary>
    /// Unity stops coroutines when the object is deactivated, and this flag lets OnEnable start the
    /// blink again.
    /// </summary>
    private bool isBlink;
    private const float delta = 0.35f;
    /// <summary>
    /// Added to Vector3.one, so the peak scale is 1.35 on each axis.
    /// </summary>
    private Vector3 deltaScale;

    public void Init()
    {

        isBlink = false;
        deltaScale =new Vector3(delta,delta,delta);

        rect = gameObject.GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        if (isBlink)
        {
            Blink();
        }
    }

    public void Blink()
    {
        isBlink = true;
        // The flag is set before the activity check, so a blink requested while hidden starts when
        // the object is re-enabled.
        if (!gameObject.activeInHierarchy) return;

        // Stopping first keeps a pulse or blink that is already running from fighting the new one.
        StopAllCoroutines();
        StartCoroutine(Blinking());        
    }

    public void DisableBlink()
    {
        isBlink = false;
    }

    public void Appear()
    {
        if (!gameObject.activeInHierarchy) return;

        StopAllCoroutines();
        StartCoroutine(Appearing());
    }

    private IEnumerator Blinking()
    {
        // The do-while always plays at least one pulse. DisableBlink ends the loop only after the
        // current pulse and wait.
        do
        {
            yield return StartCoroutine(Appearing());
            yield return new WaitForSeconds(TimeWaitBlink);
        } while (isBlink);
    }

    private IEnumerator Appearing()
    {
        float t = 0;
        while (t <= TimeAppear1)
        {
            // The scale grows by deltaScale times the eased fraction over 0.15 s, then shrinks
            // back over 0.25 s using the reversed fraction.
            rect.localScale = Easing.EaseOut(t / TimeAppear1) * deltaScale +Vector3.one;
            yield return null;
            t += Time.deltaTime;
        }
        
        t = 0;
        while (t <= TimeAppear2)
        {
            rect.localScale = Easing.EaseIn(1 - t / TimeAppear2) * deltaScale + Vector3.one;
            yield return null;
            t += Time.deltaTime;
        }

        // The loops can end on a frame that overshoots the time, so the scale is snapped to
        // exactly one here.
        rect.localScale = Vector3.one;
    }

    private void ResetScale()
    {
        rect.localScale = Vector3.one;
    }

    public void WhenShowScreen()
    {}

    public void WhenCloseScreen()
    {}
}
