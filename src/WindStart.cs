/*
 * Lowers the force of every CircularGravity beneath this object from MaxForce to MinForce over
 * TimeBlow seconds, following a sine ease-in. Init must cache the components before Begin. Begin
 * restarts the blow from full force.
 */
using System.Collections;
using UnityEngine;
using CircularGravityForce;
using Utils;

public class WindStart:MonoBehaviour
{
	public float TimeBlow;
	public float MinForce = 2f;
	public float MaxForce = 8f;
	CircularGravity[] _gravities;

	public void Init ()
	{
		_gravities = GetComponentsInChildren<CircularGravity> ();
	}

	public void Begin ()
	{

		StopAllCoroutines ();
		StartCoroutine (Blow ());
	}

	void SetForceAll(float force)
	{
		for (int i = 0; i < _gravities.Length; i++)
			_gravities[i].ForcePower = force;
	}

	IEnumerator Blow()
	{
		SetForceAll (MaxForce);
		// With the defaults, delta is 6, so the force is 8 minus 6 times the eased fraction of
		// elapsed time.
		float delta = MaxForce - MinForce;
		var t = 0f;
		while (t <= TimeBlow) {
			SetForceAll (MaxForce - delta * Utils.Easing.EaseIn(t / TimeBlow, Utils.EasingType.Sine));

			yield return null;

			// Time is added after the yield, so the first frame uses t = 0. The final assignment
			// pins the force to MinForce exactly, whatever the last eased value was.
			t += Time.deltaTime;
		}
		SetForceAll (MinForce);
	}
}
