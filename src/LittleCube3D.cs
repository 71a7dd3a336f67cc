/*
 * One piece of a DestroyedCubes3D debris group. Init records its start pose and draws a random
 * explosion velocity and spin once. Setup restores that pose and leaves the body kinematic and
 * inactive. Explosions move the piece by hand in FixedUpdate, while EnableDynamic hands it to
 * physics, where it falls under sideways gravity after its first contact ends.
 */
using UnityEngine;

public class LittleCube3D : MonoBehaviour
{
    /// <summary>
    /// Static, so every cube shares it; each Init rewrites the same value pointing along -x.
    /// </summary>
    private static Vector3 Gravity;

    private DestroyedCubes3D _parent;
    private Vector3 _startPosition;
    private Quaternion _startRotation;
	private Rigidbody _body; // Будем разгонять через rigidbody

	private Vector3 _startVeloExplosion;
	private Quaternion _startRotationExplosion;

	private Vector3 _veloMove;
	private Quaternion _rotationMove;

	private bool _isGravity;
	private bool _isDoNotUpdate = true;

    private MeshRenderer _render;

    #region Public

    public void Init(DestroyedCubes3D parent)
    {
        _parent = parent;
        Gravity = new Vector3(-5f, 0, 0);
        _startPosition = transform.localPosition;
        _startRotation = transform.rotation;
        _body = gameObject.GetComponent<Rigidbody>();
        // Drawn once per Init, so each reuse of this piece flies the same way: a random unit
        // direction times a speed of 4 to 8.
        _startVeloExplosion = Random.onUnitSphere * Random.Range(4f, 8f);
		// A small fraction (0.5% to 2%) of a random rotation's Euler angles, applied as an
		// increment each physics step.
		_startRotationExplosion = Quaternion.Euler(Random.rotation.eulerAngles * Random.Range(0.005f, 0.02f));
        _render = gameObject.GetComponent<MeshRenderer>();

        Setup();
    }

	// только после выключения
    public void Setup()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        _isDoNotUpdate = true;
        _isGravity = false;
        transform.localPosition = _startPosition;
        transform.rotation = _startRotation;
        _body.velocity = Vector3.zero;
        _body.angularVelocity = Vector3.zero;
        _body.isKinematic = true;
        _body.detectCollisions = false;
        _render.enabled = true;
    }

	public void EnableDynamic()
	{
		gameObject.SetActive(true);
		_body.isKinematic = false;
		_body.detectCollisions = true;
	}

	public void FireballExplosion()
	{
		_isDoNotUpdate = false;
		_veloMove = _startVeloExplosion;
		_rotationMove = _startRotationExplosion;
		gameObject.SetActive(true);
	}

	public void ShieldExplosion(Vector3 directionExplosion)
	{
		_isDoNotUpdate = false;
		_veloMove = 2f * _startVeloExplosion;
		_veloMove.x = 0;
		_veloMove += directionExplosion;
		_rotationMove = _startRotationExplosion;
		gameObject.SetActive(true);
	}

    #endregion


	#region Unity

	void FixedUpdate()
	{
		if (_isGravity)
		{
			_body.AddForce(Gravity, ForceMode.Acceleration);
		}

		if (_isDoNotUpdate)
		{
			return;
		}

		// Each step applies 1% drag and subtracts 0.1 from x; e.g. an x velocity of 5 becomes 4.85
		// after one step.
		_veloMove *= 0.99f;
		_veloMove.x -= 0.1F;

		_body.MovePosition(transform.position + _veloMove * Time.fixedDeltaTime);
		_body.MoveRotation(transform.rotation * _rotationMove);
	}

    void OnCollisionExit(Collision collision)
    {
        // Once the first contact ends, collisions stop and the sideways gravity in FixedUpdate
        // takes over.
        _body.detectCollisions = false;
        _isGravity = true;
    }

    void OnBecameInvisible()//! Вызывают, если стал невидимым, но если это случилось после Disable - то опа, баг. Решение - Setup
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        gameObject.SetActive(false);
        _isDoNotUpdate = true;
        _parent.NotViewCount += 1;
    }

	#endregion

}
