/*
 * One physics piece of a fractured hero. SavePosition must run first: it caches the Rigidbody and
 * the starting local position and freezes the body. Explosion releases it with a push along +x,
 * and Reset puts it back, motionless and frozen.
 */
using UnityEngine;

public class LittleHero3D : MonoBehaviour
{
	private static Vector3 StandartSpeedHero = new Vector3(200, 0, 0);
	Vector3 _startPosition;
	private Rigidbody _body;

	public void SavePosition()
	{
		_startPosition = transform.localPosition;
		_body = gameObject.GetComponent<Rigidbody>();
		_body.isKinematic = true;
	}

	public void DoRotate()
	{
		// The torque is a random rotation's Euler angles scaled by an integer from 10 to 19.
		_body.AddTorque(UnityEngine.Random.rotation.eulerAngles * UnityEngine.Random.Range(10,20));
	}

	public void Explosion()
	{
		_body.isKinematic = false;
		_body.AddForce(StandartSpeedHero);
	}

	public void Sleep()
	{
		_body.Sleep();
	}

	/// <summary>
	/// Each call attaches a new particle instance, so calling it again adds another one.
	/// </summary>
	public void SetDisolve(Material disolveMaterial, GameObject disolveParticles)
	{
		gameObject.GetComponent<MeshRenderer>().sharedMaterial = disolveMaterial;

		var particles = GameObject.Instantiate(disolveParticles);
		particles.transform.SetParent(gameObject.transform);
		particles.transform.localPosition = Vector3.zero;
	}

	public void Reset()
	{
		_body.isKinematic = true;
		transform.localPosition = _startPosition;
		transform.rotation = Quaternion.identity;
		_body.velocity = Vector3.zero;
		_body.angularVelocity = Vector3.zero;
	}
}
