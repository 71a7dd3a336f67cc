/*
 * Pooled particle effect that plays its ParticleSystem and returns itself to the pool after the
 * system's duration. ReturnToPool stops the timer coroutine, so an earlier return leaves no
 * pending call behind.
 */
using UnityEngine;
using System.Collections;

public class ParticleLife : BasePoolUnit3D
{
    private ParticleSystem _particleSys;

    protected override void InitInPool()
    {
        base.InitInPool();

        _particleSys = gameObject.GetComponent<ParticleSystem>();

        EmitParticles();
    }

    public override void ReturnToPool()
    {
        StopAllCoroutines();

        base.ReturnToPool();
    }

    public void EmitParticles()
    {
        _particleSys.Play();
        StartCoroutine(Finishing());
    }

    private IEnumerator Finishing()
    {
        yield return new WaitForSeconds(_particleSys.duration);

        ReturnToPool();
    }
}
