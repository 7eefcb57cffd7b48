/*
 * Runs a worm boss that turns toward a chosen player, or toward fallLocation once falling, and
 * cycles through slam, spit and breath attacks with warning projectors, particles and audio.
 * AttackEnded starts a single IdleTimer coroutine, which picks a target player, waits idleTime and
 * calls NextAttack; NextAttack rolls a seeded number and sends it to SlamAttack, SpitAttack or
 * BreathSetup. Slams and spits come in volleys, and the call after the last one ends the volley.
 * Die and HasFallen must both have run before CheckDead hands out rewards and removes the damage
 * components.
 */
using Rewired;
using UnityEngine;

public class CoastalWormBoss : MonoBehaviour
{
    public float turnSpeed = 5f;
    /// <summary>
    /// Starts as Slam, the first enum value, so a first slam roll counts as a repeat and increments
    /// attacksInARow instead of resetting it.
    /// </summary>
    private AttackTypes lastAttack;
    public float idleTime = 5f;
    public int slamAttacks = 3;
    public int spitAttacks = 3;
    public float breathAttackTime = 3f;

    [Header("References")]
    public GameObject breathCollider;
    public ParticlePlayground.PlaygroundParticlesC breathParticle;
    public ParticlePlayground.PlaygroundParticlesC mortarParticles;
    public ParticlePlayground.PlaygroundParticlesC waterPulse;
    public ParticlePlayground.PlaygroundParticlesC whirlpool;
    public ParticlePlayground.PlaygroundParticlesC introSplash;
    public ParticlePlayground.PlaygroundParticlesC lashElectric;
    public GameObject drip_01;
    public GameObject drip_02;
    public GameObject mortar;
    public Transform mortarSpawnLocation;
    public Transform fallLocation;
    public Transform treasureLocation;
    public GameObject slamWarningProjector;
    public GameObject breathWarningProjector;
    public SkinnedMeshRenderer wormSkinnedMesh;
    public GameObject AudioLocation;
    public ArmorGlow enragedGlow;

    private float breathAttacksSoFar;
    private float slamAttacksSoFar;
    private float spitAttacksSoFar;
    /// <summary>
    /// Counts slam and spit picks since the last breath; NextAttack forces a breath once this
    /// exceeds 4.
    /// </summary>
    private float attacksSinceBreath;
    /// <summary>
    /// Counts picks of the same type after the first one; once it exceeds 2, NextAttack rerolls
    /// into a range that can't give that type again.
    /// </summary>
    private float attacksInARow;
    private Vector3 startingPos;
    private Animator animator;
    private BossSlamHitDetector[] bossSlamPieces;
    private BossSlamHitDetector breathHitDetector;
    private bool isDead;
    private bool isFalling;
    private bool followPlayer = true;
    private int playerNum;
    /// <summary>
    /// Holds the pending IdleTimer coroutine, and is null when none is waiting, so AttackEnded
    /// can't stack idle waits.
    /// </summary>
    private System.Collections.IEnumerator idleTimer;
    /// <summary>
    /// Makes the first idle period one second longer.
    /// </summary>
    private bool justSpawned = true;
    
    enum AttackTypes
    {
        Slam,
        Breath,
        Shoot
    }

    /// <summary>
    /// Once set, Update turns the worm toward fallLocation, and CheckDead is allowed to finish the
    /// kill.
    /// </summary>
    void HasFallen()
    {
        isFalling = true;
    }

    /// <summary>
    /// Does nothing unless both isDead and isFalling are set.
    /// </summary>
    public void CheckDead()
    {
        if (isDead && isFalling)
        {
            PlayersManagementSystem.instance.GetPlayerManager(0).BossDead();
            Loot.LootManager.SpawnTrinketStand(treasureLocation.position);
            Loot.LootManager.SpawnBossCurrency(treasureLocation.position);
            // The flash is ended first, because Destroy only removes EnemyData at the end of the
            // frame.
            GetComponent<EnemyData>().EndDamageFlash();
            breathHitDetector.canHurtPlayer = false;
            Destroy(GetComponent<EnemyData>());

            for (int i = 0; i < bossSlamPieces.Length; i++)
            {
                Destroy(bossSlamPieces[i]);
            }
            BossPiece[] pieces = GetComponentsInChildren<BossPiece>();
            for (int i = 0; i < pieces.Length; i++)
            {
                Destroy(pieces[i]);
            }

            // Setting _Intensity to zero clears any glow left on the worm's material.
            wormSkinnedMesh.material.SetFloat("_Intensity", 0);
        }
    }

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        startingPos = transform.position;
        // Passing true also collects inactive children, so LetDamage and DoNotLetDamage reach
        // pieces that start disabled.
        bossSlamPieces = GetComponentsInChildren<BossSlamHitDetector>(true);
        breathHitDetector = breathCollider.GetComponent<BossSlamHitDetector>();
        StartCoroutine(whirlPoolTime());

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_WS_Spawn();
            AudioHQ.instance.Play_SX_Boss_WS_Ambient();
        }

        // Prepares a pool for the mortar prefab, and SpitTime takes its rocks from this pool.
        DralaVia.Pooling.ObjectPoolingManager.instance.CreatePool(mortar, 8, 2, false);
        
    }
    
    void Update()
    {
        // Falling takes priority over following. When following, the worm aims at the playerNum
        // last chosen by IdleTimer or SlamAttack.
        if (isFalling)
            TurnTowardsTarget(fallLocation.position);
        else if(followPlayer && !isDead) 
            TurnTowardsTarget(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position);
    }

    /// <summary>
    /// Only switches off hazards and effects. Rewards wait for CheckDead, which also needs
    /// HasFallen to have run.
    /// </summary>
    public void Die()
    {
        animator.SetBool("IsDead", true);
        DoNotLetDamage();
        mortarParticles.emit = false;
        breathHitDetector.canHurtPlayer = false;
        breathCollider.SetActive(false);
        breathCollider.GetComponentInChildren<ParticlePlayground.PlaygroundParticlesC>(true).emit = false;
        breathParticle.emit = false;
        waterPulse.emit = false;
        enragedGlow.StopGlow();
        isDead = true;
    }

    /// <summary>
    /// The changes add up with each call. From the defaults, one call gives idleTime 5 to about
    /// 3.33 s, a 4 s breath and 4 slams and 4 spits per volley; a second call brings idleTime to
    /// about 2.22 s.
    /// </summary>
    public void UpgradeBoss()
    {
        idleTime /= 1.5f;
        breathAttackTime += 1;
        slamAttacks += 1;
        spitAttacks += 1;
        enragedGlow.StartGlow();
    }

    /// <summary>
    /// Turns at most turnSpeed degrees per second toward the target. At the default of 5 and 60
    /// fps, that is about 0.083 degrees per frame.
    /// </summary>
    void TurnTowardsTarget(Vector3 target)
    {
        Vector3 dir = (target - transform.position).normalized;

        Quaternion rot = transform.rotation;
        rot.SetLookRotation(dir);

        float step = turnSpeed * Time.deltaTime;
        rot = Quaternion.RotateTowards(transform.rotation, rot, step);

        // Keeps only yaw, so the worm never pitches or rolls toward a target that is higher or
        // lower.
        rot.eulerAngles = new Vector3(0f, rot.eulerAngles.y, 0f);
        transform.rotation = rot;
    }

    void NextAttack()
    {
        if (isDead)
            return;

        // The seed comes from the dungeon seed plus an index that goes up on every roll, so the
        // order of attacks repeats for the same seed and the same sequence of calls.
        Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
        // Rolls of 0 to 3 give a slam, 4 to 7 a spit and 8 or 9 a breath, so the base odds are
        // 40%, 40% and 20%.
        int rand = Random.Range(0, 10);

        if (attacksSinceBreath > 4)
        {
            rand = 9;
        }
        else if (attacksInARow > 2)
        {
            if (lastAttack == AttackTypes.Slam)
            {
                rand = Random.Range(4, 10);
            }
            else if (lastAttack == AttackTypes.Shoot)
            {
                rand = Random.Range(0, 2);
                if (rand == 1)
                    rand = 9;
            }
            else
            {
                rand = Random.Range(0, 8);
            }
            attacksInARow = 0;
        }

        if (rand < 4)
        {
            // This counts toward the forced breath even when the call only closes the volley
            // instead of slamming.
            attacksSinceBreath++;
            SlamAttack();
            if (lastAttack == AttackTypes.Slam)
                attacksInARow++;
            else
            {
                lastAttack = AttackTypes.Slam;
                attacksInARow = 0;
            }
        }
        else if (rand < 8)
        {
            attacksSinceBreath++;
            SpitAttack();
            if (lastAttack == AttackTypes.Shoot)
                attacksInARow++;
            else
            {
                lastAttack = AttackTypes.Shoot;
                attacksInARow = 0;
            }
        }
        else
        {
            attacksSinceBreath = 0;
            BreathSetup();
            if (lastAttack == AttackTypes.Breath)
                attacksInARow++;
            else
            {
                lastAttack = AttackTypes.Breath;
                attacksInARow = 0;
            }
        }
    }

    void AttackEnded()
    {
        if (idleTimer != null)
            return;

        idleTimer = IdleTimer();
        StartCoroutine(idleTimer);
    }

    System.Collections.IEnumerator IdleTimer()
    {
        // Picks a new target player for every idle period.
        playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();

        if (justSpawned)
        {
            justSpawned = false;
            yield return new WaitForSeconds(1);
        }

        if (AudioHQ.instance && !justSpawned)
        {
            AudioHQ.instance.Play_SX_Boss_WS_Idle_Roar(AudioLocation);
        }
        
        followPlayer = true;
        yield return new WaitForSeconds(idleTime);
        NextAttack();
        // Cleared only after NextAttack returns, so AttackEnded calls made while waiting are
        // ignored.
        idleTimer = null;
    }

    void StopFollowing()
    {
        followPlayer = false;
    }
    void ContinueFollowing()
    {
        followPlayer = true;
    }

    void SlamProjectorOn()
    {
        slamWarningProjector.SetActive(true);
        // Brings the slam animation back to full speed after SlamAttack slowed it to 0.5.
        animator.SetFloat("SlamSpeed", 1);
    }

    void SlamProjectorOff()
    {
        slamWarningProjector.SetActive(false);
    }
    void breathProjectorOn()
    {
        breathWarningProjector.SetActive(true);
    }

    void breathProjectorOff()
    {
        breathWarningProjector.SetActive(false);
    }

    /// <summary>
    /// With slamAttacks at 3, calls one to three each trigger Slam and raise the count to 3. The
    /// fourth call hides the projector, resets the count and turns the drips back on, with no slam.
    /// </summary>
    void SlamAttack()
    {
        playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();
        drip_01.SetActive(false);
        drip_02.SetActive(false);
        animator.SetFloat("SlamSpeed", 0.5f);

        if (slamAttacksSoFar < slamAttacks)
        {
            if (slamAttacksSoFar == 0)
            {
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Boss_WS_Lash_Attack_Submerge(AudioLocation);
                }
            }
            else if(AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_Boss_WS_Lash_Attack_Submerge(AudioLocation);   
            }
            animator.SetTrigger("Slam");
            slamAttacksSoFar++;
        }
        else
        {
            slamWarningProjector.SetActive(false);
            slamAttacksSoFar = 0;
            drip_01.SetActive(true);
            drip_02.SetActive(true);
        }
    }

    void BreathSetup()
    { 
        // Only raises the animator flag. The breath itself starts when BreathAttack launches the
        // Breath coroutine.
        animator.SetBool("BreathAttack", true); 

    }

    void BreathAttack()
    {
        StartCoroutine(Breath(breathAttackTime));
    }

    /// <summary>
    /// Takes 0.5 s of windup with the effects only, then breathTime seconds with the hitbox live,
    /// then 1 s without following. turnSpeed is multiplied by 0.08 and later by 12.5, which
    /// multiply to 1, so 5 becomes 0.4 and then 5 again.
    /// </summary>
    System.Collections.IEnumerator Breath(float breathTime)
    {
        // isDead is checked only at the start, so a breath already running finishes its timeline
        // even after Die.
        if (isDead)
            yield break;

        if (AudioHQ.instance)
        {
           AudioHQ.instance.Play_SX_Boss_WS_Breath(AudioLocation);
        }

        turnSpeed *= 0.08f;
        breathParticle.emit = true;
        waterPulse.emit = true;

        yield return new WaitForSeconds(0.5f);

        breathCollider.SetActive(true);
        breathHitDetector.canHurtPlayer = true;

        yield return new WaitForSeconds(breathTime);

        followPlayer = false;
        animator.SetBool("BreathAttack", false);
        breathHitDetector.canHurtPlayer = false;
        breathCollider.SetActive(false);
        breathParticle.emit = false;
        waterPulse.emit = false;
        yield return new WaitForSeconds(1);
        followPlayer = true;
        turnSpeed *= 12.5f;
    }

    /// <summary>
    /// LetDamage and DoNotLetDamage switch player damage on and off for every slam piece found in
    /// Awake.
    /// </summary>
    void LetDamage()
    {
        for (int i = 0; i < bossSlamPieces.Length; i++)
        {
            bossSlamPieces[i].canHurtPlayer = true;
        }
    }

    void DoNotLetDamage()
    {
        for (int i = 0; i < bossSlamPieces.Length; i++)
        {
            bossSlamPieces[i].canHurtPlayer = false;
        }
    }

    /// <summary>
    /// Uses the same volley count as SlamAttack. The call after the last spit stops the emitters,
    /// triggers SpitOver, clears RockSpitPrepOn and resets the count.
    /// </summary>
    void SpitAttack()
    {
        if (spitAttacksSoFar < spitAttacks)
        {
            animator.SetTrigger("Spit");
            spitAttacksSoFar++;
        }
        else
        {
            waterPulse.emit = false;
            mortarParticles.emit = false;
            animator.SetTrigger("SpitOver");
            if (AudioHQ.instance)
            {
                AudioHQ.instance.RockSpitPrepOn = false;
            }
            spitAttacksSoFar = 0;
        }
    }
    public void electricLashOn()
    {
        lashElectric.emit = true;
    }
    public void electricLashOff()
    {
        lashElectric.emit = false;
    }
    void SpitAttackTrigger()
    {
        if (isDead)
            return;

        // The emitters stay on until a volley-ending SpitAttack or Die switches them off.
        waterPulse.emit = true;
        mortarParticles.emit = true;

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_WS_Mortar_Fire(AudioLocation);
        }

        StartCoroutine(SpitTime());
    }

    /// <summary>
    /// Fires four rocks 0.15 s apart, so the burst lasts about 0.45 s.
    /// </summary>
    private System.Collections.IEnumerator SpitTime()
    {
        int i = 0;

        while (i < 4)
        {
            GameObject tmpRock = DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(mortar, new Vector3(), new Quaternion());
            // The rock is created at the origin, so it is moved to the spawn point straight away.
            tmpRock.transform.position = mortarSpawnLocation.position;
            yield return new WaitForSeconds(0.15f);
            i += 1;
        }
    }

    /// <summary>
    /// The whirlpool stops at 0.55 s, the splash starts at 0.85 s and stops at 1.85 s.
    /// </summary>
    private System.Collections.IEnumerator whirlPoolTime()
    {
        yield return new WaitForSeconds(0.55f);
        whirlpool.emit = false;
        yield return new WaitForSeconds(0.3f);
        introSplash.emit = true;
        yield return new WaitForSeconds(1f);
        introSplash.emit = false;
    }

    public void deathSplash()
    {
        // Reuses the intro splash emitter and leaves it emitting.
        introSplash.emit = true;
    }

}
