/*
 * Shop display of a hero. It records its starting local scale and position so Restore can undo any
 * moving or scaling, and it toggles a shadow flag on its first skinned mesh material, found by the
 * same depth-first child search as in HeroView.
 */
using UnityEngine;

public class HeroViewShop : MonoBehaviour
{
	private Animator _animator;
	private Material _material;

	public bool Animator
	{
		get { return _animator.enabled; }
		set { _animator.enabled = value; }
	}

	Vector3 _startScale;
	Vector3 _startPosition;
	public void Init()
	{
		_startScale = transform.localScale;
		_startPosition = transform.localPosition;
		_animator = gameObject.GetComponentInChildren<Animator>();
		_material = FindMaterial(transform);
	}

	public void Restore()
	{
		transform.localScale = _startScale;
		transform.localPosition = _startPosition;
	}

	public void InitLottery()
	{
		Init();
	}

	/// <summary>
	/// This writes to the shared material, so any other renderer using that material changes too.
	/// </summary>
	public void Shadow(int value)
	{
		_material.SetInt("_IsShadow", value);
	}

	protected static Material FindMaterial(Transform trans)
	{
		Material mat = null;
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
		return null;
	}
}
