/*
 * Wraps SpawnProjectile's shot methods so callers can pass Euler angles in degrees. Each one turns
 * them into a Quaternion and passes zero for both leading arguments.
 */
using UnityEngine;

public class DieBossAttacks_Special : SpawnProjectile {

    public void ShootDirectional_Explosive(Vector3 rot, int force)
    {
        Quaternion rotQ = Quaternion.Euler(rot);
        Shoot_Explosive(0, 0, rotQ, force);
    }
    public void ShootDirectional_Explosive_Giant(Vector3 rot, int force)
    {
        Quaternion rotQ = Quaternion.Euler(rot);
        Shoot_Explosive_Giant(0, 0, rotQ, force);
    }

    public void ShootDirectionalSplit(Vector3 rot)
    {
        Quaternion rotQ = Quaternion.Euler(rot);
        Shoot_Directional_Split(0, 0, rotQ, false);
    }
}
