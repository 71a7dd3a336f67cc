/*
 * Runs a timed shield around the hero. It grows in, waits out its duration, then explodes and
 * destroys cubes it touches. Begin starts or extends the shield, and the UpdateShield coroutine
 * drives every phase. Setup returns everything to the hidden, collider-off state, and the
 * OnShieldFinish broadcast marks the end.
 */
using UnityEngine;
using System.Collections;

public class HeroShield : MonoBehaviour
{
	public float TimeExplosion = 1f;
	public float MultiScaleBegin = 1.3f;
	public GameObject ShieldExplosioneView;

	public Collider ColliderShield;
	public GameObject ShieldView;
	private Animator _animator;
	private static string Explosion = "Explosion";
	bool _isFinishing;
	bool _isEnable;
	float _time;
	Vector3 _startViewScale;
	private Vector3 _minViewScale;

	public void Init()
	{
		ColliderShield.enabled = false;
		_animator = gameObject.GetComponent<Animator>();
		_startViewScale = ShieldView.transform.localScale;
		_minViewScale = new Vector3 (0.1f, 0.1f, 0.1f);
		ShieldExplosioneView.SetActive(false);
	}

	public void Setup()
	{
		_isEnable = false;
		_isFinishing = false;
		ShieldView.SetActive(false);
		ColliderShield.enabled = false;
		ShieldExplosioneView.SetActive(false);
	}

	public void Dispose()
	{
		StopAllCoroutines();
		Setup();
	}

	public void Begin(float durationShield)
	{
		StopAllCoroutines();
		_time = durationShield;
		// While the shield is up and not exploding, a new Begin only restarts the timer. The grow
		// loop then exits at once, because the scale is already full.
		if (_isEnable && !_isFinishing)
		{
			StartCoroutine(UpdateShield());
			return;
		}
		_isFinishing = false;
		ColliderShield.enabled = false;
		ShieldExplosioneView.SetActive(false);
		ShieldView.transform.localScale = _minViewScale;
		ShieldView.SetActive(true);
		_isEnable = true;
		StartCoroutine(UpdateShield());
	}

	IEnumerator UpdateShield()
	{
		// The scale grows by a factor of 1.3 each frame. From 0.1 to a full scale of 1 this takes
		// 9 frames (0.1 * 1.3^9 ≈ 1.06), then the scale snaps to exact size.
		while (ShieldView.transform.localScale.x < _startViewScale.x)
		{
			ShieldView.transform.localScale *= MultiScaleBegin;
			yield return null;
		}
		ShieldView.transform.localScale = _startViewScale;
		while(_time > 0)
		{
			_time -= Time.deltaTime;
			yield return null;
		}
		_isFinishing = true;
		ShieldView.SetActive(false);
		Messenger.Broadcast(GameEvents.ShakeCamera, TimeExplosion);
        AudioManager.Instance.Sounds.ShieldEnd.Play();
		// The explosion is pinned to where the view was, and the collider is enabled only for this
		// phase, so the shield hits cubes only when it bursts.
		this.transform.position = ShieldView.transform.position;
		ColliderShield.enabled = true;
		ShieldExplosioneView.SetActive(true);
		_animator.SetTrigger(Explosion);
		yield return new WaitForSeconds(TimeExplosion);
		Setup();
		Messenger.Broadcast(GameEvents.OnShieldFinish);
	}

	private void OnTriggerEnter(Collider otherCollider)
	{
		if (otherCollider.tag == "Cube3D")
		{
			// Only cubes level with or ahead of the shield on x are blown up.
			if (otherCollider.transform.position.x >= transform.position.x)
			{
				otherCollider.gameObject.GetComponent<Cube3D>().ShieldExplosion(transform.position);
			}
		}
	}
}
