/*
 * Shared base for boss behaviours: Awake starts the Intro coroutine, Die starts Death and, unless
 * a GolemBoss component sits on the same object, tells player manager 0 the boss is dead, and
 * TurnTowardsTarget gradually yaws the boss toward a point. Intro, Death and NextAttack are
 * virtual coroutine hooks for derived bosses.
 */
using System.Collections;
using UnityEngine;

public class BossBase : MonoBehaviour
{
	public int numberOfAttacks;
	public EnemyData enemyData;
	public Animator animator;
	protected bool isDead;
	protected bool followPlayer;
	public float turnSpeed;
	public Transform treasureSpawnLocation;

	protected int playerNum;

	protected virtual void Awake()
	{
		StartCoroutine(Intro());
	}

	protected virtual void Start()
	{
	}

	public void Die()
	{
		StartCoroutine(Death());
		if (!GetComponent<GolemBoss>())
		{
			PlayersManagementSystem.instance.GetPlayerManager(0).BossDead();
		}
	}

	protected virtual IEnumerator Intro()
	{
		return null;
	}

	protected virtual IEnumerator Death()
	{
		return null;
	}

	protected virtual IEnumerator NextAttack(float waitTime)
	{
		return null;
	}

	protected virtual void TurnTowardsTarget(Vector3 target)
	{
		var dir = (target - transform.position).normalized;
		var curRot = transform.rotation;
		curRot.SetLookRotation(dir);

		float step = turnSpeed * Time.deltaTime;
		// Turns at most turnSpeed degrees per second of frame time, then drops pitch and roll so
		// only the yaw changes.
		curRot = Quaternion.RotateTowards(transform.rotation, curRot, step);
		curRot.eulerAngles = new Vector3(0, curRot.eulerAngles.y, 0);

		transform.rotation = curRot;
	}
}
