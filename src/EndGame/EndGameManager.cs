/*
 * Runs the end-of-run results scene. Go clears gameplay, places loot box slots and defeated boss
 * models, splits each enemy group from Data into per-type queues, and then calls StartSpawn.
 * StartSpawn begins a chain of coroutines, and each one starts the next when its queue or counter
 * runs out. The fixed order is jellyfish, automaton, slime, nugz, charger, totem, bosses, then
 * common to epic boxes, with a text event for every item. The canContinue flag is shared: while it
 * is false the steps raise events, and once it is true a Submit press in Update hands control to
 * UI_Manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EndGame;
using DungeonData;
using LannoDor;
using Enemies;
using Loot;
using UI;

namespace EndGame
{
/// <summary>
/// Serializable entry for one enemy kind; Go reads Type to choose a queue and passes Prefab and
/// Amount to SetupGroup.
/// </summary>
[System.Serializable]
public class EndGameEnemyGroup
{
	public string Keycode;
	public Enemy.EnemyType Type;
	public int Amount;
	public GameObject Prefab;
}

/// <summary>
/// Serializable entry for one loot box kind, with its count and prefab.
/// </summary>
[System.Serializable]
public class EndGameLootBoxGroup
{
	public string Keycode;
	public LootBoxTypes Type;
	public int Amount;
	public GameObject Prefab;
}


public class EndGameManager : MonoBehaviour
{
	/// <summary>
	/// Singleton reference assigned in Awake; a later instance's Awake overwrites it.
	/// </summary>
	public static EndGameManager instance {get; private set;}
	/// <summary>
	/// Delay for the text updates of spawning in enemies
	/// </summary>
	public float EnemiesTextDelay = 0.9f;
	/// <summary>
	/// Delay for the text updates of spawning in loot boxes
	/// </summary>
	public float BoxesTextDelay = 1f;
	/// <summary>
	/// Delay for the text updates of spawning in bosses
	/// </summary>
	public float BossesTextDelay = 1f;

	public GameData Data;
	public GameObject Container;
	public GameObject Discover;
	public Transform CommonLootHolder;
	public Transform UncommonLootHolder;
	public Transform RareLootHolder;
	public Transform EpicLootHolder;
	public Transform[] BossHolders;
	public EndGame_UI UI;
	public Transform SpawnLocation;
	public Camera Cam;
	public GameObject NewPortalNotification;

	/// <summary>
	/// Queues of single enemy objects, filled by SetupGroup during Go and drained one per step by
	/// the matching spawn coroutine.
	/// </summary>
	Queue<GameObject> JellyGroups = new Queue<GameObject>();
	Queue<GameObject> AutomatonGroups = new Queue<GameObject>();
	Queue<GameObject> ChargerGroups = new Queue<GameObject>();
	Queue<GameObject> SlimeGroups = new Queue<GameObject>();
	Queue<GameObject> TotemGroups = new Queue<GameObject>();
	Queue<GameObject> NugzGroups = new Queue<GameObject>();

	/// <summary>
	/// Set during setup and counted down to zero by the spawn chain; a box counter can exceed the
	/// five slots that are visible per tier.
	/// </summary>
	int CommonBoxes, UncommonBoxes, RareBoxes, EpicBoxes, Bosses;

	/// <summary>
	/// The event properties stay null until Go creates them, so a spawn coroutine must not run
	/// before Go.
	/// </summary>
	public class UpdateEventEnemies : UnityEvent<Enemy.EnemyType, float> { }
	public class UpdateEventBoxes : UnityEvent<LootBoxTypes, float> { }
	public class UpdateEventBosses : UnityEvent<float> { }
	public UpdateEventEnemies TextUpdateEventEnemies {get;set;}
	public UpdateEventBoxes TextUpdateEventBoxes {get;set;}
	public UpdateEventBosses TextUpdateEventBosses {get;set;}

	/// <summary>
	/// canContinue is set by the first Submit or by the end of the chain, and it silences text
	/// events; isOpen is set by StartSpawn and enables the input check in Update.
	/// </summary>
	bool canContinue;
	bool isOpen;
	Vector3 randRot;

	/// <summary>
	/// Hides every weapon display and box slot so that only what setup turns on later is visible,
	/// and keeps the whole Container hidden until Go.
	/// </summary>
	void Awake()
	{
		instance = this;

		for (int i = 0; i < Discover.transform.childCount; i++)
		{
			Discover.transform.GetChild(i).gameObject.SetActive(false);
		}

		for (int i = 0; i < CommonLootHolder.childCount; i++)
		{
			CommonLootHolder.GetChild(i).gameObject.SetActive(false);
		}
		for (int i = 0; i < UncommonLootHolder.childCount; i++)
		{
			UncommonLootHolder.GetChild(i).gameObject.SetActive(false);
		}
		for (int i = 0; i < RareLootHolder.childCount; i++)
		{
			RareLootHolder.GetChild(i).gameObject.SetActive(false);
		}
		for (int i = 0; i < EpicLootHolder.childCount; i++)
		{
			EpicLootHolder.GetChild(i).gameObject.SetActive(false);
		}
		Container.SetActive(false);
	}

	void Update()
	{
		if (isOpen) // input check for window
		{
			if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, 0))
			{
				// The first Submit fills in the final text at once and sets canContinue, which
				// also stops further text events; a second Submit calls Continue.
				if (!canContinue)
				{
					UI.HardSetText(Data);
					canContinue = true;
				}
				else
				{
					if (UI_Manager.instance)
						UI_Manager.instance.Continue();
				}
				// Clears Submit, Cancel and the Unity axes so this press is not read again on a
				// later frame.
				Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
				Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
				Input.ResetInputAxes();
			}
		}
	}

	/// <summary>
	/// Entries 0 to 3 of LootBoxEndGameGroups are taken as common, uncommon, rare and epic. Each
	/// tier has five slots, so an Amount of 7 shows slots 0 to 4 while the counter becomes 7. The
	/// counters add to their current value.
	/// </summary>
	void SetupLootBoxes()
	{
		for (int i = 0; i < Data.LootBoxEndGameGroups[0].Amount; i++)
		{
			if (i < 5) // We can only spawn 5 boxes
				CommonLootHolder.GetChild(i).gameObject.SetActive(true);
			CommonBoxes++;
		}
		for (int i = 0; i < Data.LootBoxEndGameGroups[1].Amount; i++)
		{
			if (i < 5) // We can only spawn 5 boxes
				UncommonLootHolder.GetChild(i).gameObject.SetActive(true);
			UncommonBoxes++;
		}
		for (int i = 0; i < Data.LootBoxEndGameGroups[2].Amount; i++)
		{
			if (i < 5) // We can only spawn 5 boxes
				RareLootHolder.GetChild(i).gameObject.SetActive(true);
			RareBoxes++;
		}
		for (int i = 0; i < Data.LootBoxEndGameGroups[3].Amount; i++)
		{
			if (i < 5) // We can only spawn 5 boxes
				EpicLootHolder.GetChild(i).gameObject.SetActive(true);
			EpicBoxes++;
		}
	}

	/// <summary>
	/// Walks the defeated bosses from last to first. With BossesDefeated 3, BossesThisRun[2] goes
	/// into holder 0, [1] into holder 1 and [0] into holder 2. Both BossesThisRun and BossHolders
	/// need at least BossesDefeated entries.
	/// </summary>
	void SetupBosses()
	{
		List<string> temp = Data.BossesThisRun;

		for (int i = Data.BossesDefeated; i > 0; i--)
		{
			GameObject g = (GameObject)Object.Instantiate(Resources.Load<GameObject>("EndGame/Bosses/" + temp[i - 1]));
			Bosses++;

			// Parenting comes first, then the local transform is reset so the model sits at the
			// holder origin at unit scale.
			g.transform.SetParent(BossHolders[Data.BossesDefeated - i]);
			g.transform.localScale = Vector3.one;
			g.transform.localPosition = Vector3.zero;
			g.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}

	/// <summary>
	/// Entry point for the results screen; win sets the colour and label of WinText and chooses the
	/// fanfare.
	/// </summary>
	public void Go(bool win)
	{
		EnemySpawnManager.instance.Cleanup();

		if (BossLair.instance)
			BossLair.instance.DisableBosses(true);

		EnvironmentManager.instance.EndGameLights();

		Container.SetActive(true);

		AudioHQ.instance.Play_SX_Milera_Fire_Small_Indoors_Loop(Discover);
		AudioHQ.instance.Play_SX_Milera_Endgame_Trophy_and_Banner_Spawn(Discover);

		// Box slots and boss models are placed here, before the chain starts; the chain only
		// counts them down for the text.
		SetupLootBoxes();
		SetupBosses();

		if (win)
		{
			UI.WinText.color = new Color(0.2f, 0.678f, 0.110f);
			UI.WinText.text = "Victory";
		}
		else
		{
			UI.WinText.color = new Color(0.678f, 0.075f, 0.075f);
			UI.WinText.text = "Defeat";
		}
		StartCoroutine(PlayFanFare(win));

		Cam.enabled = true;

		// These must exist before StartSpawn, because the coroutines invoke them with no null
		// check.
		TextUpdateEventEnemies = new UpdateEventEnemies();
		TextUpdateEventBoxes = new UpdateEventBoxes();
		TextUpdateEventBosses = new UpdateEventBosses();
		UI.gameObject.SetActive(true);

		// MiniSlime shares the slime queue, and every type without its own case, Totem included,
		// goes to the totem queue.
		for (int i = 0; i < Data.EnemyEndGameGroups.Count; i++)
		{
			switch (Data.EnemyEndGameGroups[i].Type)
			{
				case Enemy.EnemyType.JellyFish:
					SetupGroup(Data.EnemyEndGameGroups[i].Prefab, Data.EnemyEndGameGroups[i].Amount, JellyGroups);
					break;
				case Enemy.EnemyType.Automaton:
					SetupGroup(Data.EnemyEndGameGroups[i].Prefab, Data.EnemyEndGameGroups[i].Amount, AutomatonGroups);
					break;
				case Enemy.EnemyType.Charger:
					SetupGroup(Data.EnemyEndGameGroups[i].Prefab, Data.EnemyEndGameGroups[i].Amount, ChargerGroups);
					break;
				case Enemy.EnemyType.Slime:
					SetupGroup(Data.EnemyEndGameGroups[i].Prefab, Data.EnemyEndGameGroups[i].Amount, SlimeGroups);
					break;
				case Enemy.EnemyType.Nugz:
					SetupGroup(Data.EnemyEndGameGroups[i].Prefab, Data.EnemyEndGameGroups[i].Amount, NugzGroups);
					break;
				case Enemy.EnemyType.MiniSlime:
					SetupGroup(Data.EnemyEndGameGroups[i].Prefab, Data.EnemyEndGameGroups[i].Amount, SlimeGroups);
					break;
				default:
					SetupGroup(Data.EnemyEndGameGroups[i].Prefab, Data.EnemyEndGameGroups[i].Amount, TotemGroups);
					break;
			}
		}
		StartSpawn();
	}

	/// <summary>
	/// Plays the win or loss sound half a second after Go.
	/// </summary>
	IEnumerator PlayFanFare(bool win)
	{
		yield return new WaitForSeconds(0.5f);
		if (win)
			AudioHQ.instance.Play_SX_Player_Victorious();
		else
			AudioHQ.instance.Play_SX_Player_Defeated();
	}

	/// <summary>
	/// Splits amount enemies across copies of a prefab whose children are single enemies.
	/// prefabNumber is ceil(amount / childcount), and extraChild is the surplus removed from the
	/// last copy. For example, amount 7 with 3 children gives 3 copies and 2 extra, so the last
	/// copy keeps 1 child. Every remaining child is queued in order.
	/// </summary>
	void SetupGroup(GameObject prefab, int amount, Queue<GameObject> list)
	{
		// A zero or negative amount instantiates nothing.
		if (amount <= 0)
			return;

		GameObject clone = (GameObject)Instantiate(prefab, SpawnLocation.position, Quaternion.identity);
		int childcount = clone.transform.childCount;
		int prefabNumber = Mathf.CeilToInt((float)amount / childcount);
		int extraChild = (childcount * prefabNumber) - amount;

		Queue<GameObject> disabledObjectsQueue = new Queue<GameObject>();

		// When a single copy is enough, the first clone loses its children from index amount
		// onward; amount 2 of 3 keeps children 0 and 1.
		if (prefabNumber == 1 && extraChild > 0)
		{
			for (int i = 0; i < clone.transform.childCount; i++)
			{
				if (i >= amount)
				{
					disabledObjectsQueue.Enqueue(clone.transform.GetChild(i).gameObject);
				}
			}
		}
		// Children are collected first and destroyed afterwards, because removing them inside the
		// index loop would shift later indices. DestroyImmediate makes childCount drop before the
		// remaining children are queued.
		while (disabledObjectsQueue.Count > 0)
		{
			DestroyImmediate(disabledObjectsQueue.Dequeue());
		}

		for (int z = 0; z < prefabNumber; z++)
		{
			// Copies after the first get a random rotation; the first copy keeps
			// Quaternion.identity.
			if (z != 0)
			{
				clone = (GameObject)Instantiate(prefab, SpawnLocation.position, Quaternion.identity);
				randRot = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
				clone.transform.eulerAngles = randRot;

				// Only the last copy is trimmed, losing its last extraChild children.
				if (z == prefabNumber-1 && extraChild > 0)
				{
					for (int i = 0; i < clone.transform.childCount; i++)
					{
						if (i >= (clone.transform.childCount - extraChild))
						{
							disabledObjectsQueue.Enqueue(clone.transform.GetChild(i).gameObject);
						}
					}
					while (disabledObjectsQueue.Count > 0)
					{
						DestroyImmediate(disabledObjectsQueue.Dequeue());
					}
				}
			}
			for (int i = 0; i < clone.transform.childCount; i++)
			{
				list.Enqueue(clone.transform.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// Enables input handling and shows the weapon display whose name matches the skin of the first
	/// CurWeapon. It then starts the chain at jellyfish.
	/// </summary>
	void StartSpawn()
	{
		isOpen = true;

		for (int i = 0; i < Discover.transform.childCount; i++)
		{
			if (Discover.transform.GetChild(i).name == Data.CurWeapon[0].Skin)
			{
				Discover.transform.GetChild(i).gameObject.SetActive(true);
			}
		}

		StartCoroutine(SpawnJelly());
	}

	/// <summary>
	/// Waits 0.5 s, then every 0.03 s activates one queued jellyfish and announces it. When the
	/// queue is empty it starts SpawnAutomaton and ends. The later spawn coroutines follow the same
	/// pattern.
	/// </summary>
	IEnumerator SpawnJelly()
	{
		yield return new WaitForSeconds(0.5f);

		while (true)
		{
			if (JellyGroups.Count > 0)
			{
				GameObject jf = JellyGroups.Dequeue();
				// With int arguments Random.Range excludes the upper bound, so x and z each end up
				// as -2, -1, 0 or 1.
				jf.transform.localPosition = new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2));
				jf.transform.localRotation = new Quaternion(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
				jf.SetActive(true);
				// Once canContinue is set the events stop, but objects keep activating, so the
				// scene still fills.
				if (!canContinue)
				TextUpdateEventEnemies.Invoke(Enemy.EnemyType.JellyFish, EnemiesTextDelay);
			}
			else
			{
				// this means our queue is empty
				float timedelay = 0.0f;
				if (AutomatonGroups.Count > 0)
				{
					timedelay = 0.5f;
				}
				// and thats where our next container comes in 
				StartCoroutine(SpawnAutomaton(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}

	/// <summary>
	/// Same loop for automatons, then hands off to slimes.
	/// </summary>
	IEnumerator SpawnAutomaton(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (AutomatonGroups.Count > 0)
			{
				GameObject jf = AutomatonGroups.Dequeue();
				jf.transform.localPosition = new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2));
				jf.transform.localRotation = new Quaternion(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
				jf.SetActive(true);
				if (!canContinue)
				TextUpdateEventEnemies.Invoke(Enemy.EnemyType.Automaton, EnemiesTextDelay);
			}
			else
			{
				float timedelay = 0.0f;
				if (SlimeGroups.Count > 0)
				{
					timedelay = 0.5f;
				}
				StartCoroutine(SpawnSlime(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}

	/// <summary>
	/// Drains the shared slime queue, mini slimes included, announcing each as Slime, then hands
	/// off to nugz.
	/// </summary>
	IEnumerator SpawnSlime(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (SlimeGroups.Count > 0)
			{
				GameObject jf = SlimeGroups.Dequeue();
				jf.transform.localPosition = new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2));
				jf.transform.localRotation = new Quaternion(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
				jf.SetActive(true);
				if (!canContinue)
				TextUpdateEventEnemies.Invoke(Enemy.EnemyType.Slime, EnemiesTextDelay);
			}
			else
			{
				float timedelay = 0.0f;
				if (NugzGroups.Count > 0)
				{
					timedelay = 0.5f;
				}
				StartCoroutine(SpawnNugz(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}

	/// <summary>
	/// Same loop for nugz, then hands off to chargers.
	/// </summary>
	IEnumerator SpawnNugz(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (NugzGroups.Count > 0)
			{
				GameObject jf = NugzGroups.Dequeue();
				jf.transform.localPosition = new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2));
				jf.transform.localRotation = new Quaternion(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
				jf.SetActive(true);
				if (!canContinue)
				TextUpdateEventEnemies.Invoke(Enemy.EnemyType.Nugz, EnemiesTextDelay);
			}
			else
			{
				float timedelay = 0.0f;
				if (ChargerGroups.Count > 0)
				{
					timedelay = 0.5f;
				}
				StartCoroutine(SpawnCharger(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}

	/// <summary>
	/// Same loop for chargers, then hands off to totems.
	/// </summary>
	IEnumerator SpawnCharger(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (ChargerGroups.Count > 0)
			{
				GameObject jf = ChargerGroups.Dequeue();
				jf.transform.localPosition = new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2));
				jf.transform.localRotation = new Quaternion(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
				jf.SetActive(true);
				if (!canContinue)
				TextUpdateEventEnemies.Invoke(Enemy.EnemyType.Charger, EnemiesTextDelay);
			}
			else
			{
				float timedelay = 0.0f;
				if (TotemGroups.Count > 0)
				{
					timedelay = 0.5f;
				}
				StartCoroutine(SpawnTotems(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}

	/// <summary>
	/// Drains the catch-all queue and announces every item as Totem whatever its real type, then
	/// hands off to bosses.
	/// </summary>
	IEnumerator SpawnTotems(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (TotemGroups.Count > 0)
			{
				GameObject jf = TotemGroups.Dequeue();
				jf.transform.localPosition = new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2));
				jf.transform.localRotation = new Quaternion(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
				jf.SetActive(true);
				if (!canContinue)
				TextUpdateEventEnemies.Invoke(Enemy.EnemyType.Totem, EnemiesTextDelay);
			}
			else
			{
				float timedelay = 0.0f;
				if (Bosses > 0)
				{
					timedelay = 0.5f;
				}
				StartCoroutine(SpawnBosses(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}

	/// <summary>
	/// The boss models were already placed by SetupBosses; this loop only counts Bosses down, with
	/// one event per boss.
	/// </summary>
	IEnumerator SpawnBosses(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (Bosses > 0)
			{
				Bosses--;
				if (!canContinue)
				TextUpdateEventBosses.Invoke(BossesTextDelay);
			}
			else
			{
				float timedelay = 0.0f;
				if (CommonBoxes > 0)
				{
					timedelay = 0.5f;
				}
				StartCoroutine(SpawnCommonBoxes(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}

	/// <summary>
	/// Counts down the common boxes, which are already visible, then hands off to uncommon.
	/// </summary>
	IEnumerator SpawnCommonBoxes(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (CommonBoxes > 0)
			{
				CommonBoxes--;
				if (!canContinue)
				TextUpdateEventBoxes.Invoke(LootBoxTypes.Common, BoxesTextDelay);
			}
			else
			{
				float timedelay = 0.0f;
				if (UncommonBoxes > 0)
				{
					timedelay = 0.5f;
				}
				StartCoroutine(SpawnUncommonBoxes(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}
	/// <summary>
	/// Same countdown for uncommon boxes, then rare.
	/// </summary>
	IEnumerator SpawnUncommonBoxes(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (UncommonBoxes > 0)
			{
				UncommonBoxes--;
				if (!canContinue)
				TextUpdateEventBoxes.Invoke(LootBoxTypes.Uncommon, BoxesTextDelay);
			}
			else
			{
				float timedelay = 0.0f;
				if (RareBoxes > 0)
				{
					timedelay = 0.5f;
				}
				StartCoroutine(SpawnRareBoxes(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}
	/// <summary>
	/// Same countdown for rare boxes, then epic.
	/// </summary>
	IEnumerator SpawnRareBoxes(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (RareBoxes > 0)
			{
				RareBoxes--;
				if (!canContinue)
				TextUpdateEventBoxes.Invoke(LootBoxTypes.Rare, BoxesTextDelay);
			}
			else
			{
				CancelInvoke("SpawnRareBoxes");
				float timedelay = 0.0f;
				if (EpicBoxes > 0)
				{
					timedelay = 0.5f;
				}
				StartCoroutine(SpawnEpicBoxes(timedelay));
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}
	/// <summary>
	/// Last link in the chain: after the epic countdown it switches the UI to continue and sets
	/// canContinue, so the next Submit calls Continue.
	/// </summary>
	IEnumerator SpawnEpicBoxes(float delay)
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			if (EpicBoxes > 0)
			{
				EpicBoxes--;
				if (!canContinue)
				TextUpdateEventBoxes.Invoke(LootBoxTypes.Epic, BoxesTextDelay);
			}
			else
			{
				CancelInvoke("SpawnEpicBoxes");
				UI.SwapContinue();
				canContinue = true;
				break;
			}
			yield return new WaitForSeconds(0.030f);
		}
	}
}
}
