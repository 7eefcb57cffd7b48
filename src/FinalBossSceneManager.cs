using System.Collections;
using UnityEngine;
using PlayerData;

/// <summary>
/// Runs the final boss scene: the players' start, the Adjudicator waking up, its recovery phases and the win when it dies.
/// </summary>
public class FinalBossSceneManager : MonoBehaviour
{
	public static FinalBossSceneManager Instance { get; private set; }

	public AjudDemo boss;

	/// <summary>
	/// The animators over the four altars (powered down while the boss recovers)
	/// </summary>
	public Animator[] OverAltarAnimators;

	/// <summary>
	/// Where each player starts the fight
	/// </summary>
	public Transform[] playerStartPositions;

	/// <summary>
	/// Time from the boss's death to the end of the run
	/// </summary>
	public float endGameDelay = 5f;

	/// <summary>
	/// Whether the boss is down, recovering after its laser broke
	/// </summary>
	[HideInInspector]
	public bool recovering;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		// Cleared only if still this one, so a newer scene's manager is kept.
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// The scene is set up: the players are put at their starting spots
	/// </summary>
	public void StartIntro()
	{
		recovering = false;
		TeleportPlayersToInitialPosition();
	}

	/// <summary>
	/// The boss wakes up: the boss fight begins
	/// </summary>
	public void BossIntro()
	{
		PlayerManager.BossActivated = true;
		PlayerManager.BossDamageTaken = false;
		PlayerDataManager.bossNamesThisRun.Add("The Adjudicator");	// the run's results show it, as the lair records its bosses
		// Written into the slot matching its order among this run's bosses: the third boss goes to
		// index 2. The list must already hold that many slots.
		PlayerDataManager.instance.Data.BossesThisRun[PlayerDataManager.bossNamesThisRun.Count - 1] = "The Adjudicator";
		for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
			PlayersManagementSystem.instance.GetPlayerController(i).inBossRoom = true;

		if (AudioHQ.instance)
			AudioHQ.instance.Play_MX();
	}

	/// <summary>
	/// The boss's health ran out: it plays its death and the run ends in victory
	/// </summary>
	public void KilledBoss()
	{
		if (boss)
			boss.DeathOutro();

		// The run ends endGameDelay seconds later, even when no boss is set.
		StartCoroutine(EndRun());
	}

	private IEnumerator EndRun()
	{
		yield return new WaitForSeconds(endGameDelay);

		// Cleared before the victory, so the boss state does not carry past the run.
		PlayerManager.BossActivated = false;
		PlayersManagementSystem.instance.EndGameVictory();
	}

	public void TeleportPlayersToInitialPosition()
	{
		// Players beyond the given spots stay where they are.
		for (int i = 0; i < PlayersManagementSystem.instance.playerCount && i < playerStartPositions.Length; i++)
		{
			PlayerController player = PlayersManagementSystem.instance.GetPlayerController(i);
			player.transform.position = playerStartPositions[i].position;
			player.transform.rotation = playerStartPositions[i].rotation;
		}
	}
}
