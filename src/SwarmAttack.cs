/*
 * Pooled swarm enemy behaviour. Update turns the swarm angry once its mover switches to Pursue.
 * Initialize and Deactivate reset it to Territorial and calm so that pooled reuse starts fresh.
 * While a player or NugBuddy stays inside the trigger, damage is applied on every physics step
 * unless the enemy's MiniSlimeWait flag is set.
 */
using System.Collections;
using UnityEngine;
using DralaVia.Pooling;

public class SwarmAttack : MonoBehaviour, iPoolable
{
	public int damage = 1;
	public Animator animator;

	/// <summary>
	/// Latches the angry state so the animation bool and attack sound fire only once per Pursue
	/// switch.
	/// </summary>
	private bool pursuit;

	private EnemyData enemyData;
	private EnemyMover enemyMover;

	private IEnumerator damagePlayer;
	private IEnumerator dontDamageTimer;
	private int layerMask;
	private bool dontDamage;
	private float dontDamageTime = 0.25f;

	private void Awake()
	{
		enemyData  = GetComponent<EnemyData>();
		enemyMover = GetComponent<EnemyMover>();
		// Bit mask for layer 9 alone (value 512).
		layerMask = (1 << 9);
	}

    private void Update()
    {
    	if (!pursuit && enemyMover.movePattern == EnemyMover.MovePattern.Pursue)
    	{
    		pursuit = true;
    		animator.SetBool("Angry", true);

    		if (AudioHQ.instance)
				AudioHQ.instance.Play_SX_Swarm_Attack(gameObject);
    	}
    }

	public void Initialize()
	{
		enemyMover.movePattern = EnemyMover.MovePattern.Territorial;
    	pursuit = false;
    	animator.SetBool("Angry", false);

    	// The idle sound starts on each reuse from the pool.
    	if (AudioHQ.instance)
			AudioHQ.instance.Play_SX_Swarm_Idle(gameObject);
	}
	
	public void Deactivate()
    {
    	// Stops any running coroutine so that nothing carries over into the next pooled use.
    	StopAllCoroutines();
    	enemyMover.movePattern = EnemyMover.MovePattern.Territorial;
    	pursuit = false;
    	animator.SetBool("Angry", false);
    }

	public void SetStats()
	{
		// Reads damage from the attached EnemyData's stats, replacing the serialized default.
		damage = GetComponent<EnemyData>()._Data.Damage;
	}

	private void OnTriggerStay(Collider other)
	{
		if (enemyData.MiniSlimeWait)
            return;

		if (other.tag == "Player")
		{
            // Runs every physics step while the player overlaps, so damage repeats at the fixed
            // timestep. Any rate limit is up to LoseHealth.
            PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).LoseHealth(damage, gameObject);
        }
        else if (other.gameObject.GetComponent<NugBuddy>())
        {
            // Goes through the NugBuddy singleton rather than the collided component, and always
            // deals 1.
            NugBuddy.Get.LoseHealth(1);
        }
    }

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player" && damagePlayer != null)
			StopCoroutine(damagePlayer);
    }

	private IEnumerator DamagePlayer(int playerNum)
	{
		while(true)
		{
			// Waits frame by frame while dontDamage is set, then damages once per frame.
			while (dontDamage)
		    	yield return null;

			PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseHealth(damage, gameObject);
			
			yield return null;
		}
	}
}
