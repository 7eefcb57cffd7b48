/*
 * Fires one projectile from a given position and Euler rotation using the inherited directional
 * shot.
 */
using UnityEngine;

public class BuilderBossAttack_Special : SpawnProjectile {  

    public void ShootBullet(Vector3 pos, Vector3 rot, float heightoffset = 0)
    {
        Shoot_Directional_Location(pos, 0, heightoffset, Quaternion.Euler(rot), false);
    }
    
}
