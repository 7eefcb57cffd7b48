/*
 * The base attack for a pulsing enemy. BeginPulse starts a loop that waits one second, triggers
 * the Attack animation and waits until canUseAttack becomes true. It then runs one attack chosen
 * by the enemy's modifier and waits rateOfFire minus one second. None spawns a short-lived
 * damaging trigger sphere, ExplosiveShot fires four diagonal explosive shots, and Bullet fires
 * four shots that alternate between diagonal and axis-aligned sets. A stun stops the loop and
 * removes any live sphere, and ending the stun restarts the loop. Subclasses may replace PulseLoop
 * and the pool hooks.
 */
using ParticlePlayground;
using DralaVia.Pooling;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PulseEnemyAttack : SpawnProjectile, iPoolable
{
    public float attackRadius;
    public float rateOfFire = 2f;
    public float pulseDuration = 0.1f;

    public Material explosionMaterial;
    private GameObject sphereAttack;

    public GameObject jellyModel;
    protected Animator jellyAnimator;
    protected bool isAlive = true;
    private int attackDamage;
    private int lastAttack;

    private bool isFirst = true;
    private bool isFirstAttack = true;
    /// <summary>
    /// A handshake flag. The loop waits until code outside this class sets it, then clears it, so
    /// each attack needs a fresh signal.
    /// </summary>
    public bool canUseAttack { get; set; }
    private List<int> attacks = new List<int>() { 0, 1, 2, 3 };

    private EnemyData enemydata;

    bool attackDir = true;
    private void Awake()
    {
        jellyAnimator = jellyModel.GetComponent<Animator>();
        enemydata = GetComponent<EnemyData>();

        // Reseeding from the dungeon seed plus a post-incremented shared index makes the starting
        // Bullet pattern repeatable for a given seed and spawn order. This reseeds Unity's global
        // generator.
        UnityEngine.Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
        attackDir = UnityEngine.Random.Range(0, 2) == 0 ? true : false;
    }

    public virtual void Initialize()
    {
    }

    public virtual void Deactivate()
    {
        StopAllCoroutines();
        if (sphereAttack)
        {
            Destroy(sphereAttack);
        }
    }

    public void BeginPulse()
    {
        StartCoroutine(PulseLoop());
    }

    public void SetStats()
    {
        attackDamage = 1;
    }

    IEnumerator Attack_Normal()
    {
        sphereAttack = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        sphereAttack.transform.position = transform.position;
        // The primitive sphere has a diameter of 1, so attackRadius sets the diameter: a value of
        // 4 gives a sphere of radius 2.
        sphereAttack.transform.localScale = new Vector3(attackRadius, attackRadius, attackRadius);
        for (int i = 0; i < 6; i++)
        {
            // The rods are parented to the sphere, so they are destroyed along with it.
            GameObject rod = Instantiate(Resources.Load<GameObject>("Effects/Lightning Rod"));
            rod.transform.SetParent(sphereAttack.transform);
            rod.transform.localPosition = Vector3.zero;
        }
        sphereAttack.GetComponent<Collider>().isTrigger = true;
        Renderer r = sphereAttack.GetComponent<Renderer>();
        r.sharedMaterial = explosionMaterial;
        r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        r.receiveShadows = false;
        sphereAttack.layer = 11;
        PulseSphere pulse = sphereAttack.AddComponent<PulseSphere>();
        pulse.SetParent(gameObject);
        pulse.damage = attackDamage;
        // The sphere lasts pulseDuration seconds (0.1 by default) while its PulseSphere deals
        // damage.
        yield return new WaitForSeconds(pulseDuration);
        Destroy(sphereAttack);

    }
    IEnumerator Attack_Explosive()
    {

        yield return new WaitForSeconds(.1f);
        // The angles are offsets from the current yaw: a yaw of 30 gives shots at 75, -15, 165 and
        // -105 degrees.
        Shoot_Explosive(0, 0, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + 45, 0)), 150);
        Shoot_Explosive(0, 0, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y - 45, 0)), 150);
        Shoot_Explosive(0, 0, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + 135, 0)), 150);
        Shoot_Explosive(0, 0, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y - 135, 0)), 150);
        // The 0.1 s lead-in plus this wait totals pulseDuration; with the default of 0.1 this wait
        // is zero.
        yield return new WaitForSeconds(pulseDuration - .1f);


    }
    IEnumerator Attack_Bullet(bool isTrue =false)
    {
        yield return new WaitForSeconds(.1f);

        if(isTrue)
        { 
            // These rotations add no yaw from this transform, unlike those in Attack_Explosive.
            Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, 45, 0)), enemydata.isSlowed, enemydata.Overcharged);
            Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, -45, 0)), enemydata.isSlowed, enemydata.Overcharged);
            Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, 135, 0)), enemydata.isSlowed, enemydata.Overcharged);
            Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, -135, 0)), enemydata.isSlowed, enemydata.Overcharged);
        }
        else
        {
            Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, 0, 0)), enemydata.isSlowed, enemydata.Overcharged);
            Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, 90, 0)), enemydata.isSlowed, enemydata.Overcharged);
            Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, 180, 0)), enemydata.isSlowed, enemydata.Overcharged);
            Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, 270, 0)), enemydata.isSlowed, enemydata.Overcharged);
        }
        yield return new WaitForSeconds(pulseDuration - .1f);


    }

    IEnumerator ShieldedEnemyCycle()
    {
        enemydata._InvulnerableShield.SetActive(true);
        while (isAlive)
        {
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                if (Vector3.Distance(transform.position, PlayersManagementSystem.instance.GetPlayerController(i).transform.position) < 3)
                {
                    break;
                }
            }
            yield return null;
        }
    }
    protected virtual IEnumerator PulseLoop()
    {
        while (isAlive)
        {
            yield return new WaitForSeconds(1);
            jellyAnimator.SetTrigger("Attack");
            
            while (!canUseAttack) 
                yield return null;

            canUseAttack = false;

            // Other modifier values run no attack but still wait before the next cycle.
            switch (GetComponent<EnemyData>()._Data.Modifier)
            {
                case Enemies.Enemy.EnemyModifier.None:
                    yield return StartCoroutine(Attack_Normal());
                    break;
                case Enemies.Enemy.EnemyModifier.ExplosiveShot:
                    yield return StartCoroutine(Attack_Explosive());
                    break;
                case Enemies.Enemy.EnemyModifier.Bullet:
                    yield return StartCoroutine(Attack_Bullet(attackDir));
                    // Flipped after each Bullet attack so that the diagonal and axis-aligned
                    // patterns alternate.
                    attackDir = !attackDir;
                    break;
            }
            yield return new WaitForSeconds(rateOfFire - 1);
        }
    }
    public void StunInterrupt(bool on)
    {
        if (on)
        {
            jellyAnimator.SetBool("Stun", true);
            jellyAnimator.SetTrigger("Stunned");
            // This also ends any running Attack_Normal, so the sphere it would have destroyed is
            // removed here.
            StopAllCoroutines();
            if (sphereAttack)
            {
                Destroy(sphereAttack);
            }
        }
        else
        {

            jellyAnimator.SetBool("Stun", false);
            StartCoroutine(PulseLoop());
        }
    }
}
