/*
 * A help panel that adds its own CanvasGroup on Init so it can fade without catching input.
 * StartView fades it in over 1 s, holds it for 2 s, fades it out over 0.5 s, and then closes it.
 * Closing hides the object and passes the close on to the child elements.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Utils;

public class HelpGroup : LifeCycleContainer
{
    private const float TimeShow = 2;
    private const float TimeIn = 1;
    private const float TimeOut = 0.5f;
    
    protected CanvasGroup _canvasGroup;

    public override void Init()
    {
        base.Init();
        _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        _canvasGroup.interactable = false;
        // Not interactable and not blocking raycasts, so touches go through to the controls
        // underneath.
        _canvasGroup.blocksRaycasts = false;
    }

    public override void WhenShowScreen()
    {
        // Alpha is zeroed before the children show, so nothing is visible until StartView fades
        // the panel in.
        _canvasGroup.alpha = 0;
        base.WhenShowScreen();
    }

    public override void WhenCloseScreen()
    {
        // Stops any running fade, so closing midway does not let the fade carry on.
        StopAllCoroutines();
        gameObject.SetActive(false);

        base.WhenCloseScreen();
    }

    public virtual void StartView(bool isViewFire)
    {
        if (!gameObject.activeInHierarchy) return;

        StopAllCoroutines();
        StartCoroutine(WaitAndClose());
    }

    private IEnumerator WaitAndClose()
    {
        _canvasGroup.alpha = 0;

        {
            var t = 0f;
            while (t <= TimeIn)
            {
                _canvasGroup.alpha = Utils.Easing.EaseIn(t / TimeIn);
                yield return null;
                t += Time.deltaTime;
            }
        }

        // The fade-in loop can stop short of the end, so full opacity is set exactly before the
        // hold.
        _canvasGroup.alpha = 1;
        
        yield return new WaitForSeconds(TimeShow);

        {
            var t = 0f;
            while (t <= TimeOut)
            {
                _canvasGroup.alpha = 1 - Utils.Easing.EaseOut(t / TimeOut);
                yield return null;
                t += Time.deltaTime;
            }
        }

        WhenCloseScreen();
    }
}
