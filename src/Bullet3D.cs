/*
 * Bonus that spawns its bullet disappear particles at its local position before the base disappear
 * runs.
 */
using UnityEngine;

public class Bullet3D : Bonus3D {

    public override void Disapear()
    {
        Spawner.Instance.MakeParticles(Spawner.ParticleType.DisapearBullet, transform.localPosition);
        base.Disapear();
    }
}
