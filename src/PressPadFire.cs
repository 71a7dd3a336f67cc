/*
 * A fire button that highlights on PressFire messages. StartView shows it for 2 s, then fades its
 * alpha to zero over the base fade-out time and hides it.
 */
using System.Collections;
using UnityEngine;
using Utils;

public class PressPadFire : PressBtn {

	public override void Init()
	{
		base.Init();
		Messenger.AddListener("PressFire", OnHighlight);
	}

    public void StartView()
    {
        gameObject.SetActive(true);
        // If the object is inactive in the hierarchy, the button is left switched on with no timed
        // hide.
        if (gameObject.activeInHierarchy)
            StartCoroutine(Desapear());
    }

    private IEnumerator Desapear()
    {
        yield return new WaitForSeconds(2);
        var beginAlpha = Alpha;
        var t = 0f;

        while (t<= TimeOutHighlight)
        {
            // Alpha falls from its starting value toward zero by the eased fraction of
            // TimeOutHighlight.
            Alpha = beginAlpha - beginAlpha* Easing.EaseOut(t / TimeOutHighlight);
            yield return null;
            t += Time.deltaTime;
        }
        gameObject.SetActive(false);
    }
}
