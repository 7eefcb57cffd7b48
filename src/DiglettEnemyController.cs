/*
 * Runs a burrowing turret enemy in a repeating cycle. Initialize places it at a random spot near
 * its start and then starts StayUpTimer, which raises it and runs AttackRoutine. StayDownTimer
 * then sinks it, moves it to a new random spot, waits underground and starts StayUpTimer again.
 * Update keeps turning it toward the current target player, and Attack picks a shot pattern from
 * the EnemyData modifier. Stun and Slow run timers that set flags on EnemyData; a passive stun
 * stops the whole cycle and restarts it from StayDownTimer when the stun ends.
 */
using Enemies;
using ParticlePlayground;
using DralaVia.Pooling;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shoot, Shoot_Explosive, Shoot_Directional and the damage field come from SpawnProjectile.
/// </summary>
public class DiglettEnemyController : SpawnProjectile, iPoolable {
    #region Vars
    /// <summary>
    /// Added to a fixed 0.2 s in every pre-shot wait of AttackRoutine.
    /// </summary>
    public float preShotAnimTime;
    /// <summary>
    /// Absolute world Y that the rise moves toward.
    /// </summary>
    public float popUpHeight;
    /// <summary>
    /// Added to startingPos.y when a spot is picked, but used as an absolute Y target when sinking.
    /// </summary>
    public float downHeight;
    /// <summary>
    /// Seconds the rising dust plays before the body starts to move up.
    /// </summary>
    public float dustWarningTime;
    /// <summary>
    /// Radians per second, passed to RotateTowards as the turn limit for each frame.
    /// </summary>
    public float RotateSpeed;
    /// <summary>
    /// Multiplies the clock ticks in the time-based seeds.
    /// </summary>
    public int numNugz;

    /// <summary>
    /// Half-width of the square around startingPos, in X and Z, where a new spot is picked.
    /// </summary>
    public float MovementRange = 10f;
    /// <summary>
    /// Split into halves between the two shots, or into thirds between the three Overcharge shots.
    /// </summary>
    public float stayUpTime = 2f;
    /// <summary>
    /// Seconds spent underground after moving to a new spot, before rising again.
    /// </summary>
    public float stayDownTime = 5f;
    public float popTime = 0.5f;
    public GameObject model;
    /// <summary>
    /// Switches AttackRoutine from two shot triggers to three.
    /// </summary>
    public bool Overcharge;

    private bool isUp = true;
    /// <summary>
    /// Makes the random start delay happen only before the first rise after Initialize.
    /// </summary>
    private bool isOffset = false;
    private bool isFirstAttack = true;

    private bool isSlowed;
    private bool isStunned;
    /// <summary>
    /// A passive stun can replace any stun, but a non-passive stun is ignored while a passive one
    /// runs.
    /// </summary>
    private bool isStunnedPassive;
    protected bool canRotate = true;

    private float slowTime;
    private float timeSlowed;
    private float stunTime;
    private float timeStunned;

    public Transform[] ShootLocations;
    public PlaygroundParticlesC downParticles;
    public PlaygroundParticlesC upParticles;
    public PlaygroundParticlesC downRock;
    public PlaygroundParticlesC upRock;

    /// <summary>
    /// Layer mask for the upward sphere casts that look for walls; it is set in Awake.
    /// </summary>
    private int raycastMask;

    private int lastAttack;
    int removedAttack = 0;
    int randAttack = 0;

    List<int> attacksList = new List<int>() { 0, 1, 2, 3 };

    protected Animator animator;
    EnemyData enemydata;

    /// <summary>
    /// Current target, swapped for a random living player before shots and picked again before each
    /// rise.
    /// </summary>
    PlayerController player;

    private RaycastHit[] hit;

    private Vector3 startingPos;

    /// <summary>
    /// Kept so that a new stun or slow can stop the running timer first; StunInterrupt also
    /// restarts SlowCoroutine so a slow lasts through a stun.
    /// </summary>
    IEnumerator StunCoroutine;
    IEnumerator SlowCoroutine;

    #endregion

    private void Awake() {
        this.raycastMask = 768;

        this.player = PlayersManagementSystem.instance.GetRandomPlayerController();

        enemydata = GetComponent<EnemyData>();
        animator = model.GetComponent<Animator>();
    }

    /// <summary>
    /// Resets stun, slow and cycle flags and takes the current position as the centre for every
    /// later move.
    /// </summary>
    public virtual void Initialize() {

        isStunned = false;
        isSlowed = false;
        isStunnedPassive = false;
        isOffset = false;
        isFirstAttack = true;
        isUp = true;
        slowTime = 0;
        timeSlowed = 0;

        stunTime = 0;
        timeStunned = 0;

        startingPos = transform.position;

        // FindObjectsOfType counts only active controllers, so numNugz depends on how many are
        // active at this moment.
        if (SceneManager.GetActiveScene() != SceneManager.GetSceneByName("_TestingGround")) {
            numNugz = FindObjectsOfType<DiglettEnemyController>().Length;
        }


        UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks * numNugz;
        StartCoroutine(this.FindInitialPosition());

    }

    /// <summary>
    /// Stops the cycle and any stun or slow timer wherever they are; the flags keep their values
    /// until Initialize.
    /// </summary>
    public virtual void Deactivate() {
        StopAllCoroutines();
    }
    /// <summary>
    /// Waits until the end of the frame, so a SetStartingPos call made in the same frame as
    /// Initialize still changes this first spot.
    /// </summary>
    IEnumerator FindInitialPosition() {
        yield return new WaitForEndOfFrame();

        transform.position = startingPos;
        transform.position += new Vector3(UnityEngine.Random.Range(-this.MovementRange, this.MovementRange), downHeight, UnityEngine.Random.Range(-this.MovementRange, this.MovementRange));

        while (true) {
            bool hitWall = false;
            // Casts a sphere of radius 1.5 up to 100 units upward from the candidate spot; any hit
            // tagged "Wall" rejects the spot.
            hit = Physics.SphereCastAll(transform.position, 1.5f, transform.up, 100, raycastMask);
            foreach (RaycastHit h in hit) {
                if (h.collider.gameObject.tag == "Wall") {
                    // Reseeds from the dungeon seed and advances seedindex, so each retry draws a
                    // different but repeatable spot.
                    UnityEngine.Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;

                    transform.position = startingPos;
                    transform.position += new Vector3(UnityEngine.Random.Range(-this.MovementRange, this.MovementRange), downHeight, UnityEngine.Random.Range(-this.MovementRange, this.MovementRange));

                    hitWall = true;
                    break;
                }

                // Waits a frame after each hit that is not a wall, so the check can span several
                // frames; with no hits the spot is accepted at once.
                yield return null;
            }
            if (!hitWall) {
                break;
            }
        }

        StartCoroutine(this.StayUpTimer());
    }
    public void SetStats() {
        // Reads EnemyData afresh rather than the cached enemydata field, so it can be called
        // before Awake has run.
        this.damage = GetComponent<EnemyData>()._Data.Damage;
    }

    /// <summary>
    /// Only matters if called after Initialize, because Initialize overwrites startingPos with the
    /// current position.
    /// </summary>
    public void SetStartingPos(Vector3 pos) {
        startingPos = pos;
    }

    void Update() {
        if (canRotate) {
            FindPlayer();
        }

    }

    protected virtual void FindPlayer() {
        Vector3 target = player.transform.position - transform.position;
        float maxRotationChange = RotateSpeed * Time.deltaTime;

        // The turn is limited to RotateSpeed × deltaTime radians per frame; for example, 3 rad/s
        // at 60 fps turns at most 0.05 rad.
        Vector3 direction = Vector3.RotateTowards(transform.forward, target, maxRotationChange, 0f);

        transform.rotation = Quaternion.LookRotation(direction);
        // Zeroes pitch and roll so that only yaw follows the player.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }

    /// <summary>
    /// Modifiers other than these three fire nothing.
    /// </summary>
    public virtual void Attack() {
        switch (enemydata._Data.Modifier) {
            case Enemy.EnemyModifier.None:
                this.Attack_Normal();
                break;
            case Enemy.EnemyModifier.ExplosiveShot:
                this.Attack_Explosive();
                break;
            case Enemy.EnemyModifier.Bullet:
                this.Attack_Bullet();
                break;
        }
    }
    void Attack_Normal() {
        this.Shoot(ShootLocations[0].position, enemydata.isSlowed, false, enemydata.Overcharged);
    }

    void Attack_Explosive() {
        this.Shoot_Explosive(ShootLocations[0].position);
    }

    void Attack_Bullet() {
        // Three shots fan out from yaw 0, +35 and −35 degrees, so at least three ShootLocations
        // are needed.
        this.Shoot_Directional(ShootLocations[0].position, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0)), enemydata.isSlowed, enemydata.Overcharged);
        this.Shoot_Directional(ShootLocations[1].position, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + 35, 0)), enemydata.isSlowed, enemydata.Overcharged);
        this.Shoot_Directional(ShootLocations[2].position, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y - 35, 0)), enemydata.isSlowed, enemydata.Overcharged);
    }

    IEnumerator StayUpTimer() {
        if (!this.isOffset) {
            // The int overload of Random.Range excludes its upper bound, so this delay is 0 or 1
            // whole seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, 2));
            this.isOffset = true;
        }

        this.downParticles.emit = false;
        this.downRock.emit = false;
        this.upParticles.emit = true;
        this.upRock.emit = true;

        if (AudioHQ.instance) {
            AudioHQ.instance.Play_SX_Turret_Dig(gameObject);
        }
        // Runs alongside the rise and swaps the dig sound for the emerge sound after 2 s.
        StartCoroutine(this.WaitEndUpParticle());
        float timer = 0;
        while (timer < this.dustWarningTime) {
            yield return null;
            timer += Time.deltaTime;
        }

        Vector3 endingPos = new Vector3(this.transform.position.x, popUpHeight, this.transform.position.z);
        bool drilledUp = false;
        while (Vector3.Distance(this.transform.position, endingPos) > 0.05) {
            // 0.1 × 59 × deltaTime gives about 5.9 units per second, whatever the frame rate; the
            // loop ends within 0.05 of the target.
            this.transform.position = Vector3.MoveTowards(this.transform.position, endingPos, 0.1f * Time.deltaTime * 59);
            if (!drilledUp) {
                // The drillUp trigger fires once, on the first frame within 4 units of the top.
                if (Vector3.Distance(this.transform.position, endingPos) < 4f) {
                    this.animator.SetTrigger("drillUp");
                    drilledUp = true;
                }
            }
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);

        if (AudioHQ.instance) {
            AudioHQ.instance.Play_SX_Turret_Hum(gameObject);
        }
        // Waits for the whole attack before it marks the turret as down and sinks it.
        yield return StartCoroutine(this.AttackRoutine());

        this.isUp = false;

        StartCoroutine(this.StayDownTimer());

    }

    /// <summary>
    /// The normal path lasts 2 × (0.2 + preShotAnimTime) + stayUpTime; for example, 0.3 and 2 give
    /// 3 s. Overcharge lasts 3 × (0.2 + preShotAnimTime) + stayUpTime, which is 3.5 s with the same
    /// values.
    /// </summary>
    protected virtual IEnumerator AttackRoutine() {
        if (!this.Overcharge) {

            if (!this.player.isAlive) {
                this.player = PlayersManagementSystem.instance.GetRandomPlayerController();
            }

            // Only sets the animator trigger; no projectile is spawned here.
            this.animator.SetTrigger("Shoot");

            //Shoot Prepare
            yield return new WaitForSeconds(0.2f + this.preShotAnimTime);

            if (!this.player.isAlive) {
                this.player = PlayersManagementSystem.instance.GetRandomPlayerController();
            }

            //Stay up
            yield return new WaitForSeconds(this.stayUpTime / 2);
            this.animator.SetTrigger("Shoot");

            //Shoot Prepare
            yield return new WaitForSeconds(0.2f + this.preShotAnimTime);
            yield return new WaitForSeconds(this.stayUpTime / 2);

        } else {
            if (!this.player.isAlive) {
                this.player = PlayersManagementSystem.instance.GetRandomPlayerController();
            }
            this.animator.SetTrigger("Shoot");

            //Shoot Prepare
            yield return new WaitForSeconds(0.2f + this.preShotAnimTime);
            if (!this.player.isAlive) {
                this.player = PlayersManagementSystem.instance.GetRandomPlayerController();
            }

            //Stay up
            yield return new WaitForSeconds(this.stayUpTime / 3);
            this.animator.SetTrigger("Shoot");

            //Shoot Prepare
            yield return new WaitForSeconds(0.2f + this.preShotAnimTime);
            if (!this.player.isAlive) {
                this.player = PlayersManagementSystem.instance.GetRandomPlayerController();
            }
            //Stay up
            yield return new WaitForSeconds(this.stayUpTime / 3);
            this.animator.SetTrigger("Shoot");

            //Shoot Prepare
            yield return new WaitForSeconds(0.2f + this.preShotAnimTime);
            yield return new WaitForSeconds(this.stayUpTime / 3);
        }
    }
    IEnumerator StayDownTimer() {
        // A passive stun ending also enters here, so the turret always sinks and moves to a new
        // spot after one.
        this.animator.SetTrigger("drillDown");
        if (AudioHQ.instance) {
            AudioHQ.instance.Play_SX_Turret_Submerge(gameObject);
        }
        yield return new WaitForSeconds(1.1f);

        // Clears each player's last-hit reference that still points to this turret before it goes
        // under.
        for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
            if (gameObject == PlayersManagementSystem.instance.GetPlayerController(i).GetLastHitEnemy()) {
                PlayersManagementSystem.instance.GetPlayerController(i).SetLastHitEnemy(null);
            }
        }

        Vector3 endingPos = new Vector3(this.transform.position.x, downHeight, this.transform.position.z);
        this.upParticles.emit = false;
        this.upRock.emit = false;
        this.downParticles.emit = true;
        this.downRock.emit = true;
        // The down particles play for 0.1 s before the body starts to sink.
        yield return new WaitForSeconds(0.1f);
        while (Vector3.Distance(this.transform.position, endingPos) > 0.05) {
            this.transform.position = Vector3.MoveTowards(this.transform.position, endingPos, 0.1f * Time.deltaTime * 59);
            yield return null;
        }

        // Overridable hook, called once the bottom is reached and before the new spot is picked.
        NugDownFinished();

        // Uses a clock-based seed here, while the first placement retries with the dungeon seed.
        UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks * numNugz;
        this.transform.position = startingPos;
        this.transform.position += new Vector3(UnityEngine.Random.Range(-this.MovementRange, this.MovementRange), downHeight, UnityEngine.Random.Range(-this.MovementRange, this.MovementRange));

        // Rerolls until the upward sphere cast finds no wall; this loop does not yield, so every
        // retry happens in the same frame.
        while (true) {
            bool hitWall = false;
            hit = Physics.SphereCastAll(transform.position, 1.5f, transform.up, 100, raycastMask);
            foreach (RaycastHit h in hit) {
                if (h.collider.gameObject.tag == "Wall") {
                    UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks * numNugz;
                    this.transform.position = startingPos;
                    this.transform.position += new Vector3(UnityEngine.Random.Range(-this.MovementRange, this.MovementRange), downHeight, UnityEngine.Random.Range(-this.MovementRange, this.MovementRange));

                    hitWall = true;
                    break;
                }
            }
            if (!hitWall) {
                break;
            }
        }

        float timer = 0;
        while (timer < this.stayDownTime) {
            yield return null;
            timer += Time.deltaTime;
        }
        this.isUp = true;

        // Starts from the closest player, then takes whatever CanSeeAnyPlayer returns for that
        // player's number.
        this.player = PlayersManagementSystem.instance.GetClosestPlayer(transform.position);
        this.player = PlayersManagementSystem.instance.CanSeeAnyPlayer(player.playerNum, transform.position);
        StartCoroutine(this.StayUpTimer());


    }

    public void Stun(float time, bool isPassive, int playerNum) {
        // This reduces to isPassive || !isStunnedPassive.
        if (isPassive || !isPassive && !isStunnedPassive) {
            isStunnedPassive = isPassive;
            if (StunCoroutine != null) {
                StopCoroutine(StunCoroutine);
                StunCoroutine = null;
            }

            StunCoroutine = StunTimer(time, playerNum);
            // StunInterrupt calls StopAllCoroutines, so it must run before the new timer starts,
            // or it would cancel that timer too.
            if (isStunnedPassive)
                StunInterrupt(true);
            StartCoroutine(StunCoroutine);
        }
    }

    IEnumerator StunTimer(float time, int playerNum) {
        isStunned = true;
        GetComponent<EnemyData>().isStunned = true;
        // The stun icon only appears for stuns longer than 1 s, but it is hidden when any stun
        // ends.
        if (gameObject.GetComponent<EnemyData>() && gameObject.GetComponent<EnemyData>().stunObj != null && time > 1f)
            gameObject.GetComponent<EnemyData>().stunObj.SetActive(true);
        timeStunned = 0;
        while (timeStunned < time) {
            yield return null;
            timeStunned += Time.deltaTime;
        }
        // When a passive stun ends, the cycle restarts from StayDownTimer, since its coroutines
        // were stopped.
        if (isStunnedPassive)
            StunInterrupt(false);
        timeStunned = 0;
        isStunned = false;
        isStunnedPassive = false;
        GetComponent<EnemyData>().isStunned = false;

        if (gameObject.GetComponent<EnemyData>() && gameObject.GetComponent<EnemyData>().stunObj != null) {
            gameObject.GetComponent<EnemyData>().stunObj.SetActive(false);
        }
    }

    /// <summary>
    /// true stops the cycle, keeps any slow running and silences the dig sound; false restarts the
    /// cycle by sinking.
    /// </summary>
    public void StunInterrupt(bool on) {
        if (on) {
            animator.SetBool("Stun", true);
            StopAllCoroutines();
            if (isSlowed && SlowCoroutine != null)
                StartCoroutine(SlowCoroutine);
            if (AudioHQ.instance) {
                AudioHQ.instance.Stop_SX_Turret_Dig(gameObject);
            }
        } else {
            animator.SetBool("Stun", false);

            StartCoroutine(StayDownTimer());
        }
    }

    public void Slow(float time, float percentage, int playerNum) {
        // Written before the timer starts, because SlowTimer reads the field rather than a
        // parameter.
        slowTime = time;
        if (SlowCoroutine != null) {
            StopCoroutine(SlowCoroutine);
            SlowCoroutine = null;
        }
        SlowCoroutine = SlowTimer(percentage, playerNum);
        // If the enemy is not alive, the timer is stored but never started.
        if (enemydata.isAlive)
            StartCoroutine(SlowCoroutine);
    }

    IEnumerator SlowTimer(float percent, int playerNum) {
        isSlowed = true;
        GetComponent<EnemyData>().isSlowed = true;
        bool hasMoved = false;
        if (gameObject.GetComponent<EnemyData>() && gameObject.GetComponent<EnemyData>().slowObj != null)
            gameObject.GetComponent<EnemyData>().slowObj.SetActive(true);
        // A slow applied by a player with hasInfectPassive lasts 1000 s.
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasInfectPassive)
            slowTime = 1000f;
        timeSlowed = 0;
        while (timeSlowed < slowTime) {
            // The slow icon is lifted 0.5 units while stunned and lowered back afterward; hasMoved
            // makes each shift happen only once.
            if (isStunned && !hasMoved) {
                hasMoved = true;
                gameObject.GetComponent<EnemyData>().slowObj.transform.localPosition += Vector3.up * 0.5f;
            } else if (!isStunned && hasMoved) {
                hasMoved = false;
                gameObject.GetComponent<EnemyData>().slowObj.transform.localPosition -= Vector3.up * 0.5f;
            }
            yield return null;
            timeSlowed += Time.deltaTime;
        }
        timeSlowed = 0;
        isSlowed = false;
        GetComponent<EnemyData>().isSlowed = false;
        if (gameObject.GetComponent<EnemyData>() && gameObject.GetComponent<EnemyData>().slowObj != null) {
            // Undoes the lift if the slow ends while the enemy is still stunned.
            if (hasMoved)
                gameObject.GetComponent<EnemyData>().slowObj.transform.localPosition -= Vector3.up * 0.5f;
            gameObject.GetComponent<EnemyData>().slowObj.SetActive(false);
        }
    }
    protected virtual void NugDown() {

    }
    protected virtual void NugDownFinished() {

    }

    /// <summary>
    /// Started at the beginning of each rise.
    /// </summary>
    IEnumerator WaitEndUpParticle() {
        yield return new WaitForSeconds(2f);
        if (AudioHQ.instance) {
            AudioHQ.instance.Stop_SX_Turret_Dig(gameObject);
            AudioHQ.instance.Play_SX_Turret_Emerge(gameObject);
        }
    }
}
