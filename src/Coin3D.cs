/*
 * Bonus that spawns its coin disappear particles at its local position before the base disappear
 * runs.
 */
using UnityEngine;

public class Coin3D : Bonus3D {

    public override void Disapear()
    {
        Spawner.Instance.MakeParticles(Spawner.ParticleType.DisapearCoin, transform.localPosition);
        base.Disapear();
    }
}
