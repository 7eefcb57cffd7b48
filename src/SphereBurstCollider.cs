/*
 * Applies one short burst hit. Setup stores the player number and damage values and creates the
 * hit list. Each enable opens the trigger for 0.05 seconds, then idles for AttackDuration. After
 * that it clears the hit list, disables itself and notifies its area. Setup must run before the
 * object is enabled, because OnTriggerEnter uses the list and the passives lookup that Setup
 * creates.
 */
using UnityEngine;
using DralaVia.Pooling;
using System.Collections.Generic;

public class SphereBurstCollider : MonoBehaviour
{
	float baseDamage = 1.0f;
	float chargeDamage = 1.0f;

	public SphereBurstArea Area;
	public float AttackDuration = 1.0f;
	public GameObject Visual;
	PassiveAbilitiesPlayer passiveAbilities;

	List<GameObject> enemiesAttacked;

	int enemyHitMask;
	int playerNum;

	public void Setup(int num, float damageRatio)
	{
		playerNum = num;
		passiveAbilities = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.GetComponent<PassiveAbilitiesPlayer>();
		enemyHitMask = 1 << 8; //Hardcoded
		enemiesAttacked = new List<GameObject>();
		// baseDamage is the player's full ChargeDamage, and chargeDamage scales it by damageRatio;
		// with ChargeDamage 10 and a ratio of 0.5, a hit deals 5 while the passives receive 10.
		baseDamage = PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeDamage;
		chargeDamage = PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeDamage * damageRatio;
	}

	void OnEnable()
	{
		StartAttack(AttackDuration);
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	public void StartAttack(float onTime)
	{
		StartCoroutine(OnTimer(onTime));
	}

	void OnTriggerEnter(Collider other)
	{
		EnemyData enemyData = other.GetComponent<EnemyData>(); //Check for enemies
		EnemyMover enemyMover = other.GetComponent<EnemyMover>();
		BossPiece bossPart = other.GetComponent<BossPiece>(); //Check for boss part
		Vector3 hitReturn = other.transform.position;
		hitReturn.y = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.position.y;

		// Only the first matching branch runs: enemies, then boss parts, jars, projectiles or
		// explosives that are not just spawned, spike balls, and finally layer 15.
		if (enemyData)
		{
			// The hit list stops the same enemy from being damaged twice within one activation,
			// because several of its colliders can enter the trigger.
			if (SearchEnemyList(other.gameObject))
				return;

			CameraController.Get.swordShake = true;
			enemiesAttacked.Add(other.gameObject);

			enemyData.DoDamage(chargeDamage, playerNum, "Ranged", default(Vector3), false);
			if (enemyData.gameObject.GetComponent<ChargeEnemyAttack>()) enemyData.gameObject.GetComponent<ChargeEnemyAttack>().interruptAttack = true;
			else if (enemyData.gameObject.GetComponent<AutomatonEnemyAttack>()) enemyData.gameObject.GetComponent<AutomatonEnemyAttack>().interruptAttack = true;
			else if (enemyData.gameObject.GetComponent<InfectedEnemyAttackController>()) enemyData.gameObject.GetComponent<InfectedEnemyAttackController>().interruptAttack = true;
			passiveAbilities.DoPassives_Blast(enemyMover, baseDamage, enemyData, true);
		}
		else if (bossPart)
		{
			// Boss parts are keyed by their shared bossData object, so touching several pieces of
			// one boss damages it only once per activation.
			if (SearchEnemyList(bossPart.bossData.gameObject))
				return;
			enemiesAttacked.Add(bossPart.bossData.gameObject);
			bossPart.DoDamage(chargeDamage, playerNum, "Ranged", false);
			// A part flagged isInvincible still gets the DoDamage call, but it does not shake the
			// camera.
			if (!bossPart.isInvincible)
				CameraController.Get.swordShake = true;
		}
		else if (other.gameObject.GetComponent<JarHealth>())
		{
			other.gameObject.GetComponent<JarHealth>().Smash(true);
		}
		else if (other.gameObject.GetComponent<Projectile>() || (other.gameObject.GetComponent<ExplosiveObj>() && !other.gameObject.GetComponent<ExplosiveObj>().justSpawned))
		{
			// Objects with a PoolID go back to the pool; all others are destroyed outright.
			if (other.GetComponent<PoolID>())
				ObjectPoolingManager.instance.Destroy(other.gameObject);
			else
				Destroy(other.gameObject);
		}
		else if (other.gameObject.GetComponent<SpikeBall>())
		{
			if (other.GetComponent<PoolID>())
				ObjectPoolingManager.instance.Destroy(other.gameObject);
			else
				Destroy(other.gameObject);
		}
		else if (other.gameObject.layer == 15) {
			// The force is capped at 1000 and always uses player 0's AoEDamage; AoEDamage 50 gives
			// 500, and 150 is capped to 1000. The origin is one unit above this object.
			other.gameObject.GetComponent<Rigidbody>().AddExplosionForce(Mathf.Min(1000.0f, (PlayersManagementSystem.instance.GetPlayerManager(0).AoEDamage * 10.0f)), transform.position - Vector3.down, 4.0f);
		}
	}

	/// <summary>
	/// A linear scan that compares by reference, which suits the few targets one burst can hit.
	/// </summary>
	bool SearchEnemyList(GameObject enemy)
	{
		foreach (GameObject E in enemiesAttacked)
		{
			if (E == enemy)
				return true;
		}

		return false;
	}

	public void EndAttack()
	{
		// The null check covers EndAttack running before Setup has created the list.
		if (enemiesAttacked != null)
			enemiesAttacked.Clear();
	}

	System.Collections.IEnumerator OnTimer(float onTime)
	{
		//Start attack
		GetComponent<Collider>().enabled = true;
		CameraController.Get.swordShake = true;
		ControllerRumble.Get.AddRumble(0.1f, new Vector2(.5f, .5f), 0.0f, 0.0f);

		//Yield little bit of attack for hit registering
		yield return new WaitForSeconds(0.05f);

		//Stop attack
		GetComponent<Collider>().enabled = false;

		//Yield attack time, which is idle state for playing animation
		yield return new WaitForSeconds(onTime);

		// Clearing the list here lets the same enemies be hit again the next time this pooled
		// collider is enabled.
		EndAttack();

		//Deactivate attack
		gameObject.SetActive(false);

		// Completion is reported last, after this object is disabled, so the area hides its sprite
		// only once the attack has fully ended.
		Area.Completed();
	}
}
