/*
 * Drives a boss gun that slides along its local Y axis between -1 and 1, firing pooled projectiles
 * at a fixed interval while a head animator's walk speed follows the slide direction. NextPattern
 * waits, then starts one PingPong run. PingPong moves and fires each frame until its sweeps
 * finish, then stops the movement sound and notifies parents through
 * SendMessageUpwards("GunPatternEnded"). Each shot starts ShootGun, which spawns a bullet and
 * briefly shows the muzzle flash. Die stops every coroutine and plays the death trigger.
 */
using System.Collections;
using System.Collections.Generic;
using DralaVia.Pooling;
using UnityEngine;

public class TheMachineBossGun : SpawnProjectile
{
    public Animator headAnimator;
    [HideInInspector]
    public TheMachineBoss machineBoss;
    AttackTypes curAttackType = AttackTypes.PingPong;
    enum AttackTypes
    {
        Follow,
        PingPong,
    }


    public float gunSlideSpeed = 0.01f;
    public float fireRate = 0.5f;
    public float bulletSpeed = 5f;
    int bulletDamage = 1;
    float gunDeviation;
    /// <summary>
    /// Cycles 0, 1, 2 and adds 120 degrees per step to the barrel angle, so each shot continues the
    /// spin instead of snapping back.
    /// </summary>
    int timesBarrelAround = 0;
    Vector3 localGunPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Kept across patterns, so a new PingPong resumes in the last direction.
    /// </summary>
    bool pingPongDirectionRight = true;
    public GameObject gunMouth;

    public GameObject muzzleFlash;
    public Light muzzleFlashLight;
    float muzzleFlashLightStartIntensity;

    void Awake()
    {
        machineBoss = GetComponentInParent<TheMachineBoss>();
        transform.localPosition = localGunPos;
        damage = bulletDamage;
        speed = bulletSpeed;
        // The intensity is cached before zeroing because ShootGun restores this value on every
        // shot.
        muzzleFlashLightStartIntensity = muzzleFlashLight.intensity;
        muzzleFlashLight.intensity = 0;

        headAnimator.SetFloat("walkSpeed", 0);

        // ShootBullet later draws its projectiles from this pool, so Awake must run before any
        // shot.
        ObjectPoolingManager.instance.CreatePool(Resources.Load<GameObject>("Projectiles/MachineBossProjectile"), 20, 5, false);
       
    }

    public void Die()
    {
        StopAllCoroutines();
        headAnimator.SetFloat("walkSpeed", 1);
        StopCoroutine("PingPong");
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Stop_SX_Boss_Machine_Movement(gameObject);
        }

        headAnimator.SetTrigger("Death");
    }

    public IEnumerator NextPattern(float delay)
    {
        yield return new WaitForSeconds(delay);

        StartCoroutine(PingPong(1));
    }

    IEnumerator PingPong(int times)
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Machine_Movement(gameObject);
        }
        int timesSoFar = 0;
        // Starting at fireRate makes the first frame of a pattern fire at once.
        float timeSinceLastShot = fireRate;

        bool hitLeftEdge = false;
        headAnimator.SetFloat("walkSpeed", gunSlideSpeed * 100f);

        while (timesSoFar < times)
        {
            timeSinceLastShot += Time.deltaTime;
            // With fireRate 0.5, timeSinceLastShot 0.25 and timesBarrelAround 1, the angle is 60 +
            // 120 = 180 degrees.
            gunMouth.transform.localEulerAngles = new Vector3(0, 0, (timeSinceLastShot / fireRate) * 120f + (timesBarrelAround * 120));

            if (timeSinceLastShot >= fireRate)
            {
                speed = bulletSpeed;
                timeSinceLastShot = 0;
                StartCoroutine(ShootGun());


                timesBarrelAround += 1;
                if (timesBarrelAround > 2)
                {
                    timesBarrelAround = 0;
                }
            }

            if (pingPongDirectionRight)
            {
                // The position moves by gunSlideSpeed * 59 per second; with the default 0.01 that
                // is 0.59 units per second, so a full edge-to-edge sweep takes about 3.4 seconds.
                localGunPos.y += gunSlideSpeed * Time.deltaTime * 59;
                if (localGunPos.y > 1)
                {
                    localGunPos.y = 1;
                    headAnimator.SetFloat("walkSpeed", -gunSlideSpeed * 100f);
                    pingPongDirectionRight = false;
                }
            }
            else
            {
                localGunPos.y -= gunSlideSpeed * Time.deltaTime * 59;
                if (localGunPos.y < -1)
                {
                    localGunPos.y = -1;
                    headAnimator.SetFloat("walkSpeed", gunSlideSpeed * 100f);
                    pingPongDirectionRight = true;
                    hitLeftEdge = true;
                }
            }

            // A sweep counts only after touching the -1 edge and crossing 0 while moving right.
            // From 0, the gun goes right to 1, left to -1, then right to 0. Snapping y to 0 leaves
            // the gun centred for the next pattern.
            if(pingPongDirectionRight && hitLeftEdge && localGunPos.y > 0)
            {
                timesSoFar++;
                localGunPos.y = 0;
                hitLeftEdge = false;
            }

            
            gameObject.transform.localPosition = localGunPos;

            gunDeviation += gunSlideSpeed;
            yield return null;
        }

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Stop_SX_Boss_Machine_Movement(gameObject);
        }

        PatternEnded();
    }

    void PatternEnded()
    {
        headAnimator.SetFloat("walkSpeed", 0);
        // Parent objects receive this message when the sweeps are done, which lets them pick the
        // next step.
        SendMessageUpwards("GunPatternEnded");
    }

    IEnumerator ShootGun()
    {
        ShootBullet(1, 0.35f);
        muzzleFlashLight.intensity = muzzleFlashLightStartIntensity;
        muzzleFlash.SetActive(true);

        // The two end-of-frame waits keep the flash and light visible for about two frames.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        muzzleFlash.SetActive(false);
        muzzleFlashLight.intensity = 0;
    }

    void ShootBullet(float forwardOffset, float heightOffset, bool isSlowed = false, bool isFriendly = false)
    {
        GameObject prefab = Resources.Load("Projectiles/MachineBossProjectile") as GameObject;
        // With the offsets (1, 0.35), the bullet spawns one unit ahead of the gun and 0.35 units
        // up in world space.
        GameObject projectile = ObjectPoolingManager.instance.Instantiate(prefab, transform.position + transform.forward * forwardOffset + new Vector3(0, heightOffset, 0), transform.rotation);
      
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Machine_BulletAttack(gameObject);
        }

        if (isSlowed)
        {
            // A slowed bullet gets half the gun's speed, so 5 becomes 2.5.
            projectile.GetComponent<Projectile>().speed = speed / 2;
        }
        else
        {
            projectile.GetComponent<Projectile>().speed = speed;
        }

        projectile.GetComponent<Projectile>().damage = damage;

        // Only friendly bullets damage enemies; they also take friendlyDamage and the projectile's
        // friendly material.
        projectile.GetComponent<Projectile>().damageEnemies = isFriendly;
        if (isFriendly)
        {
            projectile.GetComponent<Projectile>().friendlyDamage = friendlyDamage;
            projectile.GetComponent<Renderer>().material = projectile.GetComponent<Projectile>().friendlyMat;
        }
    }
}
