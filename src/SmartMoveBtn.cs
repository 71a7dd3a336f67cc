/*
 * Base for buttons that return to a start anchor on each show and slide vertically to a y computed
 * from an anchor. Subclasses set the start anchor and subscribe to the messages. OnPressSmart
 * moves and highlights, while OnPressSmartAnother only moves. Starting a new slide stops the
 * previous one.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class SmartMoveBtn : PressBtn
{
    private const float TimeMove = 0.25f;

    protected Vector2 _startPos;
    /// <summary>
    /// Kept so that a new move can stop the slide in progress instead of running two at once.
    /// </summary>
    private IEnumerator _corotineMoving;

    public override void WhenShowScreen()
    {
        base.WhenShowScreen();
        SetPositionFromAnchor(_startPos);
    }

    protected void OnPressSmart(float anchor)
    {
        MoveToY(getYFromAnchor(anchor));
        OnHighlight();
    }

    protected void OnPressSmartAnother(float anchor)
    {
        MoveToY(getYFromAnchor(anchor));
    }

    protected void MoveToY(float y)
    {
        // Moves asked for while hidden are dropped, and the next show resets the button to its
        // start anchor.
        if (!gameObject.activeInHierarchy) return;

        if (_corotineMoving!=null)
            StopCoroutine(_corotineMoving);

        _corotineMoving = Moving(y);

        StartCoroutine(_corotineMoving);
    }

    private IEnumerator Moving(float finishY)
    {
        var locPos = _rectTrans.localPosition;
        var startPosY = locPos.y;

        // The offset is measured from the current position, so an interrupting move starts from
        // wherever the last one stopped.
        var deltaPosY = finishY - startPosY;
        var t = 0f;

        while (t <= TimeMove)
        {
            locPos.y = startPosY + deltaPosY *Easing.EaseInOut(t/TimeMove, EasingType.Sine);
            _rectTrans.localPosition = locPos;
            yield return null;
            t += Time.deltaTime;
        }

        // Snaps to the target because the last frame's t may stop short of TimeMove.
        locPos.y = finishY;
        _rectTrans.localPosition = locPos;
    }

    protected virtual float getYFromAnchor(float anchor)
    {
        // By default the anchor spans the full height. For example, 0.25 with a height of 800 and
        // an origin of -400 gives -200.
        return anchor * ScreensUI.ScreenRect.height + ScreensUI.ScreenRect.y;
    }
}
