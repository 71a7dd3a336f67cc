/*
 * Bonus that spawns its shield disappear particles at its local position before the base disappear
 * runs.
 */
using UnityEngine;

public class Shield3D : Bonus3D {

    public override void Disapear()
    {
        Spawner.Instance.MakeParticles(Spawner.ParticleType.DisapearShield, transform.localPosition);
        base.Disapear();
    }
}
