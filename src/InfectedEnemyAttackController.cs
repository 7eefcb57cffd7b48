/*
 * Runs an infected enemy's melee rake attack and resets its state when the pooled object is reused
 * or deactivated. Attack starts the RakeAttack coroutine only when canAttack allows it. The
 * coroutine then checks every frame until attacking is cleared or interruptAttack is set from
 * outside. While canDamage is on, it probes in front of the enemy and damages at most one player
 * per swing. Both endings hand the mover back to proximity movement and restore canAttack after
 * chargeCooldown.
 */
using DralaVia.Pooling;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfectedEnemyAttackController : EnemyAttack, iPoolable
{
    public float attackDamage;
    public float timeAfterAttack = 1;
    public float chargeCooldown = 2;
    public GameObject model;
    public GameObject attackWarnObj;

    private Animator animator;

    private int raycastMask;
    RaycastHit hit;

    [HideInInspector]
    public bool interruptAttack;

    [HideInInspector]
    public bool attacking;
    [HideInInspector]
    public bool canDamage;
    private bool canAttack = true;

    private void Awake()
    {
        raycastMask = (1 << 29) | (1 << 9);
        animator = model.GetComponent<Animator>();
    }
    public void Initialize()
    {
        interruptAttack = false;
        canAttack = true;
        animator.Play("Intro");
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Infected_Spawn(gameObject);
        }
        if (attackWarnObj)
        {
            attackWarnObj.SetActive(false);
        }
    }
    public void Deactivate()
    {
        // Stops a running RakeAttack so it cannot deal damage or change mover state after
        // deactivation.
        StopAllCoroutines();
        enemyMover.movePattern = EnemyMover.MovePattern.Proximity;
        animator.SetBool("isRunning", false);
        animator.SetBool("isMoving", false);
        interruptAttack = false;
        canAttack = true;
    }

    public void SetStats()
    {
        attackDamage = GetComponent<EnemyData>()._Data.Damage;
    }

    public override void Attack()
    {
        if (canAttack)
        {
            StartCoroutine(RakeAttack());
        }
        else
        {
            // While on cooldown, the mover's attacking flag is cleared at once so it does not wait
            // for a swing.
            enemyMover.isAttacking = false;
        }
    }

    private IEnumerator RakeAttack()
    {
        canAttack = false;
        interruptAttack = false;
        canDamage = false;
        animator.SetTrigger("Rake");
        attacking = true;
        // Keeps each swing from damaging more than once, even though the probe repeats every
        // frame.
        bool playerHit = false;
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Infected_Attack(gameObject);
        }
        while (attacking && !interruptAttack)
        {
            if (canDamage && !playerHit)
            {
                // The probe sphere sits one unit up and 0.6 units forward, with a 0.5 radius.
                Collider[] hits = Physics.OverlapSphere(transform.position + transform.up + transform.forward * .6f, .5f);
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].tag == "Player")
                    {
                        playerHit = true;
                        // Damage is truncated, so an attackDamage of 7.9 deals 7.
                        PlayersManagementSystem.instance.GetPlayerManager(hits[i].GetComponent<PlayerController>().playerNum).LoseHealth((int)attackDamage, gameObject);

                        break;
                    }
                }
            }
            yield return null;
        }
        if (interruptAttack)
        {
            animator.SetTrigger("Interrupt");
            // An interrupted swing restores movement and canAttack together, after only
            // chargeCooldown.
            yield return new WaitForSeconds(chargeCooldown);
            attacking = false;
            canDamage = false;
            enemyMover.movePattern = EnemyMover.MovePattern.Proximity;
            enemyMover.searching = false;
            enemyMover.DoubleSpeed(false);
            animator.SetBool("isRunning", false);
            enemyMover.isAttacking = false;
            interruptAttack = false;
            canAttack = true;
            yield break;
        }
        canDamage = false;
        // A completed swing frees movement after timeAfterAttack, but allows a new attack only
        // after a further chargeCooldown. With the defaults, that is 1 + 2 = 3 seconds after
        // damage ends.
        yield return new WaitForSeconds(timeAfterAttack);
        enemyMover.movePattern = EnemyMover.MovePattern.Proximity;
        enemyMover.searching = false;
        enemyMover.DoubleSpeed(false);
        animator.SetBool("isRunning", false);
        enemyMover.isAttacking = false;
        yield return new WaitForSeconds(chargeCooldown);
        canAttack = true;
    }
}
