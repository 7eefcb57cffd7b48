/*
 * Runs a pooled stone enemy that settles at a random spot clear of walls, turns to face the
 * closest player, and winds up a spike attack when any player comes within range. Initialize
 * starts the placement coroutine. Update starts an attack only while canAttack is set, and the
 * attack coroutine clears that flag until it finishes. The "Attack" animation is expected to call
 * EruptParticles, which plays a short burst of particles and a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DralaVia.Pooling;
using DungeonData;

public class LivingStoneController : MonoBehaviour, iPoolable
{
    public float attackDistance = 3;
    public float attackDamage = 1;
    public float timeBeforeAttack = 2;
    public float cooldownTime = 1;

    public GameObject model;
    public ParticlePlayground.PlaygroundParticlesC dustParticles;
    public ParticlePlayground.PlaygroundParticlesC upRocks;

    private Animator animator;

    private GameObject player;
    private Vector3 playerPos;

    private Vector3 startingPos;

    private RaycastHit[] hit;
    private int raycastMask;

    private void Awake()
    {
        // The mask covers layers 8 and 9 only, so the wall sphere cast in FindInitialPosition
        // ignores every other layer.
        raycastMask = (1 << 8) + (1 << 9);
    }

    public void Initialize()
    {
        animator = model.GetComponent<Animator>();
        animator.Play("Intro");

        // The stored player is used only inside SpikeAttack; range checks and facing ask
        // PlayersManagementSystem each frame instead.
        player = PlayersManagementSystem.instance.GetPlayerController(0).gameObject;

        startingPos = transform.position;
        StartCoroutine(FindInitialPosition());

        // Resetting the flag here lets a reused instance attack again after Deactivate stopped an
        // attack midway.
        canAttack = true;
    }

    /// <summary>
    /// Waits for the end of the frame, then picks an integer offset of -3 to 3 on x and z, since
    /// Random.Range with ints excludes its upper bound. It retries at -4 to 4 until a cast finds no
    /// collider tagged "Wall".
    /// </summary>
    private IEnumerator FindInitialPosition()
    {
        yield return new WaitForEndOfFrame();

        transform.position = startingPos;
        transform.position += new Vector3(UnityEngine.Random.Range(-3, 4), 0, UnityEngine.Random.Range(-3, 4));

        bool hitWall = false;
        while(true)
        {
            hitWall = false;

            // Starts one unit below the stone and sweeps a 1.5-radius sphere 100 units upward, so
            // walls overlapping the column around the stone are caught.
            hit = Physics.SphereCastAll(transform.position - transform.up, 1.5f, transform.up, 100, raycastMask);

            // Each non-wall hit checked before a wall is found costs one frame, so a retry can
            // take several frames.
            foreach (RaycastHit h in hit)
            {
                if (h.collider.gameObject.tag == "Wall")
                {
                    // Reseeding from SeedManager and advancing its index gives each retry a new
                    // but reproducible offset.
                    UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
                    transform.position = startingPos;
                    transform.position += new Vector3(UnityEngine.Random.Range(-4, 5), 0, UnityEngine.Random.Range(-4, 5));
                    hitWall = true;

                    break;
                }
                else
                    yield return null;
            }

            if(!hitWall)    
                break;

            yield return null;
        }
    }

    public void Deactivate()
    {
        StopAllCoroutines();
    }

    bool canAttack;
    private void Update()
    {
        if (canAttack && PlayersManagementSystem.instance.IsAnyPlayerWithinDistance(transform.position, attackDistance))
            Attack();

        TurnTowardsTarget(PlayersManagementSystem.instance.GetClosestPlayer(transform.position).transform.position, 10);
    }

    public void Attack()
    {
        // StartCoroutine runs SpikeAttack up to its first yield, so canAttack is already false
        // when Update returns, and only one attack runs at a time.
        StartCoroutine(SpikeAttack());
    }

    private IEnumerator SpikeAttack()
    {
        canAttack = false;
        bool playerLeft = false;

        animator.SetBool("Tremble", true);

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Turret_Dig(gameObject);
        }

        float t = 0;
        // Wind-up: the stone turns at 50 degrees per second for timeBeforeAttack seconds. If every
        // player leaves range, the attack is cancelled and the flag is restored at once.
        while (t < timeBeforeAttack)
        {
            if (!gameObject.activeInHierarchy)
                break;

            playerPos = player.transform.position;

            if (!PlayersManagementSystem.instance.IsAnyPlayerWithinDistance(transform.position, attackDistance))
            {
                playerLeft = true;
                break;
            }

            TurnTowardsTarget(PlayersManagementSystem.instance.GetClosestPlayer(transform.position).transform.position, 50);

            yield return null;

            t += Time.deltaTime;
        }

        if (playerLeft)
        {
            animator.SetBool("Tremble", false);

            if (AudioHQ.instance)
            {
                AudioHQ.instance.Stop_SX_Turret_Dig(gameObject);
            }

            canAttack = true;
            yield break;
        }
        
        animator.SetTrigger("Attack");

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Stop_SX_Turret_Dig(gameObject);
        }

        yield return new WaitForSeconds(0.25f);
        animator.SetBool("Tremble", false);

        // With the defaults of 2, 0.25 and 1 seconds, a new attack can begin about 3.25 seconds
        // after the last one started.
        yield return new WaitForSeconds(cooldownTime);

        canAttack = true;
    }

    private void TurnTowardsTarget(Vector3 target, float speed)
    {
        // Turns by at most speed × deltaTime degrees per call. For example, 10 at 60 fps gives
        // about 0.17 degrees per frame.
        Vector3 direction = (target - transform.position).normalized;

        Quaternion lookRotation = transform.rotation;
        lookRotation.SetLookRotation(direction);

        float rotSpeed = speed * Time.deltaTime;
        lookRotation = Quaternion.RotateTowards(transform.rotation, lookRotation, rotSpeed);

        // Keeps only yaw, so the stone never tilts toward a player standing higher or lower.
        lookRotation.eulerAngles = new Vector3(0, lookRotation.eulerAngles.y, 0);

        this.transform.rotation = lookRotation;
    }

    #region Anim Events

    public void EruptParticles()
    {
        StartCoroutine(ParticlePulse());

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_FracturedGuardian_GroundSpike_Activate(gameObject);
        }
    }

    /// <summary>
    /// The emitters run for 0.1 seconds, which is enough for one burst.
    /// </summary>
    private IEnumerator ParticlePulse()
    {
        dustParticles.Emit(true);
        upRocks.Emit(true);

        yield return new WaitForSeconds(0.1f);

        dustParticles.Emit(false);
        upRocks.Emit(false);

        yield return null;
    }
    #endregion
}
