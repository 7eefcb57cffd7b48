using UnityEngine;
using DralaVia.Pooling;

/// <summary>
/// A currency pickup (dropped by enemies and jars): a player touching it gets its amount.
/// </summary>
public class CurrencyDrop : MonoBehaviour
{
	public int amount = 1;

	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player"))
			return;

		PlayerController player = other.GetComponent<PlayerController>();
		if (player == null)
			return;

		PlayersManagementSystem.instance.GetPlayerManager(player.playerNum).CurrencyPickup(amount);
		ObjectPoolingManager.instance.Destroy(gameObject);
	}
}
