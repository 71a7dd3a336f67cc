/*
 * Obstacle cube with optional spikes on each side. Restarting shows the spike groups that the unit
 * info enables. IsCollide and IsIntersectSpikes classify a hero hit by its angle from the cube
 * center, and IsIntersectSpikes remembers which spike renderers were hit so SpikesGlow can swap
 * their material. The explosion and break methods spawn debris through the Spawner.
 */
using UnityEngine;
using System;

public class Cube3D : SegmentedUnit3D
{
    enum ColideSide
    {
        Up,
        Down,
        Left
    }

    // Рендеры чтобы менять материалы для шипов
    public MeshRenderer[] ColidedSide;

    [SerializeField]
    public GameObject SpikesUp;
    [SerializeField]
    public GameObject SpikesDown;
    [SerializeField]
    public GameObject SpikesLeft;
    [SerializeField]
    public GameObject SpikesRight;

    /// <summary>
    /// Only up, down and left renderer sets are collected, and IsIntersectSpikes has no right-side
    /// case.
    /// </summary>
    private MeshRenderer[] meshRenderersUp;
    private MeshRenderer[] meshRenderersDown;
    private MeshRenderer[] meshRenderersLeft;

    private bool _isSpikesGlow;

    public static Material MaterialNormal;
    public static Material MaterialGlow;

    protected override void InitInPool()
    {
        base.InitInPool();
        
        meshRenderersUp = SpikesUp.GetComponentsInChildren<MeshRenderer>();
        meshRenderersDown = SpikesDown.GetComponentsInChildren<MeshRenderer>();
        meshRenderersLeft = SpikesLeft.GetComponentsInChildren<MeshRenderer>();
        _isSpikesGlow = false;
        gameObject.GetComponentInChildren<ReturnToPool>().Init(this);
    }

    public void SpikesGlow(bool isGlow)
    {
        if (_isSpikesGlow == isGlow)
        {
            return;
        }

        _isSpikesGlow = isGlow;
        Material material = isGlow ? MaterialGlow : MaterialNormal;
        // Recolors only the renderers last stored in ColidedSide by IsIntersectSpikes, not every
        // spike group.
        SetSpikesMaterial(material, ColidedSide);
    }

    void SetSpikesMaterial(Material material, MeshRenderer[] meshRenderers)
    {
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].sharedMaterial = material;
        }
    }

    public override void Restarting(UnitSegmentInfo info)
    {
        base.Restarting(info);
        SpikesUp.SetActive(_info.IsUp);
        SpikesDown.SetActive(_info.IsDown);
        SpikesLeft.SetActive(_info.IsLeft);
        SpikesRight.SetActive(_info.IsRight);
        // Clears any glow left from the cube's previous use; if _isSpikesGlow is already false,
        // SpikesGlow returns at once.
        SpikesGlow(false);
    }

    // Определяем, что удар героя по капсуле (а не по шипам)
    public bool IsCollide(Vector3 heroPosition)
    {
        // Atan2 gives the hero's angle in the XY plane, in degrees from -180 to 180: 0 is along
        // +x, 90 straight above, -90 straight below.
        Vector3 direction = heroPosition - transform.localPosition;
        double angle = Math.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        // True outside the 45 degree wedge facing +x; e.g. an offset of (1, 2) gives about 63
        // degrees, so true, while (2, 1) gives about 27, so false.
        return angle < -45 || angle > 45;
    }

    // Определяем, что герой врезался в шипы
    public bool IsIntersectSpikes(Vector3 heroPosition, float velocityVertical)
    {
        Vector3 direction = heroPosition - transform.localPosition;
        double angle = Math.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        // The first three checks split the circle into below (-135, -45], above [45, 135) and the
        // left wedge at 135 or more or -135 or less. Each counts only when that side has spikes,
        // and it stores the matching renderers for SpikesGlow.
        if (_info.IsDown && angle > -135 && angle <= -45)
        {
            ColidedSide = meshRenderersDown;
            return true;
        }

        if (_info.IsUp && angle >= 45 && angle < 135)
        {
            ColidedSide = meshRenderersUp;
            return true;
        }

        if (_info.IsLeft && (angle >= 135 || angle <= -135))
        {
            ColidedSide = meshRenderersLeft;
            return true;
        }

        // In the +x wedge the vertical velocity decides: a positive value hits the down spikes, a
        // negative one the up spikes, and zero hits neither.
        if (angle > -45 && angle < 45)
        {
            if (velocityVertical > 0 && _info.IsDown)
            {
                ColidedSide = meshRenderersDown;
                return true;
            }

            if (velocityVertical < 0 && _info.IsUp)
            {
                ColidedSide = meshRenderersUp;
                return true;
            }
        }

        return false;
    }

    // Проверка на взрыв щитом
    public void ShieldExplosion(Vector3 shieldPosition)
    {
        DestroyedShieldCubes.ShieldExplosion(shieldPosition);

        // Spike debris appears only when Optimization.isSpikesSheets is set and at least one side
        // has spikes.
        if (Optimization.isSpikesSheets)
        {
            if (_info.IsUp || _info.IsDown || _info.IsRight || _info.IsLeft)
            {
                DestroyedMiniSpikes.ShieldExplosion(shieldPosition);
            }
        }

        ReturnToPool();
    }

    // Проверка на взрыв огненным шаром
    public void FireballExplosion()
    {
        DestroyedCubes.FireballExplosion();

        if (Optimization.isSpikesSheets)
        {
            if (_info.IsUp || _info.IsDown || _info.IsRight || _info.IsLeft)
            {
                DestroyedSpikes.Setup(_info, true);
            }
        }

        ReturnToPool();
        AudioManager.Instance.Sounds.ShootCub.Play(false);
    }

    /// <summary>
    /// Unlike the explosions, this does not return the cube itself: DestroyedCubes3D.BreakTorque
    /// does that after its coroutine has enabled every mini cube.
    /// </summary>
    public void BreakTorque()
    {
        DestroyedCubes.BreakTorque(this);

        if (Optimization.isSpikesSheets)
        {
            if (_info.IsUp || _info.IsDown || _info.IsRight || _info.IsLeft)
            {
                DestroyedSpikes.Setup(_info, false);
            }
        }

        AudioManager.Instance.Sounds.CubCrash.Play(false);
    }

    /// <summary>
    /// Each of these getters spawns a new pooled object at the cube's local position on every read,
    /// so reading one twice spawns twice.
    /// </summary>
    DestroyedCubes3D DestroyedCubes
    {
        get
        {
             GameObject minicubesGo = Spawner.Instance.MakeMiniCubes(transform.localPosition);
             return minicubesGo.GetComponent<DestroyedCubes3D>();
        }
    }

    DestroyedCubes3D DestroyedShieldCubes
    {
        get
        {
            GameObject minicubesGo = Spawner.Instance.MakeShieldCubes(transform.localPosition);
            return minicubesGo.GetComponent<DestroyedCubes3D>();
        }
    }

    DestroyedCubes3D DestroyedMiniSpikes
    {
        get
        {
            GameObject minicubesGo = Spawner.Instance.MakeMiniSpikes(transform.localPosition);
            return minicubesGo.GetComponent<DestroyedCubes3D>();
        }
    }

    Spikes3D DestroyedSpikes
    {
        get
        {
            GameObject minicubesGo = Spawner.Instance.MakeSpikes3D(transform.localPosition);
            return minicubesGo.GetComponent<Spikes3D>();
        }
    }

}
