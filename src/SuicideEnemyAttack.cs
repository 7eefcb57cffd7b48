/*
 * The attack freezes the enemy's movement, waits beforeExplodeTimer seconds, and then deals 1000
 * damage to the enemy itself under the "Suicide" label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuicideEnemyAttack : EnemyAttack
{
	public float beforeExplodeTimer = 0.5f;
    private void Start()
    {

    }

    public override void Attack()
    {
        StartCoroutine(ExplodeTimer());
    }

    private IEnumerator ExplodeTimer()
    {
        GetComponent<EnemyMover>().Speed = 0;

        yield return new WaitForSeconds(beforeExplodeTimer);

        GetComponent<EnemyData>().DoDamage(1000, 0, "Suicide");
    }
}
