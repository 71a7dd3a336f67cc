/*
 * Shows a fire-button hint and hides it again after three seconds. The hide runs only if the
 * object is active in the hierarchy once it has been switched on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class AnimationPadFire : MonoBehaviour {

    public AnimationPadFire()
    {
        
    }
	
    public void StartView()
    {
        gameObject.SetActive(true);
        // StartCoroutine cannot run on an object that is inactive in the hierarchy, so an inactive
        // parent leaves the hint on with no timed hide.
        if (gameObject.activeInHierarchy)
            StartCoroutine(Desapear());
    }

    private IEnumerator Desapear()
    {
        yield return new WaitForSeconds(3);
        gameObject.SetActive(false);
    }
}
