using UnityEngine;

/// <summary>
/// The hero's fireball. It flies along +x and blows up the first cube it meets.
/// </summary>
public class Projectile3D : BasePoolUnit3D
{
    /// <summary>
    /// Added to the position the fireball is made at.
    /// </summary>
    public Vector3 OffsetPosition;

    [SerializeField]
    private float _speed = 20f;

    private Rigidbody _body;

    protected override void InitInPool()
    {
        base.InitInPool();

        _body = gameObject.GetComponent<Rigidbody>();
        // Leaving the view also sends the fireball back.
        gameObject.GetComponentInChildren<ReturnToPool>().Init(this);
    }

    void FixedUpdate()
    {
        _body.MovePosition(transform.position + Vector3.right * (_speed * Time.fixedDeltaTime));
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        // Only the first cube counts: the fireball is already back in its pool after it.
        if (!gameObject.activeInHierarchy || otherCollider.tag != TagsAndLayers.Cube3DTag)
        {
            return;
        }

        Cube3D cube = otherCollider.gameObject.GetComponent<Cube3D>();
        Vector3 position = cube.transform.localPosition;

        cube.FireballExplosion();
        Spawner.Instance.MakeParticles(Spawner.ParticleType.FireBallExplosion, position);
        Spawner.Instance.StartLightExplosion(position);

        ReturnToPool();
    }
}
