/*
 * Pooled set of hero fragments shown when the hero dies. InitInPool adds a LittleHero3D to each
 * child and saves its position. Prepare resets the fragments and parks them active away from play,
 * Explode moves them to the hero and scatters them, and three seconds later Sleep puts each
 * fragment to sleep.
 */
using UnityEngine;

public class HeroFractured : BasePoolUnit3D
{
    private Vector3 _offsetPosition;
    private LittleHero3D[] _littleHeroes;
    private int _childCount;
    /// <summary>
    /// The parking position used by Prepare, to the left of the play area.
    /// </summary>
    private Vector3 StartPos = new Vector3(-100,0,0);

    protected override void InitInPool()
    {
        base.InitInPool();
        _offsetPosition = transform.localPosition;

        _childCount = transform.childCount;
        _littleHeroes = new LittleHero3D[_childCount];

        for(int i=0; i<_childCount; i++)
        {
            // The fragment component is added at runtime once per child, when the pool initializes
            // the object.
            LittleHero3D littleHero = transform.GetChild(i).gameObject.AddComponent<LittleHero3D>();
            _littleHeroes[i] = littleHero;
            littleHero.SavePosition();
        }
    }

    public void Setup()
    {
        // Cancels a pending Sleep call and any coroutines before the object is deactivated.
        CancelInvoke();
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public void Prepare()
    {
        for(int i=0; i<_childCount; i++)
        {
            _littleHeroes[i].Reset();
        }

        gameObject.transform.localPosition = StartPos;
        gameObject.SetActive(true);
    }

    public void Explode(Vector3 heroPosition)
    {
        // The offset saved at pool init keeps the fragments aligned to the hero's model.
        gameObject.transform.localPosition = heroPosition + _offsetPosition;

        for(int i=0; i<_childCount; i++)
        {
            _littleHeroes[i].Explosion();
        }

        // Invoke finds Sleep by name, so renaming that method breaks the delayed call without any
        // compile error.
        Invoke("Sleep", 3f);
    }

    public void Sleep()
    {
        for(int i=0; i<_childCount; i++)
        {
            _littleHeroes[i].Sleep();
        }
    }
}
