using UnityEngine;
using DralaVia.Pooling;

/// <summary>
/// A currency pickup (dropped by enemies and jars): a player touching it gets its amount; a boss core adds to the save's boss currency.
/// </summary>
public class CurrencyDrop : MonoBehaviour
{
	public int amount = 1;
	public bool bossCore;

	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player"))
			return;

		PlayerController player = other.GetComponent<PlayerController>();
		// The collider's own object must hold the PlayerController.
		if (player == null)
			return;

		// A boss core goes to the save's shared total, not to the player who took it.
		if (bossCore)
		{
			PlayerData.PlayerDataManager.instance.Data.BossCurrency += amount;
			UI.UI_Manager.instance.UpdateBossCurrency(PlayerData.PlayerDataManager.instance.Data.BossCurrency);
		}
		else
			PlayersManagementSystem.instance.GetPlayerManager(player.playerNum).CurrencyPickup(amount);
		ObjectPoolingManager.instance.Destroy(gameObject);
	}
}
