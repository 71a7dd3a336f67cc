/*
 * A lottery cube whose starting local pose is saved by Init. Restore puts the cube back into that
 * pose, stopped, kinematic and active. Begin hands it to physics, and a hard hit plays a sound.
 */
using UnityEngine;

public class PokemonCub:MonoBehaviour
{
	Vector3 _startScale;
	Vector3 _startPosition;

	Rigidbody _body;

	public void Init ()
	{
		_startScale = transform.localScale;
		_startPosition = transform.localPosition;

		// Init must run before Begin or Restore, since both use _body.
		_body = GetComponent<Rigidbody>();
	}

	public void Begin ()
	{
		_body.isKinematic = false;
	}

	public void Restore ()
	{
		_body.isKinematic = true;

		transform.localScale = _startScale;
		transform.localPosition = _startPosition;

		_body.velocity = Vector3.zero;
		_body.angularVelocity = Vector3.zero;
		if (!gameObject.activeSelf)
			gameObject.SetActive (true);

	}
	public void DisablePhysic()
	{
		gameObject.SetActive(false);
	}

	void OnCollisionEnter(Collision collision)
	{
		// A squared relative speed above 30 means a speed above about 5.48; the hit must also be
		// against an object on layer 20.
		if (collision.relativeVelocity.sqrMagnitude > 30f && collision.collider.gameObject.layer == 20)
			AudioManager.Instance.Sounds.LotteryCubesCollided.Play ();
	}
}
