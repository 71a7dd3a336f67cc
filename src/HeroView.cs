/*
 * Pooled hero model that plays hit and idle animations with matching sounds. InitInPool caches the
 * animator, the first skinned mesh material and a particle or trail object. OnStartGame links the
 * animator's HeroAnimStates behaviours to this view, starts idle sound and starts a loop of random
 * idle variations. OnEndGame unlinks them and stops sound.
 */
using UnityEngine;
using System.Collections;

public class HeroView : BasePoolUnit3D
{
	public Color ColorDeath1 = Color.white;
	public int CountDeath1 = 25;
	public Color ColorDeath2 = Color.white;
	public int CountDeath2 = 25;
	public Color ColorDeath3 = Color.white;
	public int CountDeath3 = 25;

	const string Hit = "hit";
	const string PlayVar = "idleVar";

	private Animator _animator;
	private Material _material;
	private GameObject _particles;
	private Vector2 _idleVarDelay = new Vector2(1, 5);
	
	public bool ParticlesEnable
	{
		get { return _particles.activeSelf; }
		set { _particles.SetActive(value); }
	}
	
	protected override void InitInPool()
	{
		base.InitInPool();
		_animator = gameObject.GetComponentInChildren<Animator>();
		// The material is the shared one, so changes to _IsShadow affect every renderer that uses
		// it.
		_material = FindMaterial(transform);
		var ps = gameObject.GetComponentInChildren<ParticleSystem>();
		if (ps != null)
		{
			_particles = ps.gameObject;
		}
		else
		{
			var tr = gameObject.GetComponentInChildren<TrailRenderer>();
			if (tr != null)
				_particles = tr.gameObject;
			else
				Debug.LogWarningFormat("no particles in Hero: {0}", gameObject.name);
		}
	}
	
	protected static Material FindMaterial(Transform trans)
	{
		{
			Material mat;
			for (int i = 0; i < trans.childCount; i++)
			{
				if (trans.GetChild(i).gameObject.GetComponent<SkinnedMeshRenderer>() != null)
				{
					return trans.GetChild(i).gameObject.GetComponent<SkinnedMeshRenderer>().sharedMaterial;
				}
				mat = FindMaterial(trans.GetChild(i));
				if (mat != null)
					return mat;
			}
		}
		
		return null;
	}

	IEnumerator IdleVarAnimationDelayer()
	{
		while (true)
		{
			// Each wait is random between x and x + y seconds, here 1 to 6.
			yield return new WaitForSeconds(UnityEngine.Random.Range(_idleVarDelay.x, _idleVarDelay.x + _idleVarDelay.y));
			_animator.SetTrigger(PlayVar);
		}
	}

	public void Setup()
	{
		_material.SetInt("_IsShadow", 0);
	}

	public void CollisionWithCub()
	{
		_animator.SetTrigger(Hit);
        AudioManager.Instance.Sounds.Hero.PlayHit();
	}

	public void OnStartGame()
	{
        AudioManager.Instance.Sounds.Hero.Stop();
		foreach (var state in _animator.GetBehaviours<HeroAnimStates>())
			state.Hero = this;
        AudioManager.Instance.Sounds.Hero.PlayIdle();
        StartCoroutine(IdleVarAnimationDelayer());
	}

	public void OnEndGame()
	{
        AudioManager.Instance.Sounds.Hero.Stop();
		foreach (var state in _animator.GetBehaviours<HeroAnimStates>())
			state.Hero = null;
	}

	public void OnVarAnimStart()
	{
        AudioManager.Instance.Sounds.Hero.PlayIdleVar();
	}

	public void OnIdleAnimStart()
	{
        AudioManager.Instance.Sounds.Hero.PlayIdle();
	}
}
