/*
 * One piece of spike debris owned by a DestroyedSpikes3D. Init stores its start pose and draws
 * random explosion and break velocities plus a spin once. Setup restores the pose, picks one of
 * the two velocities and activates the piece. FixedUpdate moves the kinematic body by hand each
 * physics step, and leaving view deactivates the piece and counts it in the parent.
 */
using UnityEngine;

public class LittleSpikes3D : MonoBehaviour
{
	private Vector3 _startVeloExplosion;
	private Quaternion _startRotationExplosion;
    private Vector3 _startPosition;
    private Quaternion _startRotation;
	private Vector3 _startVeloBrake;
	private Rigidbody _body; // Будем разгонять через rigidbody

	private Vector3 _veloMove;
	private Quaternion _rotationMove;

    private DestroyedSpikes3D _parent;

    #region Public

    public void Init(DestroyedSpikes3D parent)
    {
        _parent = parent;
        _startVeloExplosion = Random.onUnitSphere * Random.Range(4f, 8f);
		// Slower than the explosion: 2 to 2.5 against 4 to 8.
		_startVeloBrake = Random.onUnitSphere * Random.Range(2f, 2.5f);
		_startRotationExplosion = Quaternion.Euler(Random.rotation.eulerAngles * Random.Range(0.005f, 0.02f));
        _startPosition = transform.localPosition;
        _startRotation = transform.rotation;
        _body = gameObject.GetComponent<Rigidbody>();
		_body.detectCollisions = false;
		_body.isKinematic = true;

		Setup(false);
    }

    public void Setup(bool isExplosion)
    {
        transform.localPosition = _startPosition;
        transform.rotation = _startRotation;
        _body.velocity = Vector3.zero;
        _body.angularVelocity = Vector3.zero;
		_veloMove = isExplosion ? _startVeloExplosion : _startVeloBrake;
		_rotationMove = _startRotationExplosion;

		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
    }

    #endregion


	#region Unity

	void OnBecameInvisible()//! Вызывают, если стал невидимым, но если это случилось после Disable - то опа, баг. Решение - Setup
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        gameObject.SetActive(false);
        _parent.NotViewCount += 1;
    }

	void FixedUpdate()
	{
		_veloMove *= 0.99f;
		// Same integration as LittleCube3D: 1% drag plus 0.1 taken from x each step, then
		// MovePosition and MoveRotation.
		_veloMove.x -= 0.1F;

		_body.MovePosition(transform.position + _veloMove * Time.fixedDeltaTime);
		_body.MoveRotation(transform.rotation * _rotationMove);
	}

	#endregion
}
