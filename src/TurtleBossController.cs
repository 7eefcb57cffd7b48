/*
 * Drives the turtle boss's fight loop, gated by introOver. Each frame Update turns the boss toward
 * its target player, sets the Left/Right turn booleans and triggers Slam when a player is close or
 * Roar when one is ahead. Either action clears followPlayer. Charge starts ChargeLoop, which moves
 * the boss forward until a raycast or collision reports a wall or pillar, with dirt trail and
 * shell emission as feedback. Recover and SlamTimer set followPlayer again and pick the nearest
 * player as the new target. Easy mode limits slams and skips the fire and emission effects.
 */
using System;
using System.Collections;
using ParticlePlayground;
using Loot;
using UnityEngine;
using PlayerData;

public class TurtleBossController : BossBase
{
    [Header("TurtleSettings")]
    public float chargeSpeed;
    public float afterSlamTime = 1;
    public float turtleRadius = 1;
    public float aoeFireDuration;
    public LayerMask wallLayers;
    public BossSlamHitDetector turtleSlamDetector;
    public BossSlamHitDetector aoeSlamHitDetector;
    public Transform slamFireParent;
    public PlaygroundParticlesC slamFireParticle;
    public PlaygroundParticlesC steamParticle;
    public Animator slamFireAnimator;
    public MeshRenderer shellMesh;
    public MeshRenderer ragdollShell;
    public GameObject ragDoll;
    public GameObject DirtTrail;
    public bool easyMode;
    public bool goThroughObstacles;

    private ParticleSystem[] dirts;
    /// <summary>
    /// Holds six slots because startTrail enables indices 0–5. Emission modules are struct handles,
    /// so toggling a stored copy still controls its particle system.
    /// </summary>
    ParticleSystem.EmissionModule[] em = new ParticleSystem.EmissionModule[6];
    bool singleSlam = false;
    Vector3 centerPoint;
    /// <summary>
    /// Stays false until IntroOver is called; Update and Charge do nothing before then.
    /// </summary>
    bool introOver = false;
    bool hitWall = false;
    bool hitPillar = false;
    bool emitDirt = false;

    [Header("Fire Fissures")]
    public GameObject[] fissureGroups;
    /// <summary>
    /// Fire fissures are only used on the Coastal track; see AOESlam.
    /// </summary>
    bool fireFissures = false;
    /// <summary>
    /// Index of the fissure group used by the latest slam. It advances before use, so the first
    /// slam uses group 1.
    /// </summary>
    int fireNum = 0;

    protected override void Start()
    {
        followPlayer = true;

        if (PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Easy)
        {
            easyMode = true;
        }

        if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Coastal)
        {
            fireFissures = true;
        }

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Ambient(base.gameObject);
        }

        // Fills em from the trail's particle systems; a trail with more than six systems would
        // overflow the array.
        dirts = DirtTrail.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < dirts.Length; i++)
        {
            em[i] = dirts[i].emission;
        }
    }

    protected override IEnumerator Intro()
    {
        yield return null;
    }

    protected override IEnumerator Death()
    {
        isDead = true;
        animator.SetTrigger("Die");
        // Loot is spawned at the treasure point as soon as death begins.
        LootManager.SpawnTrinketStand(treasureSpawnLocation.position);
        LootManager.SpawnBossCurrency(treasureSpawnLocation.position);

        if (!easyMode)
        {
            slamFireAnimator.SetBool("FlameOn", false);
            slamFireParticle.emit = false;
        }
        if (easyMode)
        {
            aoeSlamHitDetector.GetComponent<Collider>().enabled = false;
        }
        aoeSlamHitDetector.canHurtPlayer = false;
        // Stopping all coroutines halts any running charge, slam or recover timers. The fade is
        // started afterwards so it keeps running.
        StopAllCoroutines();
        turtleSlamDetector.canHurtPlayer = false;
        StartCoroutine(DeathEmissionTimer(Color.white));

        animator.SetBool("Charging", false);
        if (!easyMode)
        {
            steamParticle.emit = false;
        }
        yield return null;
    }

    public void RagDollDeath()
    {
        // Places the ragdoll at the boss's exact pose before it appears, then deactivates the live
        // boss.
        ragDoll.transform.position = transform.position;
        ragDoll.transform.rotation = transform.rotation;
        ragDoll.SetActive(true);
        ragdollShell.material.SetColor("_EmissionColor", Color.black);

        gameObject.SetActive(false);
    }

    void Update()
    {
        if (!introOver)
            return;

        centerPoint = transform.position;
        // The ray origin is the boss position at player 0's height, so charge raycasts and the
        // facing check run at player level.
        centerPoint.y = PlayersManagementSystem.instance.GetPlayerController(0).transform.position.y;

        if (followPlayer && !isDead)
        {
            // singleSlam is only set in easy mode. There it blocks further slams until
            // CanSlamAgain clears it after 5 seconds or Recover runs.
            if (!singleSlam && PlayersManagementSystem.instance.IsAnyPlayerWithinDistance(transform.position, turtleRadius + 1.5f))
            {
                animator.SetTrigger("Slam");
                if (easyMode)
                {
                    singleSlam = true;
                    StartCoroutine(CanSlamAgain());
                }

                // Movement stops until Recover or SlamTimer sets followPlayer again.
                followPlayer = false;
                return;
            }

            Vector3 oldForward = transform.forward;
            TurnTowardsTarget(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position);
            // The sign of the turn's cross product on the up axis gives the direction. Turning
            // from +Z toward +X gives (0,1,0), which counts as right. A zero turn falls into the
            // Left branch.
            Vector3 cross = Vector3.Cross(oldForward, transform.forward);
            float dot = Vector3.Dot(cross, Vector3.up);
            if (dot > 0)
            {
                animator.SetBool("Right", true);
                animator.SetBool("Left", false);
            }
            else
            {
                animator.SetBool("Left", true);
                animator.SetBool("Right", false);
            }

            
            if (PlayersManagementSystem.instance.IsAnyPlayerInDirection(transform.forward, 3, centerPoint))
            {
                followPlayer = false;
                // Roar stops following; the Charge that starts ChargeLoop only acts once introOver
                // is set.
                Roar();
            }
        }

    }

    void Roar()
    {
        animator.SetTrigger("Roar");
        animator.SetBool("Left", false);
        animator.SetBool("Right", false);
    }

    public void Charge()
    {
        if (!introOver)
            return;
        animator.SetBool("Charging", true);
        chargeDirt();
        StartCoroutine(ChargeLoop());
        turtleSlamDetector.canHurtPlayer = true;
    }

    IEnumerator ChargeLoop()
    {
        hitWall = false;
        hitPillar = false;
        animator.SetBool("Falling", false);

        while (!hitWall)
        {
            if (isDead)
                yield break;

            RaycastHit hit;
            // Three forward rays, from the centre and 2.5 units to each side, each reach one
            // frame's step ahead. The side rays are 1.5 shorter. Because of the || evaluation, hit
            // holds the first ray that struck. Example: chargeSpeed 0.5 at 60 fps gives a step of
            // about 0.49, so the centre ray reaches turtleRadius + 0.49.
            if (Physics.Raycast(centerPoint, transform.forward, out hit, chargeSpeed * Time.deltaTime * 59f + turtleRadius, wallLayers) ||
                Physics.Raycast(centerPoint + transform.right * 2.5f, transform.forward, out hit, (chargeSpeed * Time.deltaTime * 59f) + (turtleRadius - 1.5f), wallLayers) ||
                Physics.Raycast(centerPoint - transform.right * 2.5f, transform.forward, out hit, (chargeSpeed * Time.deltaTime * 59f) + (turtleRadius - 1.5f), wallLayers))
            {
                if (hit.collider.GetComponent<JarHealth>())
                {
                    // Jars do not stop the charge; the boss keeps moving and OnCollisionEnter
                    // smashes them on contact.
                    transform.position = Vector3.MoveTowards(transform.position, transform.position + transform.forward * 10, chargeSpeed * Time.deltaTime * 59f);
                }
                else
                {
                    if (easyMode)
                    {
                        // In easy mode any wall counts as a pillar hit, so the turtle stumbles
                        // instead of stopping flush against it.
                        animator.SetBool("Falling", true);
                        hitPillar = true;
                        hitWall = true;
                        stopDirt();
                    }
                    else
                    {
                        // Snaps forward until the turtle's edge touches the hit point, leaving the
                        // centre turtleRadius away.
                        transform.position += (hit.distance - turtleRadius) * transform.forward;
                        hitWall = true;
                        stopDirt();
                    }
                }
            }
            else
            {
                // MoveTowards toward a point 10 units ahead moves exactly one step, unless the
                // step exceeds 10.
                transform.position = Vector3.MoveTowards(transform.position, transform.position + transform.forward * 10, chargeSpeed * Time.deltaTime * 59f);
            }

            yield return null;
        }

        // Outside easy mode, a pillar hit darkens the shell and a plain wall hit greys it; Recover
        // later brightens it again.
        if (hitPillar && !easyMode)
        {
            shellMesh.material.SetColor("_EmissionColor", Color.black);
        }
        else
        {
            if (!easyMode)
                shellMesh.material.SetColor("_EmissionColor", Color.gray);
        }

        animator.SetBool("Charging", false);
        stopDirt();
        if (steamParticle) steamParticle.emit = false;
        // Every charge ends with a room shake and with the charge hit detector switched off.
        CameraController.Get.roomShake = true;

        turtleSlamDetector.canHurtPlayer = false;

    }

    public virtual void chargeDirt()
    {
        emitDirt = true;
        // startTrail enables the six emitters in pairs 0.1 s apart, checking emitDirt before each
        // pair, so stopDirt during the sequence keeps later pairs off.
        StartCoroutine(startTrail());
    }

    public virtual void stopDirt()
    {
        emitDirt = false;

        for (int i = 0; i < em.Length; i++)
        {
            em[i].enabled = false;
        }
    }

    IEnumerator startTrail()
    {
        if (emitDirt)
        {
            em[0].enabled = true;
            em[1].enabled = true;
        }
        yield return new WaitForSeconds(0.1f);

        if (emitDirt)
        {
            em[2].enabled = true;
            em[3].enabled = true;
        }
        yield return new WaitForSeconds(0.1f);

        if (emitDirt)
        {
            em[4].enabled = true;
            em[5].enabled = true;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<JarHealth>())
        {
            collision.collider.gameObject.GetComponent<JarHealth>().Smash(false);
            // With goThroughObstacles off, a jar ends the charge as a pillar hit by setting the
            // same flags ChargeLoop polls each frame.
            if (!goThroughObstacles)
            {
                animator.SetBool("Falling", true);
                hitPillar = true;
                hitWall = true;
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Boss_Turtle_Stonepole_Break(gameObject);
                }
            }

        }
    }

    public void Recover()
    {
        if (isDead)
            return;

        if (singleSlam)
        {
            singleSlam = false;
        }

        followPlayer = true;
        // The boss retargets to whichever player is closest at recovery time.
        playerNum = PlayersManagementSystem.instance.GetClosestPlayer(transform.position).playerNum;
        StartCoroutine(RecoverEmissionTimer(shellMesh.material.GetColor("_EmissionColor")));
        if (steamParticle) steamParticle.emit = true;
    }

    private IEnumerator RecoverEmissionTimer(Color orig)
    {
        float timeSoFar = 0;

        // Fades the shell from its current emission to white over 0.5 s; if the boss dies
        // meanwhile, the shell goes black and the fade stops.
        while (timeSoFar < .5f)
        {
            if (isDead && !easyMode)
            {
                shellMesh.material.SetColor("_EmissionColor", Color.black);
                break;
            }

            if (!easyMode)
                shellMesh.material.SetColor("_EmissionColor", Color.Lerp(orig, Color.white, timeSoFar / .5f));
            yield return null;
            timeSoFar += Time.deltaTime;
        }
    }

    private IEnumerator DeathEmissionTimer(Color orig)
    {
        float timeSoFar = 0;

        while (timeSoFar < .75f)
        {
            if (!easyMode)
                shellMesh.material.SetColor("_EmissionColor", Color.Lerp(orig, Color.black, timeSoFar / .5f));
            yield return null;
            timeSoFar += Time.deltaTime;
        }
    }

    public virtual void AOESlam()
    {
        if (isDead)
            return;

        if (fireFissures)
        {
            // Cycles through groups 1,2,3,4,0,…, so on Coastal fissureGroups needs at least five
            // entries.
            fireNum++;
            if (fireNum == 5)
            {
                fireNum = 0;
            }
            // The integer overload of Range returns 0–359, so each fissure group gets a random
            // whole-degree yaw.
            fissureGroups[fireNum].gameObject.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
            fissureGroups[fireNum].GetComponent<Animator>().SetTrigger("PopUp");
        }

        aoeSlamHitDetector.canHurtPlayer = true;

        slamFireParent.position = new Vector3(transform.position.x, slamFireParent.position.y, transform.position.z);
        slamFireAnimator.SetBool("FlameOn", true);
        CameraController.Get.roomShake = true;
        slamFireParticle.emit = true;

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Fire_Pulse(gameObject);
        }

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Fire_Loop(gameObject);
        }

        if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Mountain)
        {
            slamFireParent.GetChild(0).GetComponent<Animator>().SetTrigger("spikeAttack");
        }

        StartCoroutine(SlamTimer());
    }

    protected virtual IEnumerator SlamTimer()
    {
        // Example: afterSlamTime 1 and aoeFireDuration 2 restore following at 1.05 s and end the
        // fire and its damage at 3.05 s.
        yield return new WaitForSeconds(.05f);

        yield return new WaitForSeconds(afterSlamTime);
        followPlayer = true;

        yield return new WaitForSeconds(aoeFireDuration);
        slamFireAnimator.SetBool("FlameOn", false);
        slamFireParticle.emit = false;
        if (AudioHQ.instance && !slamFireParticle.emit)
        {
            AudioHQ.instance.Stop_SX_Boss_Turtle_Fire_Loop(gameObject);
        }
        aoeSlamHitDetector.canHurtPlayer = false;

        // Retargets the closest player once the fire has ended.
        playerNum = PlayersManagementSystem.instance.GetClosestPlayer(transform.position).playerNum;
    }

    IEnumerator CanSlamAgain()
    {
        yield return new WaitForSeconds(5);
        singleSlam = false;

    }

    public void IntroOver()
    {
        introOver = true;
    }

    /// <summary>
    /// The Audio_ methods each play one turtle sound on this object, and each is skipped when no
    /// AudioHQ instance exists.
    /// </summary>
    public void Audio_Death()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Death(gameObject);
        }
    }

    public void Audio_Roar()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Roar(gameObject);
        }
    }

    public void Audio_Run()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Footstep(gameObject);
        }
    }

    public void Audio_Impact()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Impact(gameObject);
        }
    }

    public void Audio_Slam()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Stomp(gameObject);
        }
    }
}
