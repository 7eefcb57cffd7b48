/*
 * Runs a worm boss fight driven by animation events, which WormBossEventTrigger relays into
 * private methods such as AttackEnded, DigAction, SlamAttack and SpitAttackTrigger. AttackEnded
 * starts a single idle countdown, which picks a target player and then calls NextAttack.
 * NextAttack's seeded roll fires the Slam, Spit or DigDown animation trigger. Each attack repeats
 * through further calls until its counter reaches its limit and resets. Digging surfaces the worm
 * toward the target within digRadius of startingPos and later returns it home. Die marks the boss
 * dead, and CheckDead finishes the fight once it has also fallen.
 */
using System.Collections;
using UnityEngine;
using ParticlePlayground;

public class WormBoss : MonoBehaviour {
    public float turnSpeed = 5f;
    public float idleTime = 5f;
    public float digUndergroundTime = 2f;
    /// <summary>
    /// Number of steps in one dig, slam or spit sequence; UpgradeBoss raises each by one.
    /// </summary>
    public int digAttacks = 3;
    public int slamAttacks = 3;
    public int spitAttacks = 3;
    /// <summary>
    /// Largest horizontal offset from startingPos at which the worm surfaces during a dig.
    /// </summary>
    public float digRadius;

    private enum AttackTypes { Slam, Dig, Shoot };
    private AttackTypes lastAttack;

    [Header("References")]
    public PlaygroundParticlesC downParticles;
    [Header("References")]
    public PlaygroundParticlesC upParticles;
    [Header("References")]
    public PlaygroundParticlesC downRock;
    [Header("References")]
    public PlaygroundParticlesC upRock;
    public ParticleSystem idleRocks;
    public GameObject dirtMound;
    public GameObject rockDebris;
    public GameObject mortar;
    /// <summary>
    /// stelagAttack is set only on the Mountain track, where its mortar pool is also created;
    /// stelagFall does nothing without it.
    /// </summary>
    public GameObject stelagMortar; private bool stelagAttack;
    public Transform mortarSpawnLocation;
    public Animator moundAnimator;
    public Transform fallLocation;
    public Transform treasureLocation;
    public GameObject slamWarningProjector;
    public SkinnedMeshRenderer wormSkinnedMesh;
    public GameObject AudioLocation;
    public ArmorGlow enragedGlow;

    private bool followPlayer = true;
    /// <summary>
    /// Counters are held as floats and compared with the int limits. The first three count steps in
    /// the current sequence, attacksSinceDig counts slam and spit picks since the last dig, and
    /// attacksInARow counts repeats of lastAttack.
    /// </summary>
    private float digAttacksSoFar = 0f;
    private float slamAttacksSoFar = 0f;
    private float spitAttacksSoFar = 0f;
    private float attacksSinceDig = 0f;
    private float attacksInARow = 0f;
    /// <summary>
    /// Home position captured in Awake; dig moves are measured from here and the closing dig step
    /// returns to it.
    /// </summary>
    private Vector3 startingPos;
    private Animator animator;
    private BossSlamHitDetector[] bossSlamPieces;
    /// <summary>
    /// Non-null while an idle countdown runs, so AttackEnded cannot start a second one.
    /// </summary>
    private IEnumerator idleTimer;
    private Vector3 dirtMoundScale;
    private bool isDead;
    private bool isFalling;
    private int playerNum;
    /// <summary>
    /// Makes only the first idle countdown wait one extra second.
    /// </summary>
    private bool justSpawned = true;

    // Use this for initialization
    void Awake () {
        animator = GetComponentInChildren<Animator>();
        startingPos = transform.position;
        // Passing true includes inactive children, so damage toggles and the death cleanup reach
        // every slam hit detector.
        bossSlamPieces = GetComponentsInChildren<BossSlamHitDetector>(true);
        dirtMoundScale = dirtMound.transform.localScale;

        //Audio - brings in the worm
        if (AudioHQ.instance != null) {
            AudioHQ.instance.Play_SX_Boss_Worm_Spawn(AudioLocation);
            AudioHQ.instance.Play_SX_Boss_Worm_Ambient();
        }

        // Pools are created up front so dig rocks, spit mortars and, on the Mountain track, stelag
        // mortars come from ObjectPoolingManager.
        DralaVia.Pooling.ObjectPoolingManager.instance.CreatePool(rockDebris, 30, 10, false);
        DralaVia.Pooling.ObjectPoolingManager.instance.CreatePool(mortar, 8, 2, false);
        if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Mountain) { stelagAttack = true;
            DralaVia.Pooling.ObjectPoolingManager.instance.CreatePool(stelagMortar, 10, 2, false);
        }
    }

    // Update is called once per frame
    void Update () {
        // While falling, the worm turns toward fallLocation even after death. Otherwise it tracks
        // the chosen player only while alive and following is enabled.
        if (isFalling) {
            TurnTowardsTarget(fallLocation.position);
        }
        else if(followPlayer && !isDead) {
            TurnTowardsTarget(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position);
        }
    }

    private void HasFallen() {
        isFalling = true;
    }

    public void CheckDead() {
        // Needs both Die and the HasFallen event. It is reached from the SlamShake event, so the
        // boss-death report, loot and component removal run on a slam impact once both flags are
        // set.
        if(isDead && isFalling) {
            PlayersManagementSystem.instance.GetPlayerManager(0).BossDead();
            Loot.LootManager.SpawnTrinketStand(treasureLocation.position);
            Loot.LootManager.SpawnBossCurrency(treasureLocation.position);

            GetComponent<EnemyData>().EndDamageFlash();
            Destroy(GetComponent<EnemyData>());
            for (int i = 0; i < bossSlamPieces.Length; i++) {
                Destroy(bossSlamPieces[i]);
            }
            BossPiece[] bossPieces = GetComponentsInChildren<BossPiece>();
            for (int i = 0; i < bossPieces.Length; i++) {
                Destroy(bossPieces[i]);
            }

            wormSkinnedMesh.material.SetFloat("_Intensity", 0);
        }
    }

    /// <summary>
    /// Only marks death and disables slam damage; loot waits for CheckDead, and NextAttack stops
    /// picking attacks once isDead is set.
    /// </summary>
    public void Die() {
        animator.SetBool("IsDead", true);
        DoNotLetDamage();
        enragedGlow.StopGlow();
        isDead = true;
    }

    public void UpgradeBoss() {
        // With the default 5 s, one upgrade gives about 3.33 s of idle time and a second gives
        // about 2.22 s.
        idleTime = idleTime / 1.5f;
        digAttacks++;
        slamAttacks++;
        spitAttacks++;
        enragedGlow.StartGlow();
    }

    private void TurnTowardsTarget(Vector3 target) {
        Vector3 targetDir = (target - transform.position).normalized;

        Quaternion q = transform.rotation;
        q.SetLookRotation(targetDir);
        // This value caps the step Quaternion.RotateTowards may take, which that method reads in
        // degrees. At 5 and a 0.02 s frame, the worm turns at most 0.1 per frame; pitch and roll
        // are then zeroed so only yaw changes.
        float angleInRadians = turnSpeed * Time.deltaTime;
        q = Quaternion.RotateTowards(transform.rotation, q, angleInRadians);

        q.eulerAngles = new Vector3(0, q.eulerAngles.y, 0);
        transform.rotation = q;
    }

    private void NextAttack() {
        if (isDead) return;

        // Reseeding from SeedManager's seed plus a post-incremented index ties each pick to the
        // dungeon seed and advances the shared index by one.
        Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
        // A roll of 0 to 3 means slam, 4 to 7 means spit, and 8 or 9 means dig; Random.Range with
        // ints excludes the upper bound.
        int attack = Random.Range(0, 10);
        // Five slam or spit picks without a dig force a dig: attacksSinceDig reaches 5 after the
        // fifth, and the next call sets attack to 9.
        if (attacksSinceDig > 4) {
            attack = 9;
        } else if(attacksInARow > 2) {
            if(lastAttack == AttackTypes.Slam) {
                attack = Random.Range(4, 10);
            }else if(lastAttack == AttackTypes.Shoot) {
                attack = Random.Range(0, 2);
                if (attack == 1) {
                    attack = 9;
                }
            } else {
                attack = Random.Range(0, 8);
            }
            // Each reroll always yields a type other than lastAttack, so the branch below restarts
            // the count at 0.
            attacksInARow = 0;
        }

        if (attack < 4) {
            attacksSinceDig++;
            SlamAttack();
            if (lastAttack == AttackTypes.Slam) {
                attacksInARow++;
            } else {
                lastAttack = AttackTypes.Slam;
                attacksInARow = 0;
            }
        } else if (attack < 8) {
            attacksSinceDig++;
            SpitAttack();
            if (lastAttack == AttackTypes.Shoot) {
                attacksInARow++;
            } else {
                lastAttack = AttackTypes.Shoot;
                attacksInARow = 0;
            }
        } else {
            attacksSinceDig = 0;
            DigAttack();
            if (lastAttack == AttackTypes.Dig) {
                attacksInARow++;
            } else {
                lastAttack = AttackTypes.Dig;
                attacksInARow = 0;
            }
        }
    }

    private void AttackEnded() {
        if (idleTimer != null) return;

        idleTimer = IdleTimer();

        StartCoroutine(idleTimer);
    }

    private void DigAction() {
        StartCoroutine(DigTime());
    }

    IEnumerator IdleTimer() {
        if (justSpawned) {
            justSpawned = false;
            yield return new WaitForSeconds(1);
        }
        followPlayer = true;
        playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();

        yield return new WaitForSeconds(idleTime);

        // idleTimer is cleared only after NextAttack, so AttackEnded calls during the countdown
        // are ignored.
        NextAttack();
        idleTimer = null;
    }

    /// <summary>
    /// Each call is one dig step. While fewer than digAttacks steps have run and the boss is alive,
    /// it sinks, resurfaces near the target and throws rocks; otherwise it returns to startingPos,
    /// resets the count and ends with DigOver.
    /// </summary>
    IEnumerator DigTime() {
        followPlayer = false;
        playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();

        //If Dig Will Have More Stages
        if(digAttacksSoFar < digAttacks && !isDead) { 
            upParticles.emit = false;
            upRock.emit = false;
            downParticles.emit = true;
            downRock.emit = true;
            moundAnimator.SetBool("Rise", false);


            yield return new WaitForSeconds(digUndergroundTime / 2);

            // Aims at the target's x and z at the worm's current height. With the player 10 units
            // from startingPos and digRadius 6, the worm surfaces 6 units toward the player; at 4
            // units it surfaces under the player, and a zero offset stays at startingPos.
            Vector3 dir = new Vector3(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position.x, transform.position.y, PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position.z) - startingPos;
            float dist = dir.magnitude;
            dir.Normalize();
            dir *= Mathf.Min(digRadius, dist);
            transform.position = startingPos + dir;

            downParticles.emit = false;
            downRock.emit = false;
            upParticles.emit = true;
            upRock.emit = true;

            //Audio - the worm travels just beneath the surface
            if (AudioHQ.instance != null) {
                // The RockDigOn check keeps the dig sound from being started again while it is
                // already on.
                if ( ! AudioHQ.instance.RockDigOn ) { 
                    AudioHQ.instance.Play_SX_Boss_Worm_RockDig_Dig(this.gameObject);
                }
            }


            // Waits for the full mound growth before the DigAttack trigger and the rocks.
            yield return StartCoroutine(DirtMoundTimer(true));

            digAttacksSoFar++;
            animator.SetTrigger("DigAttack");

            // Range(20, 30) spawns 20 to 29 rocks, each placed 3 units above the worm, spun at
            // random and pushed upward.
            int rockNum = UnityEngine.Random.Range(20, 30);
            for (int i = 0; i < rockNum; i++) {

                GameObject tmpRock = DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(rockDebris);
                tmpRock.transform.localEulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
                tmpRock.transform.position = (transform.position + (Vector3.up * 3.0f));
                // Zeroing velocity clears any motion a reused pooled rock still carries before the
                // force is added.
                tmpRock.GetComponent<Rigidbody>().velocity = Vector3.zero;
                tmpRock.GetComponent<Rigidbody>().angularVelocity = new Vector3(UnityEngine.Random.Range(-360, 360), UnityEngine.Random.Range(-360, 360), UnityEngine.Random.Range(-360, 360));
                tmpRock.GetComponent<Rigidbody>().AddForce(new Vector3(0, 1000, 0));
            }
        } else {
            downParticles.emit = false;
            downRock.emit = false;
            upParticles.emit = false;
            upRock.emit = false;

            yield return new WaitForSeconds(digUndergroundTime / 2);
            // The worm moves home while all emitters are off, halfway through the sink.
            transform.position = startingPos;
            digAttacksSoFar = 0;


            upParticles.emit = true;
            upRock.emit = true;
            moundAnimator.SetBool("Rise", true);

            yield return new WaitForSeconds(digUndergroundTime / 2);

            //Audio - The large rock bursts from the floor.
            if (AudioHQ.instance != null) {
                if ( AudioHQ.instance.RockDigOn ) { 
                    AudioHQ.instance.Stop_SX_Boss_Worm_RockDig_Dig(this.gameObject);
                }
            }

            animator.SetTrigger("DigOver");
            followPlayer = true;
            playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();
            // Faces the new target at once, yaw only, before normal turning resumes.
            transform.LookAt(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

            yield return new WaitForSeconds(0.5f);
            idleRocks.Play();
        }
    }

    private void StopFollowing() {
        followPlayer = false;
    }

    private void ContinueFollowing() {
        followPlayer = true;
    }

    private void SlamProjectorOn() {
        slamWarningProjector.SetActive(true);
        animator.SetFloat("SlamSpeed", 1);
    }

    private void SlamProjectorOff() {
        slamWarningProjector.SetActive(false);
    }

    private void SlamAttack() {
        // The target is rerolled on every slam call, including repeats.
        playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();

        // The slam animation starts at half speed. SlamProjectorOn restores 1, and here it is
        // called only from the second slam of a sequence.
        animator.SetFloat("SlamSpeed", 0.5f);
        // Runs before the counter check and increment, so each slam that plays drops 5 stelag
        // mortars and the closing call that resets the counter drops none.
        stelagFall(5);

        if (slamAttacksSoFar < slamAttacks) {

            //Audio - here comes the slam!
            if (AudioHQ.instance != null) {
                if ( slamAttacksSoFar == 0 ) { 
                    //Audio - the first time the rising begins
                    AudioHQ.instance.Play_SX_Boss_Worm_Slam_Initial(AudioLocation);
                }
                else {
                    //Audio - if he's already done a few attack already, he's a bit more excited tryig to smash the player.
                    AudioHQ.instance.Play_SX_Boss_Worm_Slam_Lift(AudioLocation);
                }
            }

            animator.SetTrigger("Slam");
            if (slamAttacksSoFar > 0) SlamProjectorOn();

            slamAttacksSoFar++;
        } else {
            // The call after the last slam plays nothing; it hides the projector and resets the
            // count so the next sequence starts fresh.
            slamWarningProjector.SetActive(false);
            slamAttacksSoFar = 0;
        }
    }

    void stelagFall(int times) {
        // Also reached through the spawnStelag event, where the same limit check applies.
        if (stelagAttack && slamAttacksSoFar < slamAttacks) for (int i = 0; i < times; i++)
                DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(stelagMortar);
    }

    private void DigAttack() {
        animator.SetTrigger("DigDown");
    }

    private void LetDamage() {
        for (int i = 0; i < bossSlamPieces.Length; i++) {
            bossSlamPieces[i].canHurtPlayer = true;
        }
    }

    private void DoNotLetDamage() {
        for (int i = 0; i < bossSlamPieces.Length; i++) {
            bossSlamPieces[i].canHurtPlayer = false;
        }
    }

    private void ShrinkDirtMound() {
        StartCoroutine(DirtMoundTimer(false));
    }

    private void SpitAttack() {
        // As in SlamAttack, the call after spitAttacks spits plays SpitOver and resets the count.
        if (spitAttacksSoFar < spitAttacks) {
            animator.SetTrigger("Spit");

            //AUDIO - Worm's head locks on while the rocks are being contructed
            if (AudioHQ.instance != null) {
                if ( AudioHQ.instance.RockSpitPrepOn == false ) { 
                    AudioHQ.instance.Play_SX_Boss_Worm_RockSpit_Prep(AudioLocation);
                }
            }

            spitAttacksSoFar++;
        } else {
            animator.SetTrigger("SpitOver");

            //Audio - while worm is spitting - mute the 'locking on' sound
            if (AudioHQ.instance != null) {
                // RockSpitPrepOn is cleared only here, when a spit sequence ends.
                AudioHQ.instance.RockSpitPrepOn = false;
            }
            spitAttacksSoFar = 0;
        }
    }

    private void SpitAttackTrigger() {
        StartCoroutine(SpitTime());
    }

    IEnumerator SpitTime() {
        // Four mortars spawn at mortarSpawnLocation 0.15 s apart, so the last appears 0.45 s after
        // the first.
        for (int i = 0; i < 4; i++) {

            GameObject tmpRock = DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(mortar);
            tmpRock.transform.position = mortarSpawnLocation.position;
            yield return new WaitForSeconds(0.15f);
        }
    }

    private void DirtMoundOn() {
        dirtMound.SetActive(true);
    }

    private void DirtMoundOff() {
        dirtMound.SetActive(false);
    }

    IEnumerator DirtMoundTimer(bool grow) {
        if (grow) {
            moundAnimator.SetBool("Rise", true);
            dirtMound.SetActive(true);
        } else {
            moundAnimator.SetBool("Rise", false);
        }
        float timer = 0;

        // Runs for half of digUndergroundTime and passes elapsed and total time to the dig sound
        // on each frame. When shrinking, the mound is hidden only after that time elapses.
        while (timer < digUndergroundTime / 2) {

            //Audio - drop rocks as the rock raises
            if (AudioHQ.instance != null) {
                AudioHQ.instance.Set_SX_Boss_Worm_RockDig_Dig_RTCP( timer, digUndergroundTime/2 );
            }

            timer += UnityEngine.Time.deltaTime;
            yield return null;
        }
        if (!grow) dirtMound.SetActive(false);
    }
}
