/*
 * Coordinates a boss made of a gun, a tiled floor and a dropping spider, using either the Foundry
 * or the Machine parts depending on FoundryBoss. Gun and floor patterns run side by side; each
 * signals its end by message, and only when both have ended does the spider drop on a random
 * player. Named callbacks then drive the spider through its slam, hurt window, collider shutdown
 * and ascent. SpiderAscended either drops the spider a second time when enraged, or starts the
 * next gun and floor patterns. The isDead flag stops this loop once Die runs.
 */
using UnityEngine;
using System.Collections;
using Loot;

public class TheMachineBoss : MonoBehaviour
{
	/// <summary>
	/// Delay before each gun and floor pattern after the first pair; Awake uses 2 s or 3 s for the
	/// first pair instead.
	/// </summary>
	public float timeBetweenPatterns = 2;

	public float dropSpiderDownTime = 1.5f;
	public Animator spiderDropAnimator;
    public GameObject spiderDropProjector;
    public BossSlamHitDetector spiderDropHitDetector;

	public Transform treasureLocation;

	public ArmorGlow gunArmorGlow;
	public ArmorGlow[] spiderArmorGlow;

	public EmissionBlinkOut emissionBlinkOut;

	public bool FoundryBoss;
	Collider spiderDropCollider;
	Collider spiderDropTrigger;

	TheMachineBossGun machineGun;
	FoundryGun foundryGun;

	TheMachineBossFloor machineFloor;
	FoundryFloor foundryFloor;

	bool gunEnded;
	bool floorEnded;
	bool isDead;

	bool isEnraged;
	/// <summary>
	/// 0 before the first drop of a cycle; set to 1 only for the extra drop that happens while
	/// enraged, and reset to 0 when the cycle ends.
	/// </summary>
	int spiderDropCount;
    
	void Awake()
	{
		if (FoundryBoss)
		{
            foundryFloor = GetComponentInChildren<FoundryFloor>();
            foundryGun = GetComponentInChildren<FoundryGun>();
		}
		else
		{
            machineFloor = GetComponentInChildren<TheMachineBossFloor>();
            machineGun = GetComponentInChildren<TheMachineBossGun>();
		}
		spiderDropCollider = spiderDropHitDetector.gameObject.GetComponent<Collider>();
		spiderDropTrigger = spiderDropAnimator.GetComponent<Collider>();

	    if (AudioHQ.instance)
	    {
	        // The ambient sound follows the current track, not the FoundryBoss flag.
	        if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Coastal)
	        {
                AudioHQ.instance.Play_SX_Boss_Foundry_Ambient();
	        }
	        else
	        {
                AudioHQ.instance.Play_SX_Boss_Machine_Ambient();
            }
	        
	    }
		if (FoundryBoss)
		{
            StartCoroutine(foundryGun.NextPattern(3f));
            StartCoroutine(foundryFloor.NextPattern(3f));
		}
		else
		{
            StartCoroutine(machineGun.NextPattern(2f));
            StartCoroutine(machineFloor.NextPattern(2f));
		}
	}

	public void UpgradeBoss()
	{
		isEnraged = true;
		for (int i = 0; i < spiderArmorGlow.Length; i++)
		{
			spiderArmorGlow[i].StartGlow();
		}
		gunArmorGlow.StartGlow();

		spiderDropAnimator.SetFloat("EnragedMult", 2);

		if (FoundryBoss)
		{
			foundryGun.gunSlideSpeed = 0.015f;
			// Scales every floor timing, so with 0.75 a checkerboard gap of 2 s becomes 1.5 s.
			foundryFloor.enragedMult = 0.75f;
		}
		else
		{
			machineFloor.enragedMult = 0.75f;
			machineGun.gunSlideSpeed = 0.02f;
			machineGun.fireRate = 0.2f;
		}
	}

	public void Die()
	{
	    isDead = true;
		// Stops the NextPattern coroutines started from this object; the floors' own pattern
		// coroutines are stopped by their Die calls below.
		StopAllCoroutines();

		PlayersManagementSystem.instance.GetPlayerManager(0).BossDead();

		LootManager.SpawnTrinketStand(treasureLocation.position);
		LootManager.SpawnBossCurrency(treasureLocation.position);

		spiderDropTrigger.enabled = false;
		spiderDropHitDetector.canHurtPlayer = false;

		for (int i = 0; i < spiderArmorGlow.Length; i++)
		{
			spiderArmorGlow[i].StopGlow();
		}
		gunArmorGlow.StopGlow();

	    spiderDropAnimator.SetTrigger("Death");
		emissionBlinkOut.BlinkOn();

        spiderDropProjector.SetActive(false);
		if (FoundryBoss)
		{
            foundryGun.Die();
            foundryFloor.Die();
            foundryGun.GetComponent<Collider>().enabled = false;
		}
		else
		{
            machineGun.Die();
            machineFloor.Die();
            machineGun.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// Returns the spider to its parent's origin.
	/// </summary>
	void SlamSpiderDied()
	{
		spiderDropAnimator.gameObject.transform.localPosition = new Vector3(0, 0, 0);
	}

	void FloorPatternEnded()
	{
		floorEnded = true;
		PatternCheck();
	}

	void GunPatternEnded()
	{
		gunEnded = true;
		PatternCheck();
	}

	/// <summary>
	/// Acts only when both the gun and the floor have finished. The two flags are cleared before
	/// dropping, so a late duplicate message cannot trigger a second drop.
	/// </summary>
	void PatternCheck()
    {
        if (isDead)
            return;

		if (gunEnded && floorEnded)
		{
			gunEnded = false;
			floorEnded = false;

			StartCoroutine(DropSpider());
		}

	}

    IEnumerator DropSpider()
    {
        // Only the first drop of an enraged cycle waits an extra 0.5 s.
        if (isEnraged && spiderDropCount == 0)
        {
            yield return new WaitForSeconds(0.5f);
        }
        if (AudioHQ.instance && PlayerData.PlayerDataManager._CurrentTrack != PlayerData.PlayerDataManager.TrackTypes.Coastal)
        {
            AudioHQ.instance.Play_SX_Boss_Machine_SpiderDrop(gameObject);
        }

        int playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();

        // Moves the spider above the chosen player, keeping its own height.
        spiderDropAnimator.gameObject.transform.position = new Vector3(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position.x,
            spiderDropAnimator.gameObject.transform.position.y, PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position.z);
        spiderDropAnimator.SetTrigger("Slam");

        // The projector is shown only while alive, and SpiderDropped hides it again on landing.
        if (!isDead)
        {
            spiderDropProjector.SetActive(true);
        }
    }

	void NextPatterns()
    {
        if (isDead)
            return;

		if (FoundryBoss)
		{
            StartCoroutine(foundryFloor.NextPattern(timeBetweenPatterns));
            StartCoroutine(foundryGun.NextPattern(timeBetweenPatterns));
		}
		else
		{
            StartCoroutine(machineFloor.NextPattern(timeBetweenPatterns));
		    StartCoroutine(machineGun.NextPattern(timeBetweenPatterns));
		}

	}

	/// <summary>
	/// Opens the damage window and both colliders, shakes the room, and starts the timer that later
	/// triggers Ascend.
	/// </summary>
	void SpiderDropped()
	{
		spiderDropHitDetector.canHurtPlayer = true;
        spiderDropCollider.enabled = true;
        spiderDropTrigger.enabled = true;

	    CameraController controller = CameraController.Get;
	    controller.roomShake = true;
	    StartCoroutine(DropSpiderTimer());

	    spiderDropProjector.SetActive(false);

	}

	void SpiderHurtOff()
	{
		spiderDropHitDetector.canHurtPlayer = false; 
	}

    void SpiderColliderOff()
    {
        spiderDropCollider.enabled = false;
        spiderDropTrigger.enabled = false;
    }

	void SpiderAscended()
	{
	    if (isDead)
	    {
	        spiderDropAnimator.gameObject.transform.position = new Vector3(0, 0, 0);
	    }

        // While enraged, the first ascent triggers a second drop; otherwise, or after that second
        // drop, the next patterns start and the count resets.
        if (isEnraged && spiderDropCount == 0)
		{
            spiderDropCount++;
		    StartCoroutine(DropSpider());
		}
        else
        {
            NextPatterns();
            spiderDropCount = 0;
        }
		
	}

    IEnumerator DropSpiderTimer()
    {
		// The spider stays down for dropSpiderDownTime, except on the first enraged drop, which
		// stays down only 0.5 s.
		if (!isEnraged || spiderDropCount != 0)
		    yield return new WaitForSeconds(dropSpiderDownTime);
		else
		{
			yield return new WaitForSeconds(0.5f);
		}
        spiderDropAnimator.SetTrigger("Ascend");
    }

    public void Audio_SpiderLift()
    {
        if (AudioHQ.instance && PlayerData.PlayerDataManager._CurrentTrack != PlayerData.PlayerDataManager.TrackTypes.Coastal)
        {
	        AudioHQ.instance.Play_SX_Boss_Machine_Spiderlift(gameObject);
        }
    }

    public void Audio_SpiderDeath()
    {
        if (AudioHQ.instance)
        {
	        AudioHQ.instance.Play_SX_Boss_Machine_Death(gameObject);
        }
    }
}
