/*
 * Spawn helpers for derived shooters. They load projectile and explosive prefabs from Resources
 * and place them either at an offset from this transform (forward times forwardOffset, plus
 * heightOffset straight up in world space) or at a given position. Most go through
 * ObjectPoolingManager, while the split, giant, shock bomb, fire bomb and slime variants use plain
 * Instantiate. Bullet variants copy speed, halved when slowed, and damage onto the Projectile
 * component; explosive variants push the Rigidbody with a force.
 */
using UnityEngine;
using UnityEngine.Events;
using LannoDor;
using Loot;
using PlayerItems;
using DralaVia.Pooling;

public class SpawnProjectile : MonoBehaviour {

    [SerializeField]
    protected float speed = 0.1f;
    protected int damage = 1;
    /// <summary>
    /// Copied only onto friendly shots, along with the friendly material.
    /// </summary>
    protected float friendlyDamage = 1;

    //---- Projectiles
    //Base of projectile is (Resources/Projectiles/Projectile)
    protected void Shoot(float forwardOffset, float heightOffset, bool isSlowed = false, bool isFriendly = false)
    {
        GameObject projectile = Resources.Load("Projectiles/Projectile") as GameObject;
        // Example: at the origin facing +Z, forwardOffset 1 and heightOffset 0.5 spawn at (0, 0.5,
        // 1). The height goes along world up, not the caster's local up.
        GameObject proj = ObjectPoolingManager.instance.Instantiate(projectile, this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), this.transform.rotation);
        if (isSlowed)
        {
            proj.GetComponent<Projectile>().speed = speed / 2;
        }
        else
        {
            proj.GetComponent<Projectile>().speed = speed;
        }

        proj.GetComponent<Projectile>().damage = damage;
        // damageEnemies is written on every spawn, true only for friendly shots, so each shot gets
        // the flag for its own kind.
        proj.GetComponent<Projectile>().damageEnemies = isFriendly;
        if(isFriendly)
        {
            proj.GetComponent<Projectile>().friendlyDamage = friendlyDamage;
            proj.GetComponent<Renderer>().material = proj.GetComponent<Projectile>().friendlyMat;
        }
    }

    //Spawn projectile through vector3
    protected void Shoot(Vector3 pos, bool isSlowed = false, bool isFriendly = false, bool overcharged = false)
    {
        GameObject projectile;
        // Overcharged shots use a separate prefab; this overload takes the exact spawn point with
        // no offset.
        if (overcharged)
        {
            projectile = Resources.Load("Projectiles/Projectile_Overcharged") as GameObject;
        }
        else
        {
            projectile = Resources.Load("Projectiles/Projectile") as GameObject;
        }
        // Only the position comes from pos; the rotation is this transform's.
        GameObject proj = ObjectPoolingManager.instance.Instantiate(projectile, pos, this.transform.rotation);
        if (isSlowed)
        {
            proj.GetComponent<Projectile>().speed = speed / 2;
        }
        else
        {
            proj.GetComponent<Projectile>().speed = speed;
        }

        proj.GetComponent<Projectile>().damage = damage;
        proj.GetComponent<Projectile>().damageEnemies = isFriendly;
        if (isFriendly)
        {
            proj.GetComponent<Projectile>().friendlyDamage = friendlyDamage;
            proj.GetComponent<Renderer>().material = proj.GetComponent<Projectile>().friendlyMat;
        }
    }

    //Spawn directional projectile relative to caster
    protected void Shoot_Directional(float forwardOffset, float heightOffset, Quaternion rot, bool isSlowed = false, bool overcharged = false)
    {
        GameObject projectile;
        if (overcharged)
        {
            projectile = Resources.Load("Projectiles/Projectile_Overcharged") as GameObject;
        }
        else
        {
            projectile = Resources.Load("Projectiles/Projectile") as GameObject;
        }
        // The caller supplies the rotation, while the offset still follows this transform's
        // forward.
        GameObject proj = ObjectPoolingManager.instance.Instantiate(projectile, this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), rot);
        if (isSlowed)
        {
            proj.GetComponent<Projectile>().speed = speed / 2;
        }
        else
        {
            proj.GetComponent<Projectile>().speed = speed;
        }

        // Unlike Shoot, the directional variants set only speed and damage and leave damageEnemies
        // and the material as the spawned instance already has them.
        proj.GetComponent<Projectile>().damage = damage;
    }

    protected void Shoot_Directional(Vector3 pos, Quaternion rot, bool isSlowed = false, bool overcharged = false)
    {
        GameObject projectile;
        if (overcharged)
        {
            projectile = Resources.Load("Projectiles/Projectile_Overcharged") as GameObject;
        }
        else
        {
            projectile = Resources.Load("Projectiles/Projectile") as GameObject;
        }
        GameObject proj = ObjectPoolingManager.instance.Instantiate(projectile, pos, rot);
        if (isSlowed)
        {
            proj.GetComponent<Projectile>().speed = speed / 2;
        }
        else
        {
            proj.GetComponent<Projectile>().speed = speed;
        }

        proj.GetComponent<Projectile>().damage = damage;
    }

    //Spawn a directional projectile through a position
    protected void Shoot_Directional_Location(Vector3 pos, float forwardOffset, float heightOffset, Quaternion rot, bool isSlowed = false)
    {
        GameObject projectile = Resources.Load("Projectiles/Projectile") as GameObject;
        // pos is the base point, but the forward offset uses this transform's forward, not rot.
        GameObject proj = ObjectPoolingManager.instance.Instantiate(projectile, pos + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), rot);
        if (isSlowed)
        {
            proj.GetComponent<Projectile>().speed = speed / 2;
        }
        else
        {
            proj.GetComponent<Projectile>().speed = speed;
        }

        proj.GetComponent<Projectile>().damage = damage;
    }

    //Spawn directional split projectile relative to caster
    protected void Shoot_Directional_Split(float forwardOffset, float heightOffset, Quaternion rot, bool isSlowed = false)
    {
        // Created with plain Instantiate rather than the pool, then given speed and damage like
        // the others.
        GameObject proj = (GameObject)Instantiate(Resources.Load("Projectiles/Projectile_Split"), this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), rot);
        if (isSlowed)
        {
            proj.GetComponent<Projectile>().speed = speed / 2;
        }
        else
        {
            proj.GetComponent<Projectile>().speed = speed;
        }

        proj.GetComponent<Projectile>().damage = damage;
    }

    //---- Explosive Projectiles
    protected void Shoot_Explosive(float forwardOffset, float heightOffset) //Relative to caster
    {
        GameObject explosive = Resources.Load("Projectiles/SpikeBall_Movable") as GameObject;
        GameObject expA = ObjectPoolingManager.instance.Instantiate(explosive, this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), this.transform.rotation);
        // AddRelativeForce works in the object's local space, so 350 pushes along the spawn
        // rotation's forward, here the caster's.
        expA.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 350);
    }

    protected void Shoot_Explosive(Vector3 pos)
    {
        GameObject explosive = Resources.Load("Projectiles/SpikeBall_Movable") as GameObject;
        GameObject expA = ObjectPoolingManager.instance.Instantiate(explosive, pos, this.transform.rotation);
        // The local force is (0, 175, 350), lobbing the ball upward as well as forward.
        expA.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0, 0.5f, 1) * 350);
    }

    protected void Shoot_FriendlyExplosive(float forwardOffset, float heightOffset)
    {
        GameObject explosive = Resources.Load("Projectiles/Explosive_Movable") as GameObject;
        GameObject expA = ObjectPoolingManager.instance.Instantiate(explosive, this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), this.transform.rotation);
        expA.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 350);
        // The friendly explosive hurts enemies but not players, and is tinted blue through its own
        // material instance.
        expA.GetComponent<ExplosiveObj>().canHurtPlayer = false;
        expA.GetComponent<ExplosiveObj>().canHurtEnemies = true;
        expA.GetComponent<Renderer>().material.color = Color.blue;
    }

    //Spawn directional explosive projectile relative to caster
    protected void Shoot_Explosive(float forwardOffset, float heightOffset, Quaternion rot, float force)
    {
        GameObject explosive = Resources.Load("Projectiles/SpikeBall_Movable") as GameObject;
        GameObject expA = ObjectPoolingManager.instance.Instantiate(explosive, this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), rot);
        // Same as the fixed-force overload, but with a caller-given rotation and force strength.
        expA.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * force);
    }

    //Spawn directional explosive projectile relative to input
    protected void Shoot_Explosive_Location(Vector3 pos, float forwardOffset, float heightOffset, Quaternion rot, float force)
    {
        GameObject explosive = Resources.Load("Projectiles/SpikeBall_Movable") as GameObject;
        GameObject expA = ObjectPoolingManager.instance.Instantiate(explosive, pos + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), rot);
        // The offset uses this transform's forward added to pos; the force is along the spawned
        // object's own forward.
        expA.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * force);
    }

    protected void Shoot_Explosive_Up(float forwardOffset, float heightOffset, Quaternion rot, float force)
    {
        GameObject explosive = Resources.Load("Projectiles/SpikeBall_Movable") as GameObject;
        GameObject expA = ObjectPoolingManager.instance.Instantiate(explosive, this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), rot);
        // Example with force 100: up 200, forward 150 to 200, and sideways up to ±35, in local
        // space, giving a steep lob with a random drift.
        expA.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(Random.Range(-0.35f,0.35f),2,Random.Range(1.5f,2)) * force);
    }

    protected void Drop_Explosive(float forwardOffset, float heightOffset)
    {
        GameObject explosive = Resources.Load("Projectiles/SpikeBall_Movable") as GameObject;
        // Spawns upright with no force applied.
        GameObject expA = ObjectPoolingManager.instance.Instantiate(explosive, this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), Quaternion.identity);
    }

    //Spawn Giant Explosive
    protected void Shoot_Explosive_Giant(float forwardOffset, float heightOffset, Quaternion rot, float force)
    {
        GameObject projectile = (GameObject)Instantiate(Resources.Load("Projectiles/Explosive_Giant"), this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), rot);
        // Not pooled; pushed along its local forward by the given force.
        projectile.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * force);
    }

    //Spawn Shock Bomb 
    protected void Shoot_Shock_Bomb(float forwardOffset, float heightOffset)
    {
        GameObject explosive = (GameObject)Instantiate(Resources.Load("Projectiles/ShockBomb"), this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), this.transform.rotation);
        // Registered with ShockBombManager before it is pushed.
        ShockBombManager.instance.Add(explosive);
        explosive.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 350);
    }

    //Spawn Fire Bomb 
    protected void Shoot_Fire_Bomb(float forwardOffset, float heightOffset)
    {
        GameObject explosive = (GameObject)Instantiate(Resources.Load("Projectiles/FireBomb_Movable"), this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), this.transform.rotation);
        // Not pooled; always pushed forward with 350.
        explosive.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 350);
    }

    protected void Shoot_Mini_Slime(float forwardOffset, float heightOffset, Quaternion rot)
    {
        GameObject proj = (Resources.Load("Projectiles/SlimeBall") as GameObject);
        GameObject shot = (GameObject)Instantiate(proj, this.transform.position + this.transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), rot);
        // Random.Range(2f, 2f) is always 2, so after ×3 the upward impulse is 6 and each
        // horizontal axis lies in [-4.5, 4.5]. AddForce uses world space here, unlike the relative
        // forces above.
        shot.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(2f, 2f), Random.Range(-1.5f, 1.5f)) * 3, ForceMode.Impulse);
    }
}
