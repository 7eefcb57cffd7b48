/*
 * Runs a boss fight on top of BossBase by turning animator triggers and public event methods into
 * hitboxes, particle effects, sounds and scene changes. The first HeartHit starts the intro. After
 * that, each AttackEnded call schedules NextAttack, which picks a random attack trigger or, after
 * enough attacks, the laser setup. The laser runs as a chain: chargeLaser aims a marker at a
 * random player, fireLaser starts LaserAttack, and LaserAttack tracks that player, breaks down,
 * waits out a recovery time and restores the arena. Shared flags such as isDead, laserSet and the
 * attack counters tie these coroutines together. Many effects are reached by fixed array indices
 * or child indices, so the scene layout must match them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ParticlePlayground;

public class AjudDemo : BossBase
{
    [Header("General")]
    [SerializeField] private float introDelay = 1f;
    /// <summary>
    /// Number of regular attacks before the next laser. It grows by one after each laser, up to 6.
    /// </summary>
    [SerializeField] private int AttacksBeforeLaser = 3;
    /// <summary>
    /// Animator trigger names chosen at random by NextAttack. The same one is never picked twice in
    /// a row.
    /// </summary>
    [SerializeField] private string[] AttackTriggers;
    /// <summary>
    /// Delay that AttackEnded passes to NextAttack before the next attack is chosen.
    /// </summary>
    [SerializeField] private float BetweenAttackDuration;

    [SerializeField] private float LaserAttackDuration = 8f; //time spent firing laser
    /// <summary>
    /// Counts from when the laser breaks. The first 4 seconds of it are a fixed overload pause, and
    /// the rest is spent waiting before the return.
    /// </summary>
    [SerializeField] private float LaserRecoverDuration = 15f; //time spent off before coming back online

    public AjudHazardManager hazardManager;

    public GameObject shadowCaster;

    /// <summary>
    /// Copies of explodingTileTemplate made in Start. The template itself is not in this list.
    /// </summary>
    private List<GameObject> explodingTiles = new List<GameObject>();
    public GameObject powerLine;
    public GameObject underLine;
    public PlaygroundParticlesC powerLineSwitch;

    [Header("SweepObjects")]
    public GameObject[] damageZones;
    public GameObject[] pushZones;
    public GameObject[] gemPartFX;

    [Header("GridObjects")]
    public Animator boltAnimator;
    public GameObject gridObject;
    public GameObject boltElec;
    public GameObject boltTrail;
    public GameObject largeBolt;

    [Header("TileOjects")]
    public Vector2 bounds;
    public GameObject explodingTileTemplate;
    public int numberOfExplodingTiles;

    [Header("PursuitObjects")]
    public GameObject[] realHands;
    public GameObject[] fakeHands;
    public GameObject pursuitContainer;
    public GameObject realRightHand;
    public GameObject realLeftHand;

    [Header("LaserEffects")]
    public GameObject laserExplode;
    public GameObject[] laserChargeParticles;
    public GameObject[] armRechargeParticles;
    public LineRenderer fullLaser;
    public GameObject laserEndPoint;
    /// <summary>
    /// Units per second that the laser end point moves toward its target player, while aiming and
    /// while firing.
    /// </summary>
    public float laserFollowSpeed;
    public GameObject laserDropWall1;
    public GameObject laserDropWall2;
    public GameObject laserRamp;
    public GameObject wall01_Vis;
    public GameObject wall02_vis;

    [Header("DeathEffects")]
    public GameObject mainExplosion;
    public GameObject[] explosionTargets;
    public GameObject[] animLimbs;
    public GameObject[] overLoardParts;
    public GameObject brokenCore;
    public GameObject brokenCoreHold;

    /// <summary>
    /// Set by the first HeartHit so that later hits do not restart the intro.
    /// </summary>
    private bool hasStarted;
    /// <summary>
    /// True once laserEffectsOn has run for the current laser. LaserAttack clears it when the laser
    /// breaks, so the effects switch on once per firing.
    /// </summary>
    private bool laserSet;
    /// <summary>
    /// Particle system on child 2 of laserEndPoint, cached on the first HeartHit. It must exist
    /// before LaserAttack runs.
    /// </summary>
    private ParticleSystem laserTarget;
    /// <summary>
    /// Where the end point is sent back after recovery. It is first recorded at HeartHit and then
    /// overwritten each time LaserAttack begins.
    /// </summary>
    private Vector3 laserStartPos;
    
    /// <summary>
    /// Regular attacks since the last laser. It is reset to 0 when the laser setup is triggered.
    /// </summary>
    private int attacksSinceLaser;
    /// <summary>
    /// Index of the previous attack trigger. -1 means none yet, so the first random pick is always
    /// accepted.
    /// </summary>
    private int lastAttack = -1;

    public void HeartHit()
    {
        // Only the first call does anything. It starts the intro, hides the shadow caster,
        // notifies the scene manager and caches the laser references.
        if (!hasStarted)
        {
            StartCoroutine(Intro());
            shadowCaster.SetActive(false);
            FinalBossSceneManager.Instance.BossIntro();
            hasStarted = true;

            laserTarget = laserEndPoint.transform.GetChild(2).GetComponent<ParticleSystem>();
            laserStartPos = laserEndPoint.transform.position;
        }
    }

    protected override IEnumerator Intro()
    {
        yield return new WaitForSeconds(introDelay);
        animator.SetTrigger("Activate");
        AudioHQ.instance.Play_SX_Zach_Adjudicator_Building(gameObject);
    }

    /// <summary>
    /// Sets isDead so that NextAttack and armRecharge stop starting new actions, then switches the
    /// rig to its broken state.
    /// </summary>
    public void DeathOutro()
    {
        isDead = true;

        laserRamp.SetActive(false);
        for (int x = 0; x < armRechargeParticles.Length; x++)
        { armRechargeParticles[x].gameObject.SetActive(false); }

        // Hides limbs 6 to 8 only. Indices 0 to 5 are handled by the explode methods and setMain,
        // so animLimbs needs at least 9 entries.
        for (int x = 6; x < 9; x++)
        { animLimbs[x].SetActive(false); }

        brokenCoreHold.SetActive(true);
        animator.SetBool("IsDead", true);
        AudioHQ.instance.Play_SX_Zach_Adjudicator_Death(gameObject);
    }

    public void AttackEnded()
    {
        StartCoroutine(NextAttack(BetweenAttackDuration));
    }

    protected override IEnumerator NextAttack(float waitTime)
    {
        // Exits before waiting when the boss is already dead. The check is not repeated after the
        // wait.
        if (isDead)
        {
            yield break;
        }

        yield return new WaitForSeconds(waitTime);

        // Starts a new hazard only when none is running. LaserAttack clears activeHazard near its
        // end, so the attack after a laser brings a fresh hazard.
        if (!hazardManager.activeHazard)
        { hazardManager.StartNewHazard(); }

        // Worked example with AttacksBeforeLaser = 3: the counter goes 0→1→2→3 over three attacks.
        // On the fourth call 3 < 3 fails, so the laser is set up, the counter resets and the limit
        // becomes 4. Later cycles use 5, then 6, and stay at 6.
        if (attacksSinceLaser < AttacksBeforeLaser)
        {
            int rand = lastAttack;
            // Keeps drawing until the index differs from the previous attack, so the same trigger
            // never fires twice in a row.
            while(rand == lastAttack)
            {
                rand = Random.Range(0, AttackTriggers.Length);
            }
            // Reseeds Unity's random generator from the dungeon seed plus the next seed index.
            // Each later draw follows the shared seed counter, which advances on every reseed.
            Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
            animator.SetTrigger(AttackTriggers[rand]);
            lastAttack = rand;
            attacksSinceLaser++;
        }
        else
        {
            animator.SetTrigger("Laser_SetUp");
            attacksSinceLaser = 0;
            if(AttacksBeforeLaser < 6)
            {
                AttacksBeforeLaser++;
            }
        }
    }

    public void introShake()
    {
        CameraController.Get.roomShake = true;
        powerLine.SetActive(false);
        underLine.SetActive(true);
        powerLineSwitch.emit = true;
        // After one second, resetLine stops the particle emission, so the power line switch effect
        // is a one-second burst.
        Invoke("resetLine", 1f);
    }

    private void resetLine()
    {
        powerLineSwitch.emit = false;
    }

    public void introTremor()
    {
        CameraController.Get.ShakeOverDuration(2.25f, 5, 0.25f, 0.65f);
    }

    /// <summary>
    /// Builds the tile pool once. Each clone is parented like the template, and later tile attacks
    /// reuse these clones instead of creating new ones.
    /// </summary>
    protected override void Start()
    {
        // numberOfExplodingTiles must not change after Start, because TileAttackRoutine indexes
        // this list using the same count.
        for (int x = 0; x < numberOfExplodingTiles; x++)
        {
            explodingTiles.Add(Instantiate(explodingTileTemplate, explodingTileTemplate.transform.parent) as GameObject);
        }
    }

    /// <summary>
    /// Left empty to replace the base Awake behaviour for this boss.
    /// </summary>
    protected override void Awake()
    {
        //do nothing
    }

    /// <summary>
    /// Left side uses pushZones 0 and 1 and gemPartFX 0 and 1. endSweepLeft undoes exactly these.
    /// </summary>
    public void setUpSweepLeft()
    {
        pushZones[0].gameObject.GetComponent<BoxCollider>().enabled = true;
        pushZones[1].gameObject.GetComponent<BoxCollider>().enabled = true;

        gemPartFX[0].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        gemPartFX[0].gameObject.GetComponent<PlaygroundParticlesC>().loop = true;
        gemPartFX[1].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        gemPartFX[1].gameObject.GetComponent<PlaygroundParticlesC>().loop = true;
    }

    /// <summary>
    /// Right side uses pushZones 2 and 3 and gemPartFX 2 and 3. It mirrors setUpSweepLeft and is
    /// undone by endSweepRight.
    /// </summary>
    public void setUpSweepRight()
    {
        pushZones[2].gameObject.GetComponent<BoxCollider>().enabled = true;
        pushZones[3].gameObject.GetComponent<BoxCollider>().enabled = true;

        gemPartFX[2].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        gemPartFX[2].gameObject.GetComponent<PlaygroundParticlesC>().loop = true;
        gemPartFX[3].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        gemPartFX[3].gameObject.GetComponent<PlaygroundParticlesC>().loop = true;
    }

    /// <summary>
    /// Enables all four push colliders and sets emit on every gem effect. It leaves each effect's
    /// loop setting as it was.
    /// </summary>
    public void setUpSweepBoth()
    {
        pushZones[0].gameObject.GetComponent<BoxCollider>().enabled = true;
        pushZones[1].gameObject.GetComponent<BoxCollider>().enabled = true;
        pushZones[2].gameObject.GetComponent<BoxCollider>().enabled = true;
        pushZones[3].gameObject.GetComponent<BoxCollider>().enabled = true;

        for(int x = 0; x < gemPartFX.Length; x++)
        {
            gemPartFX[x].gameObject.GetComponent<PlaygroundParticlesC>().emit = true; ;
        }
    }

    public void endSweepLeft()
    {
        pushZones[0].gameObject.GetComponent<BoxCollider>().enabled = false;
        pushZones[1].gameObject.GetComponent<BoxCollider>().enabled = false;

        gemPartFX[0].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
        gemPartFX[0].gameObject.GetComponent<PlaygroundParticlesC>().loop = false;
        gemPartFX[1].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
        gemPartFX[1].gameObject.GetComponent<PlaygroundParticlesC>().loop = false;
    }

    public void endSweepRight()
    {
        pushZones[2].gameObject.GetComponent<BoxCollider>().enabled = false;
        pushZones[3].gameObject.GetComponent<BoxCollider>().enabled = false;

        gemPartFX[2].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
        gemPartFX[2].gameObject.GetComponent<PlaygroundParticlesC>().loop = false;
        gemPartFX[3].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
        gemPartFX[3].gameObject.GetComponent<PlaygroundParticlesC>().loop = false;
    }

    public void endSweepBoth()
    {
        pushZones[0].gameObject.GetComponent<BoxCollider>().enabled = false;
        pushZones[1].gameObject.GetComponent<BoxCollider>().enabled = false;
        pushZones[2].gameObject.GetComponent<BoxCollider>().enabled = false;
        pushZones[3].gameObject.GetComponent<BoxCollider>().enabled = false;

        for (int x = 0; x < gemPartFX.Length; x++)
        {
            gemPartFX[x].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
        }
    }

    /// <summary>
    /// Fires "reset" before "setUp" so the grid animation starts from its beginning, even if an
    /// earlier run left it in another state.
    /// </summary>
    public void setUpGrid()
    {
        gridObject.GetComponent<Animator>().SetTrigger("reset");
        gridObject.GetComponent<Animator>().SetTrigger("setUp");
        AudioHQ.instance.Play_SX_Zach_Adjudicator_Grid_Attack_Charging(largeBolt);
    }

    /// <summary>
    /// Starts looping emission on both bolt effects. They keep emitting until endBoltParticles
    /// clears loop and emit.
    /// </summary>
    public void readyBolt()
    {
        boltAnimator.SetTrigger("queBolt");
        boltElec.gameObject.GetComponent<PlaygroundParticlesC>().loop = true;
        boltElec.gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        boltTrail.gameObject.GetComponent<PlaygroundParticlesC>().loop = true;
        boltTrail.gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
    }

    public void endBoltParticles()
    {
        boltElec.gameObject.GetComponent<PlaygroundParticlesC>().loop = false;
        boltElec.gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
        boltTrail.gameObject.GetComponent<PlaygroundParticlesC>().loop = false;
        boltTrail.gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
    }

    public void setUpTiles()
    {
        StartCoroutine(TileAttackRoutine());
    }

    /// <summary>
    /// Places each pooled tile at a random spot inside bounds and triggers its setup animation, one
    /// tile every 0.05 seconds. For example, bounds (10, 8) gives x in [-5, 5] and z in [-4, 4],
    /// and 20 tiles take about one second to place.
    /// </summary>
    private IEnumerator TileAttackRoutine()
    {
        Vector3 displacementVector = (new Vector3(bounds.x, 0, bounds.y)) / Mathf.Sqrt(numberOfExplodingTiles);

        for(int x = 0; x < numberOfExplodingTiles; x++)
        {
            explodingTiles[x].GetComponent<Animator>().SetTrigger("reset");
            explodingTiles[x].GetComponent<Animator>().SetTrigger("setUp");
            // Keeps each tile's current local height and randomises only x and z.
            explodingTiles[x].transform.localPosition = new Vector3(Random.Range(-bounds.x / 2, bounds.x / 2), explodingTiles[x].transform.localPosition.y, Random.Range(-bounds.y / 2, bounds.y / 2));
            Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Swaps each real hand for its fake at the same index, so fakeHands must be at least as long
    /// as realHands. The launch sound plays on fake hand 0 now and on fake hand 1 after 0.05
    /// seconds.
    /// </summary>
    public void setUpPursuit()
    {
        for (int x = 0; x < realHands.Length; x++)
        { realHands[x].gameObject.SetActive(false); fakeHands[x].gameObject.SetActive(true); }

        AudioHQ.instance.Play_SX_Zach_Adjudicator_Pursuit_Launch(fakeHands[0]);
        // Invoke looks up the method by its name string, so renaming DelayedLaunchSound silently
        // stops the second sound.
        Invoke("DelayedLaunchSound", 0.05f);

        pursuitContainer.GetComponent<PursuitAttack>().quePursuit();
        pursuitContainer.GetComponent<Animator>().SetTrigger("quePursuit");
    }

    /// <summary>
    /// Reverses setUpPursuit by showing the real hands again. It stops the launch sound and plays
    /// the return sound on each real hand 0.05 seconds apart.
    /// </summary>
    public void endPursuit()
    {
        for (int x = 0; x < realHands.Length; x++)
        { fakeHands[x].gameObject.SetActive(false); realHands[x].gameObject.SetActive(true); }

        AudioHQ.instance.Play_SX_Zach_Adjudicator_Pursuit_Return(realRightHand);
        AudioHQ.instance.Stop_SX_Zach_Adjudicator_Pursuit_Launch(realRightHand);
        Invoke("DelayedReturnSound", 0.05f);

        pursuitContainer.GetComponent<Animator>().SetTrigger("reset");
    }

    private void DelayedLaunchSound()
    {
        AudioHQ.instance.Play_SX_Zach_Adjudicator_Pursuit_Launch(fakeHands[1]);
    }

    private void DelayedReturnSound()
    {
        AudioHQ.instance.Play_SX_Zach_Adjudicator_Pursuit_Return(realLeftHand);
    }

    public void chargeLaser()
    {
        // Picks the player to track for this whole laser cycle. The integer Random.Range excludes
        // its upper bound, so the result is always a valid player index when at least one player
        // exists.
        playerNum = Random.Range(0, PlayersManagementSystem.instance.playerCount);
        StartCoroutine(laserCharger());
        StartCoroutine(laserTargeter());
        // Child 0 of laserEndPoint is the aiming marker, a Projector with an Animator.
        // laserEffectsOn turns it off once the laser fires.
        laserEndPoint.transform.GetChild(0).GetComponent<Projector>().enabled = true;
        laserEndPoint.transform.GetChild(0).GetComponent<Animator>().SetTrigger("setRot");
        AudioHQ.instance.Play_SX_Zach_Adjudicator_Laser_Charging(gameObject);
    }

    /// <summary>
    /// Lights the charge effects in three waves: index 0 at once, then 1, 2, 6 and 7 after 0.3
    /// seconds, then 3, 4 and 5 one second later. laserChargeParticles needs at least 8 entries.
    /// </summary>
    private IEnumerator laserCharger()
    {
        laserChargeParticles[0].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        yield return new WaitForSeconds(0.3f);
        laserChargeParticles[1].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        laserChargeParticles[2].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        laserChargeParticles[6].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        laserChargeParticles[7].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        yield return new WaitForSeconds(1f);
        laserChargeParticles[3].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        laserChargeParticles[4].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        laserChargeParticles[5].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
    }

    private IEnumerator laserTargeter()
    {
        //start moving toward a point
        float timeSoFar = 0;

        // Aims for 2.7 seconds of frame time. For example, at speed 4 and 60 fps each step is
        // about 0.067 units, so the marker can travel up to about 10.8 units.
        while (timeSoFar < 2.7f)
        {
            Vector3 laserEndPointPos = Vector3.MoveTowards(laserEndPoint.transform.position, PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position, laserFollowSpeed * Time.deltaTime);
            // Flattens the target point to y = 0 so the end point stays on the floor plane rather
            // than at the player's height.
            laserEndPointPos.y = 0;
            laserEndPoint.transform.position = laserEndPointPos;
            timeSoFar += Time.deltaTime;
            yield return null;
        }
    }

    public void fireLaser(int phase)
    {
        // Phase 0 bursts the explosion effect, hides the beam and stops all charge effects. Any
        // other phase value starts LaserAttack.
        if (phase == 0)
        {
            laserExplode.gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
            fullLaser.gameObject.SetActive(false);
            for (int x = 0; x < laserChargeParticles.Length; x++)
            {
                laserChargeParticles[x].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
            }
        }
        else
        {
            StartCoroutine(LaserAttack());
        }
    }

    /// <summary>
    /// Keeps the beam on its target player for LaserAttackDuration. It then shuts the laser down,
    /// waits LaserRecoverDuration in two stages and, unless the boss died meanwhile, restores the
    /// boss, altars, walls and player positions.
    /// </summary>
    private IEnumerator LaserAttack()
    {
        AudioHQ.instance.Play_SX_Zach_Adjudicator_Laser_Fire_Initial_Blast();
        AudioHQ.instance.Play_SX_Boss_Adjudicator_Laser_Shoot_Loop(laserEndPoint);
        // Stops only charge effects 0, 6 and 7 here. fireLaser phase 0 is what clears all of them.
        laserChargeParticles[0].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
        laserChargeParticles[6].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
        laserChargeParticles[7].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;

        fullLaser.gameObject.SetActive(true);
        float timeSoFar = 0;
        // Records where the aimed marker is at the moment of firing. Recovery sends the end point
        // back to this spot, not to its position at HeartHit.
        laserStartPos = laserEndPoint.transform.position;

        while (timeSoFar < LaserAttackDuration)
        {
            // During the last 2 seconds of firing, clears the hazard flag so the next NextAttack
            // starts a new hazard. With the default 8 seconds this happens after 6 seconds.
            if (timeSoFar > LaserAttackDuration - 2f)
                if(hazardManager.activeHazard)
                {
                    hazardManager.activeHazard = false;
                }

            if (!laserSet)
            {
                laserEffectsOn();
            }

            Vector3 laserEndPointPos = Vector3.MoveTowards(laserEndPoint.transform.position, PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position, laserFollowSpeed * Time.deltaTime);
            laserEndPointPos.y = 0;
            laserEndPoint.transform.position = laserEndPointPos;
            // The line renderer's second point is set in the line's own transform space, so the
            // world-space end point is converted first.
            fullLaser.SetPosition(1, fullLaser.transform.InverseTransformPoint(laserEndPoint.transform.position));
           
            timeSoFar += Time.deltaTime;
            yield return null;
        }

        animator.SetTrigger("Laser_Break");
        CameraController.Get.roomShake = true;
        // Assumes the scene manager has at least four altar animators.
        for(int x = 0; x < 4; x++)
        {
            FinalBossSceneManager.Instance.OverAltarAnimators[x].SetTrigger("PowerDown");
        }

        wall01_Vis.SetActive(false);
        wall02_vis.SetActive(false);

        ParticleSystem.EmissionModule laserEmission = laserTarget.emission;
        laserEmission.enabled = false;
        laserEndPoint.transform.GetChild(1).GetComponent<SphereCollider>().enabled = false;
        laserEndPoint.transform.GetChild(3).GetComponent<PlaygroundParticlesC>().emit = false;
        laserEndPoint.transform.GetChild(4).GetComponent<PlaygroundParticlesC>().emit = false;
        laserSet = false;
        AudioHQ.instance.Stop_SX_Boss_Adjudicator_Laser_Shoot_Loop();
        AudioHQ.instance.Play_SX_Zach_Adjudicator_Laser_Overloaded(gameObject);

        // With the default LaserRecoverDuration of 15, this 4-second pause plus the 11-second wait
        // below make the boss return 15 seconds after the laser breaks.
        yield return new WaitForSeconds(4f);
        AudioHQ.instance.Stop_SX_Zach_Adjudicator_Repairing_Loop(gameObject);
        FinalBossSceneManager.Instance.recovering = true;

        yield return new WaitForSeconds(LaserRecoverDuration - 4f);

        laserEndPoint.transform.position = laserStartPos;

        // If the boss died during recovery, the end point is still reset, but the return
        // animation, altar power-up, teleport and wall restore are skipped.
        if (!isDead)
        {
            AudioHQ.instance.Play_SX_Zach_Adjudicator_Recovering(gameObject);
            animator.SetTrigger("Laser_Return");
            for (int x = 0; x < 4; x++)
            {
                FinalBossSceneManager.Instance.OverAltarAnimators[x].SetTrigger("PowerUp");
            }
            FinalBossSceneManager.Instance.TeleportPlayersToInitialPosition();
            FinalBossSceneManager.Instance.recovering = false;

            wall01_Vis.SetActive(true);
            wall02_vis.SetActive(true);

            laserDropWall1.SetActive(true);
            laserDropWall2.SetActive(true);
            laserRamp.SetActive(false);
        }
    }

    /// <summary>
    /// Switches the marker from aiming to firing. It hides the projector and enables the hit
    /// collider on child 1, the particle system on child 2 and the effects on children 3 and 4.
    /// LaserAttack's shutdown reverses the same children.
    /// </summary>
    private void laserEffectsOn()
    {
        ParticleSystem.EmissionModule laserEmission = laserTarget.emission;
        laserEndPoint.transform.GetChild(0).GetComponent<Projector>().enabled = false;
        laserEndPoint.transform.GetChild(1).GetComponent<SphereCollider>().enabled = true;
        laserEmission.enabled = true; ;
        laserEndPoint.transform.GetChild(3).GetComponent<PlaygroundParticlesC>().emit = true;
        laserEndPoint.transform.GetChild(4).GetComponent<PlaygroundParticlesC>().emit = true;
        laserSet = true;
    }

    public void armRecharge(int phase)
    {
        // Phase 0 stops every recharge effect, and this happens even after death. Phase 1 is
        // ignored once the boss is dead.
        if(phase == 0)
        {
            for(int x = 0; x < armRechargeParticles.Length; x++)
            {
                armRechargeParticles[x].gameObject.GetComponent<PlaygroundParticlesC>().emit = false;
            }
        }

        if (isDead)
        { return; }

        if (phase == 1)
        {
            StartCoroutine(armRecharger());
            // Phase 1 lowers both drop walls and raises the ramp. LaserAttack's recovery and
            // DeathOutro undo this.
            laserDropWall1.SetActive(false);
            laserDropWall2.SetActive(false);
            laserRamp.SetActive(true);
        }
    }

    /// <summary>
    /// Lights the arm recharge effects in three groups of four, 0.6 seconds apart.
    /// armRechargeParticles needs at least 12 entries.
    /// </summary>
    private IEnumerator armRecharger()
    {
        armRechargeParticles[0].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        armRechargeParticles[1].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        armRechargeParticles[2].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        armRechargeParticles[3].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        yield return new WaitForSeconds(0.6f);
        armRechargeParticles[4].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        armRechargeParticles[5].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        armRechargeParticles[6].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        armRechargeParticles[7].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        yield return new WaitForSeconds(0.6f);
        armRechargeParticles[8].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        armRechargeParticles[9].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        armRechargeParticles[10].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
        armRechargeParticles[11].gameObject.GetComponent<PlaygroundParticlesC>().emit = true;
    }

    public void overLoad()
    {
        for(int x = 0; x < overLoardParts.Length; x++)
        {
            overLoardParts[x].SetActive(true);
        }
    }

    /// <summary>
    /// Swaps the held core for the broken core and detaches and shows every explosion target.
    /// animLimbs must be at least as long as explosionTargets.
    /// </summary>
    public void setMain()
    {
        CameraController.Get.roomShake = true;
        brokenCoreHold.SetActive(false);
        brokenCore.SetActive(true);
        mainExplosion.SetActive(true);

        for(int x = 0; x < explosionTargets.Length; x++)
        {
            // Clearing the parent keeps each debris piece at its current world position, so hiding
            // or moving the limb afterwards does not move the piece.
            explosionTargets[x].gameObject.transform.parent = null;
            explosionTargets[x].gameObject.SetActive(true);
            animLimbs[x].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pairs 0 and 1 of explosionTargets and animLimbs. explodeForearms uses pairs 2 and 3, and
    /// explodeArms uses pairs 4 and 5.
    /// </summary>
    public void explodeHands()
    {
        for(int x = 0; x < 2; x++)
        {
            explosionTargets[x].gameObject.transform.parent = null;
            explosionTargets[x].gameObject.SetActive(true);
            animLimbs[x].gameObject.SetActive(false);
        }
    }

    public void explodeForearms()
    {
        // Same detach-show-hide step as explodeHands, applied to pairs 2 and 3.
        for (int x = 2; x < 4; x++)
        {
            explosionTargets[x].gameObject.transform.parent = null;
            explosionTargets[x].gameObject.SetActive(true);
            animLimbs[x].gameObject.SetActive(false);
        }
    }

    public void explodeArms()
    {
        // Same step for pairs 4 and 5. Together with explodeHands and explodeForearms this covers
        // indices 0 to 5, while DeathOutro hides limbs 6 to 8.
        for (int x = 4; x < 6; x++)
        {
            explosionTargets[x].gameObject.transform.parent = null;
            explosionTargets[x].gameObject.SetActive(true);
            animLimbs[x].gameObject.SetActive(false);
        }
    }
}
