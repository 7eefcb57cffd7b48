/*
 * The attack plays a two-second escape. It triggers the Escape animation and swaps the shine
 * particles for dig particles with the dig sound. After one second it stops digging and disables
 * the collider so the enemy can no longer be hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasurebotEscape : EnemyAttack
{
    [SerializeField]
    private EnemyData enemyData;
    [SerializeField]
    private Animator animator;
    
    public CapsuleCollider col;
    public ParticlePlayground.PlaygroundParticlesC shine;
    public ParticlePlayground.PlaygroundParticlesC dig;

    public override void Attack()
    {
        StartCoroutine(Escape());
    }

    private IEnumerator Escape()
    {
        animator.SetTrigger("Escape");

        dig.emit = true;
        shine.emit = false;

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Turret_Dig(gameObject);
        }

        yield return new WaitForSeconds(1);
        dig.emit = false;

        col.enabled = false;

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Stop_SX_Turret_Dig(gameObject);
        }

        yield return new WaitForSeconds(1);

        // Clears the inherited mover's attacking flag before the death call, which ends the enemy.
        enemyMover.isAttacking = false;
        enemyData.Death(false, 0, true);
    }
}
