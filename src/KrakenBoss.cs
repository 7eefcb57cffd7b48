using UnityEngine;

/// <summary>
/// The kraken boss: its tentacles and its mouth (BossPieces) pass their hits to the boss's health.
/// </summary>
public class KrakenBoss : MonoBehaviour
{
	public EnemyData enemyData;

	void Awake()
	{
		// Falls back to an EnemyData on this same object when none was set in the Inspector.
		if (enemyData == null)
			enemyData = GetComponent<EnemyData>();
	}

	public void Hit(float damage, int playerNum, bool isCrit)
	{
		enemyData.DoDamage(damage, playerNum, "Tentacle", Vector3.zero, isCrit);
	}

	public void HitMouth(float damage, int playerNum, bool isCrit)
	{
		enemyData.DoDamage(damage, playerNum, "Mouth", Vector3.zero, isCrit);
	}
}
