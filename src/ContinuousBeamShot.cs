/*
 * Drives a held beam attack. While active, each frame clips the beam at the nearest wall, redraws
 * the line and counts down per-enemy cooldowns. Every refreshRate seconds it drains beam charge,
 * clears the per-tick hit record and sphere-casts along the player's facing to hit enemies, boss
 * pieces, jars and projectiles. Setup must run before Fire, since it creates the lists and reads
 * the player's stats. Fire and Stop only switch the active flag and the line's visibility.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContinuousBeamShot : MonoBehaviour
{
    public LineRenderer line;
    public LayerMask _MaskLayers;
    public GameObject selfPlayer;
    public bool UseWorldSpace;

    PassiveAbilitiesPlayer passiveAbilities;

    /// <summary>
    /// Targets already damaged in the current tick; Reset empties it at the start of each tick, so
    /// a target is hit at most once per tick.
    /// </summary>
    List<GameObject> enemiesAttacked;
    /// <summary>
    /// Holds one entry per enemy ever knocked back, reused rather than removed; while its time is
    /// positive, another knockback on that enemy is blocked.
    /// </summary>
    List<EnemyKnocked> enemiesKnockbackApplied;
    /// <summary>
    /// Not cleared outside Setup, so blast passives run once per enemy until Setup builds a new
    /// list.
    /// </summary>
    List<GameObject> enemiesPassiveApplied;
    List<EnemyKnocked> enemiesScreenShakeApplied;

    private float damage = 1;
    private float knockbackForce = 1;
    private float chargeDamage = 1;

    /// <summary>
    /// Seconds between damage ticks; it also sets the charge drained per tick in DetectHits.
    /// </summary>
    private float refreshRate = 0.1f;
    private float knockbackRate = 0.5f;
    private float screenShakeRate = 0.25f;
    /// <summary>
    /// Countdown to the next tick; starting at zero means the first active frame ticks at once.
    /// </summary>
    private float curRefreshRate = 0;

    private int enemyLayer;
    private int wallLayer;
    private int playerNum;
    private bool hasHitBuilderBoss;

    private bool isActive;

    public void Setup(int num, float damageRatio)
    {
        playerNum = num;
        enemyLayer = 131329;
        // Bit mask that selects only layer index 9 for the wall raycast.
        wallLayer = 1 << 9;

        enemiesAttacked = new List<GameObject>();
        enemiesKnockbackApplied = new List<EnemyKnocked>();
        enemiesPassiveApplied = new List<GameObject>();
        enemiesScreenShakeApplied = new List<EnemyKnocked>();

        damage = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage;
        // damageRatio scales only the beam's charge damage; the unscaled Damage is kept for the
        // passive blast.
        chargeDamage = PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeDamage * damageRatio;
        knockbackForce = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Knockback;

        passiveAbilities = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.GetComponent<PassiveAbilitiesPlayer>();

        // Uses the same ChargeShotSize that DetectHits passes as the sphere-cast radius, so the
        // drawn width and the hit area change together.
        GetComponent<LineRenderer>().SetWidth(
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize,
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize
            );
        
    }

    public void Fire()
    {
        line.enabled = true;
        isActive = true;
    }

    public void Stop()
    {
        isActive = false;
        line.enabled = false;
    }

    /// <summary>
    /// Runs once per tick and clears only the per-tick record and the boss lock; the cooldown and
    /// passive lists are left intact.
    /// </summary>
    void Reset()
    {
        enemiesAttacked.Clear();
        hasHitBuilderBoss = false;
    }

	void Update ()
    {
        if (!isActive)
            return;

        DetectHits();
	}

    void DetectHits()
    {
        // Beam length defaults to 50 and is cut to the distance of the first wall hit, ignoring
        // triggers.
        float distance = 50f;
        RaycastHit wallHit;
        if (Physics.Raycast(selfPlayer.transform.position, selfPlayer.transform.forward, out wallHit, 50, wallLayer, QueryTriggerInteraction.Ignore))
        {
            distance = wallHit.distance;
        }

        Debug.DrawRay(selfPlayer.transform.position, selfPlayer.transform.forward * distance);
        // In world space both ends are placed each frame; in local space only the far end moves
        // along local x, with 0.5 extra length.
        if(UseWorldSpace)
        {
            line.SetPosition(0, selfPlayer.transform.position);
            line.SetPosition(1, selfPlayer.transform.position + (selfPlayer.transform.forward * distance));
        }
        else
            line.SetPosition(1, new Vector3(distance + 0.5f, 0, 0));

        // Cooldown timers run every frame, before the tick check, so they expire in real time
        // rather than in tick steps.
        for (int i = 0; i < enemiesKnockbackApplied.Count; i++)
        {
            if (enemiesKnockbackApplied[i].time > 0)
                enemiesKnockbackApplied[i].time -= Time.deltaTime;
        }

        for (int i = 0; i < enemiesScreenShakeApplied.Count; i++)
        {
            if (enemiesScreenShakeApplied[i].time > 0)
                enemiesScreenShakeApplied[i].time -= Time.deltaTime;
        }

        // Between ticks the method stops here, so the line is drawn but nothing is hit.
        if (curRefreshRate > 0)
        {
            curRefreshRate -= Time.deltaTime;
            return;
        }
        else
        {
            // Drain per tick is 100 / (3 / 0.1) = 100 / 30 ≈ 3.33; with a tick every 0.1 s, 30
            // ticks (about three seconds of firing) drain 100.
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).LosePartialBeamCharge(100 / (3 / refreshRate));
            curRefreshRate = refreshRate;
            Reset();
        }

        // The cast covers the full 50 units on _MaskLayers regardless of the wall, so the loop
        // below drops hits farther than the clipped length.
        RaycastHit[] hits;
        hits = Physics.SphereCastAll(
            selfPlayer.transform.position,
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize,
            selfPlayer.transform.forward,
            50,
            _MaskLayers,
            QueryTriggerInteraction.Ignore);

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].distance > distance)
                continue;

            // Skips hits whose collider is disabled; a hit transform with no Collider component
            // passes this check.
            if (hits[i].transform.GetComponent<Collider>() && !hits[i].transform.GetComponent<Collider>().enabled)
                continue;

            GameObject g = hits[i].transform.gameObject;

            if (g.gameObject.tag != "Player")
            {
                

                EnemyData isEnemy = g.GetComponent<EnemyData>();
                EnemyMover enemyM = g.GetComponent<EnemyMover>();
                BossPiece isBossPiece = g.GetComponent<BossPiece>();

                AnimalPoof tail = g.GetComponent<AnimalPoof>();
                if(tail)
                {
                    tail.Poof();
                }

                if (isEnemy)
                {
                    if (SearchEnemyList(g.gameObject))
                        continue;

                    // Shake and rumble are throttled per enemy by screenShakeRate (0.25 s), so
                    // they come at most about every third tick while damage lands every tick.
                    if (!SearchEnemyScreenshakeList(g.gameObject))
                    {
                        CameraController.Get.swordShake = true;
                        ControllerRumble.Get.AddRumble(0.2f, new Vector2(1, 1), 0, 0);
                        // An existing entry is reused by index and only an unlisted enemy gets a
                        // new one, which keeps one entry per enemy.
                        int foundIndex = CheckEnemyScreenshakeList(g.gameObject);
                        if (foundIndex == -1)
                            enemiesScreenShakeApplied.Add(new EnemyKnocked() { obj = g.gameObject, time = screenShakeRate });
                        else
                            enemiesScreenShakeApplied[foundIndex].time = screenShakeRate;
                    }

                    // Recorded before damage so that a repeat hit on the same object later in this
                    // cast is skipped.
                    enemiesAttacked.Add(g.gameObject);
                    isEnemy.DoDamage(chargeDamage, playerNum, "Ranged", hits[i].point, false);
                    Quaternion rot = Quaternion.Euler(-90, selfPlayer.transform.eulerAngles.y, 0);
                    // With knockbackRate at 0.5 s, an enemy held in the beam is pushed at most
                    // every 0.5 s along the player's forward, though damaged every 0.1 s.
                    if (enemyM && !SearchEnemyKnockbackList(g.gameObject))   //ADDED AN EXTRA BOOL TO LIMIT MULTIPLE KNOCKBACKS
                    {
                        enemyM.Knockback(knockbackForce, PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.forward, 0.3f, playerNum);
                        int foundIndex = CheckEnemyKnockbackList(g.gameObject);
                        if (foundIndex == -1)
                            enemiesKnockbackApplied.Add(new EnemyKnocked() { obj = g.gameObject, time = knockbackRate });
                        else
                            enemiesKnockbackApplied[foundIndex].time = knockbackRate;
                    }

                    if (!SearchEnemyPassivesList(g.gameObject))
                    {
                        passiveAbilities.DoPassives_Blast(enemyM, damage, isEnemy, true);
                        enemiesPassiveApplied.Add(g.gameObject);
                    }

                }
                else if (isBossPiece)
                {
                    // Deduplicates on the boss object rather than the piece, so several pieces of
                    // one boss take one hit per tick.
                    if (SearchEnemyList(isBossPiece.bossData.gameObject))
                        continue;

                    // Once any non-invincible boss piece is hit, no further boss piece is damaged
                    // until the next Reset.
                    if (hasHitBuilderBoss)
                        continue;
                    
                    enemiesAttacked.Add(isBossPiece.bossData.gameObject);
                    isBossPiece.DoDamage(chargeDamage, playerNum, "Ranged", false);

                    // An invincible piece still receives DoDamage and is recorded, but it causes
                    // no shake and leaves the boss lock unset.
                    if (isBossPiece.isInvincible == false)
                    {
                        if (!SearchEnemyScreenshakeList(g.gameObject))
                        {
                            CameraController.Get.swordShake = true;
                            ControllerRumble.Get.AddRumble(0.2f, new Vector2(1, 1), 0, 0);
                            int foundIndex = CheckEnemyScreenshakeList(g.gameObject);
                            if (foundIndex == -1)
                                enemiesScreenShakeApplied.Add(new EnemyKnocked() { obj = g.gameObject, time = screenShakeRate });
                            else
                                enemiesScreenShakeApplied[foundIndex].time = screenShakeRate;
                        }
                        hasHitBuilderBoss = true;
                        Quaternion rot = Quaternion.Euler(-90, selfPlayer.transform.eulerAngles.y, 0);
                    }
                }
                else if (g.gameObject.GetComponent<JarHealth>())
                {
                    g.gameObject.GetComponent<JarHealth>().Smash(true);
                }
                else if (g.gameObject.GetComponent<Projectile>() || g.gameObject.layer == 21)
                {
                    // Objects that carry a PoolID go back through the pool manager; others are
                    // destroyed outright.
                    if (g.gameObject.GetComponent<DralaVia.Pooling.PoolID>())
                        DralaVia.Pooling.ObjectPoolingManager.instance.Destroy(g.gameObject);
                    else
                        Destroy(g.gameObject);
                }
            }
        }
    }

    bool SearchEnemyList(GameObject enemy)
    {
        for (int i = 0; i < enemiesAttacked.Count; i++)
        {
            if (enemiesAttacked[i] == enemy)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True only while that enemy's knockback cooldown is running; an expired entry counts as
    /// absent.
    /// </summary>
    bool SearchEnemyKnockbackList(GameObject enemy)
    {
        for (int i = 0; i < enemiesKnockbackApplied.Count; i++)
        {
            if (enemiesKnockbackApplied[i].obj == enemy && enemiesKnockbackApplied[i].time > 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the index whatever the timer is, so an expired entry can be refreshed instead of
    /// duplicated.
    /// </summary>
    int CheckEnemyKnockbackList(GameObject enemy)
    {
        for (int i = 0; i < enemiesKnockbackApplied.Count; i++)
        {
            if (enemiesKnockbackApplied[i].obj == enemy)
                return i;
        }
        return -1;
    }

    bool SearchEnemyPassivesList(GameObject enemy)
    {
        for (int i = 0; i < enemiesPassiveApplied.Count; i++)
        {
            if (enemiesPassiveApplied[i] == enemy)
                return true;
        }
        return false;
    }

    bool SearchEnemyScreenshakeList(GameObject enemy)
    {
        for (int i = 0; i < enemiesScreenShakeApplied.Count; i++)
        {
            if (enemiesScreenShakeApplied[i].obj == enemy && enemiesScreenShakeApplied[i].time > 0)
                return true;
        }
        return false;
    }

    int CheckEnemyScreenshakeList(GameObject enemy)
    {
        for (int i = 0; i < enemiesScreenShakeApplied.Count; i++)
        {
            if (enemiesScreenShakeApplied[i].obj == enemy)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// A reference type, so list[i].time can be changed in place; with a struct the list indexer
    /// would hand back a copy.
    /// </summary>
    class EnemyKnocked
    {
        public GameObject obj;
        public float time;
    }
}
