/*
 * Debris group of mini cubes. On pool setup it binds each child LittleCube3D to itself. The
 * explosion methods set every cube moving, while BreakTorque enables cube physics a few per frame
 * and then returns the source cube. Each cube leaving view adds one to NotViewCount, and reaching
 * the cube count returns the group to its pool.
 */
using UnityEngine;
using System.Collections;

public class DestroyedCubes3D : BasePoolUnit3D
{
    private LittleCube3D[] _cubes;
	private int _count;
	private int _notViewcount;
    /// <summary>
    /// Cubes enabled per frame in EnableDynamic; with 3, the first frame enables cube 0, the next
    /// cubes 1 to 3, then 4 to 6.
    /// </summary>
    public static int CountEnableMiniCubes = 3;

	public int NotViewCount
	{
		get { return _notViewcount; }
		set
		{
			_notViewcount = value;
			if (_notViewcount == _count)
			{
				ReturnToPool();
			}
		}
	}

    protected override void InitInPool()
    {
        _cubes = gameObject.GetComponentsInChildren<LittleCube3D>();
        _count = _cubes.Length;

        for (int i = 0; i < _count; i++)
        {
            _cubes[i].Init(this);
        }
    }

    protected override void DeinitInPool()
    {
        StopAllCoroutines();

        for (int i = 0; i < _count; i++)
        {
            _cubes[i].Setup();
        }

		_notViewcount = 0;
    }

    public void BreakTorque(BasePoolUnit3D cub)
    {
        StartCoroutine(EnableDynamic(cub));
    }

    IEnumerator EnableDynamic(BasePoolUnit3D cub)
    {
        int i = 0;
        while (i < _count)
        {
            _cubes[i].EnableDynamic();

            if (i % CountEnableMiniCubes == 0)
            {
                yield return null;
            }
            i++;
        }

        cub.ReturnToPool();
    }

    public void FireballExplosion()
    {
        for (int i = 0; i < _count; i++)
        {
            _cubes[i].FireballExplosion();
        }
    }

    public void ShieldExplosion(Vector3 shieldPosition)
    {
        // Points from the shield to the debris, scaled to length 10 and added to each cube's own
        // random velocity.
        Vector3 direction = transform.position - shieldPosition;
        direction.Normalize();
        direction *= 10;

        for (int i = 0; i < _count; i++)
        {
            _cubes[i].ShieldExplosion(direction);
        }
    }

}
