/*
 * Runs a charging enemy's attack as one coroutine: a wind-up that turns toward where the player is
 * predicted to be, then a straight dash that hurts players it sweeps through and stops at
 * obstacles, then recovery and a cooldown. Attack starts it only while canAttack is true;
 * otherwise it just clears enemyMover.isAttacking. The public interruptAttack flag can end the
 * wind-up early, which skips the dash. enemyMover comes from SetMover on the base class and must
 * be set before Initialize or Attack. Initialize and Deactivate are the pooling hooks, and
 * SetStats copies damage from EnemyData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DralaVia.Pooling;

public class ChargeEnemyAttack : EnemyAttack, iPoolable
{
    /// <summary>
    /// Length of the dash, measured from where the enemy stands when the wind-up ends.
    /// </summary>
    public float attackDistance = 2f;
    /// <summary>
    /// The dash moves chargeSpeed * Time.deltaTime * 59 each frame, so .1 at a deltaTime of .02
    /// gives about .118 units per frame.
    /// </summary>
    public float chargeSpeed = .1f;
    public float timeBeforeAttack = 1f;
    public float timeAfterAttack = 1f;
    public float chargeCooldown = 2f;
    public float attackDamage;
    public GameObject model;
    public GameObject attackWarnObj;
    private Animator animator;
    private int raycastMask;
    private RaycastHit hit;
    /// <summary>
    /// Set false when a charge starts and true again only after the cooldown or the interrupt
    /// recovery, so a second Attack call in that time does not start another charge.
    /// </summary>
    private bool canAttack = true;
    public List<ParticlePlayground.PlaygroundParticlesC> bulletParticle = new List<ParticlePlayground.PlaygroundParticlesC>();
    public ParticlePlayground.PlaygroundParticlesC chargeParticle;
    /// <summary>
    /// Checked on every wind-up frame, and setting it true there aborts the charge before the dash.
    /// </summary>
    [HideInInspector()]
    public bool interruptAttack;

    void Awake()
    {
        // Only colliders on layers 9 and 29 stop the dash.
        raycastMask = (1 << 29) | (1 << 9);
        animator = model.GetComponent<Animator>();
        // Particles are switched off here so they emit only during the wind-up.
        if (bulletParticle.Count != 0)
        {
            for (int i = 0; i < bulletParticle.Count; i++)
            {
                bulletParticle[i].emit = false;
            }
        }
        if (chargeParticle != null)
            chargeParticle.emit = false;
    }

   public void Initialize()
    {
        interruptAttack = false;
        canAttack = true;

        if (attackWarnObj)
        {
            attackWarnObj.SetActive(false);
        }

        // Picks the first target for a newly spawned enemy and gives it to the mover.
        player = PlayersManagementSystem.instance.CanSeeAnyPlayer(0, transform.position);
        enemyMover.player = player;

    }

   public void Deactivate()
   {
       // Only stops the running charge, while Initialize resets the flags on reuse.
       StopAllCoroutines();
   }

   public void SetStats()
   {
       attackDamage = GetComponent<EnemyData>()._Data.Damage;
   }


    public override void Attack()
    {
        // When still on cooldown, the mover is released at once instead of waiting for a charge.
        if (canAttack)
        	StartCoroutine(ChargeAttack());
        else
            enemyMover.isAttacking = false;
    }

    IEnumerator ChargeAttack()
    {
        canAttack = false;
        interruptAttack = false;
        bool hitWall = false;
        animator.SetTrigger("Charge");
        bool bulletAttack = false;

        if (chargeParticle != null)
            chargeParticle.emit = true;

        float t = 0f;

        // With timeBeforeAttack 1, the enemy keeps turning for the first .75 s, then the warning
        // object appears for the last .25 s, and a Bullet enemy fires once when t passes about .33
        // s.
        while (t < timeBeforeAttack)
        {
            if (interruptAttack || !this.gameObject.activeInHierarchy)
                break;

            // Aims ahead of the player along their facing, by their speed times deltaTime times
            // 59, with the height flattened to the enemy's own.
            Vector3 playerPos = player.transform.position + (player.transform.forward * player.Speed * Time.deltaTime * 59);
            playerPos.y = transform.position.y;

            if (GetComponent<EnemyData>()._Data.Modifier == Enemies.Enemy.EnemyModifier.Bullet && (bulletAttack == false) && t > ((timeBeforeAttack) / 3))
            {
                GetComponent<SpecialEnemyModifier>().Attack_Bullet();
                bulletAttack = true;
                if (bulletParticle.Count != 0)
                {
                    for (int i = 0; i < bulletParticle.Count; i++)
                    {
                        bulletParticle[i].emit = true;
                    }
                }

                if (AudioHQ.instance)
                    AudioHQ.instance.Play_SX_Charger_Red_TrippleBullet(gameObject);
            }

            if (t < (timeBeforeAttack) - .25f)
            {
                transform.LookAt(playerPos);
            }
            else
            {
                if (attackWarnObj && !attackWarnObj.activeInHierarchy)
                {
                    attackWarnObj.SetActive(true);
                }
            }
            yield return null;
            t += Time.deltaTime;
        }

        if (bulletParticle.Count != 0)
        {
            for (int i = 0; i < bulletParticle.Count; i++)
            {
                bulletParticle[i].emit = false;
            }
        }

        if (chargeParticle != null)
            chargeParticle.emit = false;

        if (attackWarnObj)
        {
            attackWarnObj.SetActive(false);
        }

        // An interrupted wind-up skips the dash and cooldown, waits half the wind-up time, then
        // retargets and allows a new attack.
        if (interruptAttack)
        {
            GetComponent<Collider>().isTrigger = false;
            animator.SetTrigger("Interrupt");
            yield return new WaitForSeconds(timeBeforeAttack / 2);
            enemyMover.isAttacking = false;
            interruptAttack = false;
            canAttack = true;
            player = PlayersManagementSystem.instance.GetClosestPlayer(transform.position);
            player = PlayersManagementSystem.instance.CanSeeAnyPlayer(player.playerNum, transform.position);
            enemyMover.player = player;
            yield break;
        }
        // The enemy's collider is a trigger only during the dash, so it passes through instead of
        // being blocked.
        GetComponent<Collider>().isTrigger = true;
        animator.SetTrigger("Release");

        if (AudioHQ.instance)
            AudioHQ.instance.Play_SX_Charger_Charge(gameObject);

        Vector3 endPos = transform.position + (transform.forward * attackDistance);
        float specialTimer = 0f;
        // Ends when within .1 of the end point or after an obstacle is hit.
        while (Vector3.Distance(transform.position, endPos) > .1f && !hitWall)
        {
            // ExplosiveShot enemies drop an explosive every .04 s of dash time.
            if (GetComponent<EnemyData>()._Data.Modifier == Enemies.Enemy.EnemyModifier.ExplosiveShot && specialTimer >= .04f)
            {
                GetComponent<SpecialEnemyModifier>().ExplosiveDrop();
                specialTimer = 0f;
            }
            // A short sphere cast with no layer mask, and every collider tagged Player in it loses
            // health on every frame it is found.
            RaycastHit[] hits = Physics.SphereCastAll(new Ray(transform.position, transform.forward), .5f, .1f);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.tag == "Player")
                {
                    PlayersManagementSystem.instance.GetPlayerManager(hits[i].collider.GetComponent<PlayerController>().playerNum).LoseHealth((int)attackDamage, gameObject, false);
                }
            }
            // The ray is exactly this frame's step long, and a hit stops the enemy .5 short of the
            // obstacle.
            if (Physics.Raycast(transform.position, transform.forward, out hit, chargeSpeed * Time.deltaTime * 59, raycastMask))
            {
                transform.position += (hit.distance - .5f) * transform.forward;
                hitWall = true;
            }
            else
                transform.position = Vector3.MoveTowards(transform.position, endPos, chargeSpeed * Time.deltaTime * 59);
            specialTimer += Time.deltaTime;
            yield return null;
        }

        // MiniBoss enemies throw one special attack at the end of the dash, picked by
        // SpecialModNum 1 to 4, and any other value throws nothing.
        if (GetComponent<EnemyData>()._Data.Modifier == Enemies.Enemy.EnemyModifier.MiniBoss)
        {
            if (GetComponent<EnemyData>()._Data.SpecialModNum == 1)
            {
                GetComponent<SpecialEnemyModifier>().SpecialAttack_ExplosiveThrow();
            }
            else if (GetComponent<EnemyData>()._Data.SpecialModNum == 2)
            {
                GetComponent<SpecialEnemyModifier>().SpecialAttack_BulletThrow();
            }
            else if (GetComponent<EnemyData>()._Data.SpecialModNum == 3)
            {
                GetComponent<SpecialEnemyModifier>().SpecialAttack_ExplosiveThrow_Hard();
            }
            else if (GetComponent<EnemyData>()._Data.SpecialModNum == 4)
            {
                GetComponent<SpecialEnemyModifier>().SpecialAttack_BulletThrow_Hard();
            }
        }

        GetComponent<Collider>().isTrigger = false;
        // The mover is freed after timeAfterAttack, but a new charge is allowed only after a
        // further chargeCooldown.
        yield return new WaitForSeconds(timeAfterAttack);
        enemyMover.isAttacking = false;

        yield return new WaitForSeconds(chargeCooldown);
        canAttack = true;
        player = PlayersManagementSystem.instance.GetClosestPlayer(transform.position);
        player = PlayersManagementSystem.instance.CanSeeAnyPlayer(player.playerNum, transform.position);
        enemyMover.player = player;
    }

}
