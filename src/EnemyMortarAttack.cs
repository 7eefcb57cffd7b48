/*
 * Fires a salvo of pooled mortar shots from the enemy's position, copying the up and warning times
 * into each shot's BossMortar, and clears enemyMover.isAttacking when the salvo ends.
 */
using UnityEngine;
using System.Collections;
using DralaVia.Pooling;

public class EnemyMortarAttack : EnemyAttack
{
    public float timeBetweenMortars = .5f;
    public float mortarUpTime;
    public float mortarUpWarnTime;
    public int salvoNum;
	[SerializeField] GameObject mortar;
	[SerializeField] Animator animator;

	public override void Attack()
	{
		StartCoroutine(ExplodeTimer());
    }

    IEnumerator ExplodeTimer()
    {
        // Each shot costs .15 s plus timeBetweenMortars, so salvoNum 3 at .5 releases the mover
        // after about 1.95 s, and salvoNum 0 releases it at once.
        for (int i = 0; i < salvoNum; i++)
        {
            yield return new WaitForSeconds(.15f);
            animator.SetTrigger("Shoot");
            if (AudioHQ.instance)
                AudioHQ.instance.Play_SX_Skitterbot_Mortar_Shoot(this.gameObject);

            GameObject tmpShot = ObjectPoolingManager.instance.Instantiate(mortar);
            tmpShot.GetComponent<BossMortar>().upTime = mortarUpTime;
            tmpShot.GetComponent<BossMortar>().warnTime = mortarUpWarnTime;
            tmpShot.transform.position = transform.position;
            yield return new WaitForSeconds(timeBetweenMortars);
        }
        enemyMover.isAttacking = false;
    }

}
