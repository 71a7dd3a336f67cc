/*
 * Scene-wide spawner reached through the static Instance set in Init. Spawn methods take the first
 * child of a pool, re-parent it under the spawner so it leaves the pool, then place and activate
 * it. MakeSegmentUnit maps a unit type to its pool and restarts the unit with the road offset
 * added to y. Dispose hands children that have a BasePoolUnit3D back to their pools.
 */
using UnityEngine;
using System.Collections;

// Простенький спавнер - все делает мгновенно в один кадр
public class Spawner : MonoBehaviour
{
    public enum ParticleType
    {
        DisapearCoin,
        DisapearShield,
        DisapearBullet,
        FireBallExplosion
    }

    // Всевидящее
    private static Spawner _instance;

    // Пулы
    [SerializeField]
    private Pool _cubPool;
    [SerializeField]
    private Pool _coinsPool;
    [SerializeField]
    private Pool _bulletsPool;
    [SerializeField]
    private Pool _shieldsPool;
    [SerializeField]
    private Pool _projectilesPool;
    [SerializeField]
    private Pool _disapearCoin3DPool;
    [SerializeField]
    private Pool _disapearShield3DPool;
    [SerializeField]
    private Pool _disapearBullet3DPool;
    [SerializeField]
    private Pool _fireBallExplosionPool;
    [SerializeField]
    private Pool _miniShieldCubesPool;
    [SerializeField]
    private MultyPool _miniCubesPool;
    [SerializeField]
    private Pool _miniSpikesPool;
    [SerializeField]
    private Pool _markersPool;
    [SerializeField]
    private LightExplosion _lightExplosion;
    [SerializeField]
    private Pool _spikes3D;

    private float _offsetY;
    private float _middleRoadY;

    #region Public

    /// <summary>
    /// Null until Init runs; Cube3D and the bonus classes spawn effects through this.
    /// </summary>
    public static Spawner Instance
    {
        get { return _instance; }
    }

    public void Init()
    {
        _instance = this;
        _lightExplosion.Init();

        // The message carries the road count and y offset handled by OnChangeCountRoads.
        Messenger.AddListener<int, float>("OnChangeCountRoadsAndOffsetY", OnChangeCountRoads);
    }

    public IEnumerator Setup(int countRoads)
    {
        _offsetY = 0f;
        // The middle road height is half the road count; e.g. 3 roads give 1.5, so a marker sits
        // at y 2.5.
        _middleRoadY = countRoads / 2f;
        yield return null;
    }

    public void Dispose()
    {
        // The child count is captured first and child 0 is read on each pass, since ReturnToPool
        // re-parents that child under its pool and the rest shift down.
        for (int i = transform.childCount, j = 0; j < i; j++)
        {
            BasePoolUnit3D poolBase = transform.GetChild(0).gameObject.GetComponent<BasePoolUnit3D>();
            if (poolBase != null)
            {
                poolBase.ReturnToPool();
            }
        }
    }

    void OnChangeCountRoads(int countRoads, float offsetY)
    {
        // The offset shifts both the middle road and every later unit; e.g. 4 roads with offset 2
        // give a middle of 4.
        _middleRoadY = countRoads / 2f + offsetY;
        _offsetY = offsetY;
    }

    public void MakeSegmentUnit(UnitSegmentInfo info)
    {
        Pool pool = null;

        switch (info.UnitType)
        {
            case UnitSegmentInfo.UnitSegmentType.Cub:
                pool = _cubPool;
                break;
            case UnitSegmentInfo.UnitSegmentType.Coin:
                pool = _coinsPool;
                break;
            case UnitSegmentInfo.UnitSegmentType.Bullets:
                pool = _bulletsPool;
                break;
            case UnitSegmentInfo.UnitSegmentType.Shield:
                pool = _shieldsPool;
                break;
            // Unknown unit types are logged and nothing is spawned.
            default:
                Debug.LogErrorFormat("We not have this UnitSegmentType: {0}", info.UnitType);
                return;
        }

        GameObject go = pool.GetUnit();
        SegmentedUnit3D unit3d = go.GetComponent<SegmentedUnit3D>();
        // Re-parenting takes the object out of the pool, so the next GetUnit returns a different
        // child.
        go.transform.SetParent(transform);

        // Shifts y by the current road offset, in this method's copy of the info.
        info.Position.y += _offsetY;
        // Restarting runs while the object is still inactive, before SetActive turns it on.
        unit3d.Restarting(info);
        go.SetActive(true);
    }

    public GameObject MakeParticles(ParticleType type, Vector3 position)
    {
        Pool pool = null;

        switch (type)
        {
            case ParticleType.DisapearCoin:
                pool = _disapearCoin3DPool;
                break;
            case ParticleType.DisapearShield:
                pool = _disapearShield3DPool;
                break;
            case ParticleType.DisapearBullet:
                pool = _disapearBullet3DPool;
                break;
            case ParticleType.FireBallExplosion:
                pool = _fireBallExplosionPool;
                break;
            // Unknown types log a warning and return null, so callers get no object.
            default:
                Debug.LogWarningFormat("We not have this ParticleType: {0}", type);
                return null;
        }

        GameObject go = Make(pool, position);
        // EmitParticles restarts playback and starts a timer that returns the effect after the
        // system's duration.
        ParticleLife lifeCircle = go.GetComponent<ParticleLife>();
        lifeCircle.EmitParticles();

        return go;
    }

    public GameObject MakeShieldCubes(Vector3 position)
    {
        return Make(_miniShieldCubesPool, position);
    }

    public GameObject MakeMiniCubes(Vector3 position)
    {
        // Same steps as Make, but from the MultyPool, which holds a mix of prefabs.
        GameObject go = _miniCubesPool.GetUnit();
        go.transform.SetParent(transform);
        go.transform.localPosition = position;
        go.SetActive(true);

        return go;
    }

    public GameObject MakeMiniSpikes(Vector3 position)
    {
        return Make(_miniSpikesPool, position);
    }

    public void MakeSegmentMarker(float x, string label)
    {
        // Markers sit one unit above the middle road, at z 1.
        Vector3 position = new Vector3(x, _middleRoadY + 1, 1);
        GameObject go = Make(_markersPool, position);
        go.GetComponent<MarkerLabel>().Label.text = label;
    }

    GameObject Make(Pool pool, Vector3 position)
    {
        GameObject go = pool.GetUnit();
        go.transform.SetParent(transform);
        go.transform.localPosition = position;
        go.SetActive(true);

        return go;
    }

    public void MakeProjectile(Vector3 position)
    {
        GameObject go = Make(_projectilesPool, position);
        // The projectile prefab's own offset is added after placement.
        go.transform.localPosition += go.GetComponent<Projectile3D>().OffsetPosition;
    }

    public void StartLightExplosion(Vector3 position)
    {
        _lightExplosion.StartExplosion(position);
    }

    public GameObject MakeSpikes3D(Vector3 position)
    {
        return Make(_spikes3D, position);
    }
    #endregion
}
