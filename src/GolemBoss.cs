/*
 * Runs a golem boss that loops through attack rounds. Each round from NextAttack lowers all hazard
 * zones and raises two of them around a newly chosen zone. It then picks an attack by the distance
 * to a randomly chosen player: a close slam, a mid punch, or at long range either rocket fists or
 * ground spikes. Animator events call the public methods to switch hit detectors on and off, play
 * sounds and start the next round. The track read at Start can add burning mortars to several
 * attacks and dust devils that dissipate on death, and Update turns the boss toward the target
 * player while following is on.
 */
using UnityEngine;
using System.Collections;

public class GolemBoss : BossBase
{
	[Header("General")]
	public GolemBossZone[] zoneObjs;
	public BossSlamHitDetector leftFistSlamDetector;
	public BossSlamHitDetector rightFistSlamDetector;
	public ArmorGlow enrageGlow;
	
	/// <summary>
	/// Number of zone choices NextAttack draws from (0 to 2); zoneObjs itself is indexed up to 3,
	/// so it needs four entries.
	/// </summary>
	const int zones = 3;

	[Header("SlamAttack")]
	public BossSlamHitDetector slamAttackHitDetector;
	
	[Header("GroundSpikesAttack")]
	public Animator groundSpikeAnimator;
	public BossSlamHitDetector groundSpikeDetector;
	public GameObject spikeGroup;

	public GameObject leftRocketParent;
	public GameObject rightRocketParent;
	public BossSlamHitDetector leftRocketFistSlamDetector;
	public BossSlamHitDetector rightRocketFistSlamDetector;

	/// <summary>
	/// Starts at -1 so the first draw is never rejected by the repeat check.
	/// </summary>
	int curZone = -1;

	bool dustDevil = false;

	[Header("Dunes DustDevils")]
	public dustDevil Devil01;
	public dustDevil Devil02;

	[Header("MountainMortar")]
	public Transform mortarStart;
	public GameObject burningMortar;

	bool fireMortar = false;

	bool armsOut = false;

	public float warnTime = 2.0f;
	public float zoneToAttackDuration = 2.0f;
	public float spikeUpDuration = 2.0f;
	
	[Header("RocketFistAttack")]
	public float armsIdleTime = 3;

	public int mortarAmount = 3;

	protected override System.Collections.IEnumerator Intro()
	{
		yield return null;
	}

	protected override System.Collections.IEnumerator Death()
	{
		// isDead is read by NextAttack, RocketFistAttack, ShotFist, FistDamageOn and Update, which
		// skip or cut short their work once it is set.
		isDead = true;
		bossDed();
		if(AudioHQ.instance)
			AudioHQ.instance.Play_SX_Boss_FracturedGuardian_Death(this.gameObject);
		animator.SetBool("Die", true);
		zoneObjs[0].Dead();
		zoneObjs[1].Dead();
		zoneObjs[2].Dead();
		zoneObjs[3].Dead();
		yield return null;
	}

	protected override void Start()
	{
		if(PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Coastal)
		{
			dustDevil = true;
		}
		if(PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Mountain)
		{
			fireMortar = true;
			// The pool is created only on this track, and every spawnFireMortars call is guarded
			// by fireMortar, which is set on the same track.
			DralaVia.Pooling.ObjectPoolingManager.instance.CreatePool(burningMortar, 10, 5, false);
		}
	}

	void Update()
	{
		if(followPlayer && !isDead)
		{
			TurnTowardsTarget(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position);
		}
	}
 
	public void upgradeBoss()
	{
		enrageGlow.StartGlow();
	}

	void bossDed()
	{
		enrageGlow.StopGlow();
		enrageGlow.ResetColor();
		if(dustDevil)
		{
			Devil01.disspate();
			Devil02.disspate();
		}
	}

	protected override IEnumerator NextAttack(float waitTime)
	{
		if(isDead)	yield break;
		// Sets the player that Update turns toward during this round.
		playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();
		zoneObjs[0].Off();
		zoneObjs[1].Off();
		zoneObjs[2].Off();
		zoneObjs[3].Off();

		yield return new WaitForSeconds(waitTime);
		if(isDead)	yield break;
		// Reseeding from the dungeon seed plus a post-incremented index keeps zone and attack
		// choices repeatable for a given seed.
		UnityEngine.Random.seed = UnityEngine.Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
		int rand = UnityEngine.Random.Range(0, zones);
		// Redraws until the zone differs from the previous round's; with three choices that leaves
		// two possible zones after the first round.
		while(rand == curZone)
		{
			rand = UnityEngine.Random.Range(0, zones);
		}
		curZone = rand;
		LockZones();
		yield return new WaitForSeconds(zoneToAttackDuration);

		// The distance is measured to a freshly drawn random player, which may differ from the
		// playerNum chosen above.
		float dist = Vector3.Distance(transform.position, PlayersManagementSystem.instance.GetPlayerController(PlayersManagementSystem.instance.GetRandomPlayerNum()).transform.position);

		// Worked example: 5 units gives CloseSlam, 10 gives MidPunch and 20 goes to the coin flip
		// between rocket fists and spikes.
		if(dist <= 7)
		{
			animator.SetTrigger("CloseSlam");
		}
		else if(dist > 7 && dist <= 13)
		{
			Follow(false);
			animator.SetTrigger("MidPunch");
		}
		else if(dist > 13)
		{
			rand = UnityEngine.Random.Range(0, 2);

			if(rand == 0)
				StartCoroutine(RocketFistAttack());
			else
				StartCoroutine(GroundSpikesAttack());
		}
	}

	void LockZones()
	{
		// Each choice raises the two zones listed for it: 0 raises 2 and 3, 1 raises 0 and 3, and
		// 2 raises 0 and 1; the rest stay down.
		switch(curZone)
		{
			case 0:
				zoneObjs[2].On(warnTime);
				zoneObjs[3].On(warnTime);
				break;
			case 1:
				zoneObjs[0].On(warnTime);
				zoneObjs[3].On(warnTime);
				break;
			case 2:
				zoneObjs[0].On(warnTime);
				zoneObjs[1].On(warnTime);
				break;
		}
	}


	/// <summary>
	/// Spikes rise through the SpikesUp animator event, stay for spikeUpDuration, then lower; after
	/// a second spikeUpDuration following resumes and the next round starts 2 seconds later, so
	/// with defaults the attack runs 4 seconds before that wait.
	/// </summary>
	IEnumerator GroundSpikesAttack()
	{
		spikeGroup.SetActive(true);
		Follow(false);
		animator.SetTrigger("SpikeAttack");
		yield return new WaitForSeconds(spikeUpDuration);
		groundSpikeAnimator.SetBool("Up", false);
		
		if(fireMortar)
			spawnFireMortars(mortarAmount);

		yield return new WaitForSeconds(spikeUpDuration);
		Follow(true);
		StartCoroutine(NextAttack(2.0f));
		spikeGroup.SetActive(false);
	}

	/// <summary>
	/// Holds the fists out for armsIdleTime seconds by summing frame times; a death only cuts the
	/// wait short once 2.5 seconds have passed. Unlike GroundSpikesAttack it does not start the
	/// next round itself and ends on the RocketBack trigger.
	/// </summary>
	IEnumerator RocketFistAttack()
	{
		if(isDead)	yield break;
		if(AudioHQ.instance)
			AudioHQ.instance.Play_SX_Boss_FracturedGuardian_FlyingPunch_Launch(this.gameObject);
		animator.SetTrigger("RocketOut");

		float t = 0;
		while(t < armsIdleTime)
		{
			if(isDead && t > 2.5f)	break;
			yield return null;
			t += Time.deltaTime;
		}

		if(AudioHQ.instance)
			AudioHQ.instance.Play_SX_Boss_FracturedGuardian_FlyingPunch_Return(this.gameObject);
		
		if(fireMortar)
			spawnFireMortars(mortarAmount);

		leftRocketParent.GetComponent<Animation>().Play("GolemRocketFistUp");
		rightRocketParent.GetComponent<Animation>().Play("GolemRocketFistUp");
		yield return new WaitForSeconds(1.0f);
		animator.SetTrigger("RocketBack");
	}

	void spawnFireMortars(int times)
	{
		for(int i=0; i < times; i++)
		DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(burningMortar, mortarStart.transform.position, Quaternion.identity);
	}

	void Follow(bool on)
	{
		followPlayer = on;
	}

	public void FollowOn()
	{
		followPlayer = true;
	}

	public void FollowOff()
	{
		followPlayer = false;
	}

	//Animator Events
	public void StartFight()
	{
		Follow(true);
		StartCoroutine(NextAttack(2.0f));
	}
	
	public void SpikesUp()
	{
		groundSpikeAnimator.SetBool("Up", true);
		if(AudioHQ.instance)
			AudioHQ.instance.Play_SX_Boss_FracturedGuardian_DirectSpike(this.gameObject);
	}
 
	public void SlamDamageOn()
	{
		if(AudioHQ.instance)
			AudioHQ.instance.Play_SX_Milera_Golem_2_Handed(this.gameObject);
		
		if(fireMortar)
			spawnFireMortars(mortarAmount);
			
		slamAttackHitDetector.canHurtPlayer = true;
		CameraController.Get.roomShake = true;
		Follow(false);
	}

	public void ShakeRoom()
	{
		CameraController.Get.roomShake = true;
	}

	public void FistAudio(GameObject obj)
	{
		if(AudioHQ.instance)
		AudioHQ.instance.Play_SX_Boss_FracturedGuardian_FlyingPunch_Impact(obj);
	}

	public void PunchAudio()
	{
		if(AudioHQ.instance)
		AudioHQ.instance.Play_SX_Boss_FracturedGuardian_Punch(this.gameObject);
	}

	public void SlamDamageOff()
	{
		slamAttackHitDetector.canHurtPlayer = false;
	}

	public void AttackOver()
	{
		Follow(true);
		StartCoroutine(NextAttack(2.0f));
	}

	public void ShotFist(int fistNum)
	{
		if(isDead)	return;
		armsOut = true;
		Transform rocketParent;
		if(fistNum == 0)
		{
			rocketParent = leftRocketParent.transform;
		}
		else
		{
			rocketParent = rightRocketParent.transform;
		}

		// Moves the chosen fist over a random player's x and z while keeping its own height, so
		// the down animation lands on that spot.
		Vector3 playerPos = PlayersManagementSystem.instance.GetPlayerController(PlayersManagementSystem.instance.GetRandomPlayerNum()).transform.position;
		playerPos.y = rocketParent.position.y;
		rocketParent.position = playerPos;
	
		rocketParent.GetComponent<Animation>().Play("GolemRocketFistDown");
	}

	public void SpikesDamageOff()
	{
		groundSpikeDetector.canHurtPlayer = false;
	}

	public void SpikesDamageOn()
	{
		groundSpikeDetector.canHurtPlayer = true;
	}

	/// <summary>
	/// 1 means the left fist; any other value arms the right fist and, on the mortar track, also
	/// launches mortars.
	/// </summary>
	public void FistDamageOn(int left)
	{
		if(isDead)	return;
		if(left == 1)
		{
			leftFistSlamDetector.canHurtPlayer = true;
		}
		else
		{
			rightFistSlamDetector.canHurtPlayer = true;
			if(fireMortar)
				spawnFireMortars(mortarAmount);
		}
	}

	public void FistDamageOff(int left)
	{
		if(left == 1)
		{
			leftFistSlamDetector.canHurtPlayer = false;
		}
		else
		{
			rightFistSlamDetector.canHurtPlayer = false;
			// armsOut is cleared only when the right fist is switched off.
			armsOut = false;
		}
	}
	public void DeadEvent()
	{
		// Loot appears at treasureSpawnLocation, and the boss death is reported through player
		// manager 0 only.
		Loot.LootManager.SpawnTrinketStand(treasureSpawnLocation.position);
		Loot.LootManager.SpawnBossCurrency(treasureSpawnLocation.position);
		PlayersManagementSystem.instance.GetPlayerManager(0).BossDead();
	}

	public void SpawnAudio()
	{
		if(AudioHQ.instance)
		AudioHQ.instance.Play_SX_Boss_FracturedGuardian_Spawn(this.gameObject);
	}

}
