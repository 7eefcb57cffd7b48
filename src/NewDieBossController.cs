/*
 * Drives a boss fight as a loop of coroutines. Start runs Intro, which fades out the pink shield,
 * lowers the pedestal and starts NextAttack. NextAttack picks one of six attacks from a seeded
 * random value, sets the matching animator bool and waits for Landed before running that attack
 * after beforeAttackDelay. Every attack finishes by starting AttackEnded, which clears the bools
 * and starts NextAttack again. Parameterless methods such as Landed, FloorPatternEnded,
 * MortarReady, Attack5Up, Attack5Down, EndAttack5 and Attack6Ended set flags that the running
 * coroutines poll each frame. UpgradeBoss rewrites tuning fields that the loop reads later, and
 * Die stops every coroutine, which ends the loop, then raises the pedestal and removes the hostile
 * shield, projector and mortars.
 */
using UnityEngine;
using Enemies;
using PlayerData;
using DungeonData;
using System.Collections;
using Loot;
using System.Collections.Generic;
using DralaVia.Pooling;

public class NewDieBossController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; each newly awakened instance overwrites it.
    /// </summary>
    public static NewDieBossController instance { get; private set; }

    //public
    public Transform dieRoot;
    public Transform treasureLocation;
    public Transform floorRing1Pedestal;
    public EmissionBlinkOut introBlink;

    [Header("General")]
    public float beforeAttackDelay = 1;
    public float afterAttackDelay = 1;
    public BossSlamHitDetector cubeHitDetector;
    public GameObject hostileShield;
    public GameObject protectShield;
    public BoxCollider dieCollider;
    public ArmorGlow armorGlow;

    [Header("Intro")]
    public float delayBeforeLiftUp = 1.5f;
    /// <summary>
    /// Absolute world Y that Intro lowers the pedestal to; it is not an offset from the pedestal's
    /// start height.
    /// </summary>
    public float pedastalDownDist = -0.808f;
    public float pedastalDownDuration = 2.0f;
    public float delayBeforePedastalDown = 0.5f;

    [Header("Attack1")]
    public GameObject attack1WarnParticle;
    /// <summary>
    /// Peak value of the shield material's _WhiteRimExp float. ActivateShield ramps it up from 0
    /// over shieldShaderRimUpDuration, and DeactivateShield ramps it back down over
    /// shieldShaderRimDownDuration.
    /// </summary>
    public float shieldShaderRimExp = 1.82f;
    public float shieldShaderRimUpDuration = 1;
    public float shieldShaderRimDownDuration = 0.2f;
    /// <summary>
    /// Seconds Attack1 takes to scale the hostile shield uniformly from 1 up to growSize.
    /// </summary>
    public float growTime = 4;
    public float growSize = 10;

    [Header("Attack2")]
    public Transform floorRing;
    public GameObject lazerCollider;
    public LayerMask lazerLayerMask;
    public ParticleSystem lazerHitParticle;
    /// <summary>
    /// Angular acceleration in degrees per second squared that Attack2 adds to swingVelocity. It is
    /// doubled while the ring is still turning the old way, so the ring brakes faster than it
    /// speeds up.
    /// </summary>
    public float attack2FollowSpeed = 100;
    public float attack2TurnBackTime = 1f;
    /// <summary>
    /// Limit on swingVelocity in degrees per second. At 60 fps one frame of the default
    /// acceleration adds about 100/60 = 1.67, which is clamped to 1, so the ring soon turns at 1
    /// degree per second.
    /// </summary>
    public float maxSwingVelocity = 1;
    public GameObject attack2ChargeUpParticle;

    [Header("Attack3")]
    public TheDieBossFloor bossFloor;
    public int times = 3;

    [Header("Attack4")]
    public GameObject mortar;
    public Transform pip1;
    public Transform pip2;
    public Transform pip3;
    public Transform pip4;
    /// <summary>
    /// Number of Attack4 shots. The shots cycle through pip1 to pip4, so 16 shots fire four from
    /// each pip.
    /// </summary>
    public int mortarsFired = 16;
    public float timeBetweenShots = 0.1f;
    public float mortarUpTime = 1.0f;
    public float mortarUpWarnTime = 2f;

    [Header("Attack5")]
    public Transform dieObj;
    public Transform warnProjector;
    /// <summary>
    /// Attack5 moves the die by this value times 59 times deltaTime, so 0.5 gives about 29.5 units
    /// per second. It is also the distance under which the die snaps onto its goal.
    /// </summary>
    public float jumpFollowSpeed = 0.5f;
    /// <summary>
    /// Cleared by Attack5Up and set by Attack5Down. While it is true, Attack5 retargets instead of
    /// moving the die.
    /// </summary>
    private bool attack5Down = true;

    [Header("Attack6")]
    public Transform[] warningSpawnProjectors;
    /// <summary>
    /// Index of the spawn warning projector currently shown; SpawnEnemy wraps it to 0 after the
    /// last one.
    /// </summary>
    private int spawnNum;

    /// <summary>
    /// Filled by SpawnEnemy and AddMini. Attack6 keeps the pink shield up until every entry is null
    /// or inactive.
    /// </summary>
    private List<GameObject> spawnedEnemies = new List<GameObject>();

    //protected/private
    IEnumerator curAttackCoroutine;
    Animator animator;
    GameObject target;
    /// <summary>
    /// Set by Landed and cleared by NextAttack once its wait is over, so each landing releases one
    /// wait.
    /// </summary>
    bool dieLanded;
    bool floorPatternEnded;
    bool mortarReady;
    bool attack5Happening;
    bool attack6Happening;
    bool isEnraged;
    LineRenderer lazerLine;
    EnemyData bossData;
    float pedestalStartY;
    Transform mortarParent;
    /// <summary>
    /// Number from 1 to 6 of the running attack; AttackEnded uses it to add extra time after
    /// attacks 2 and 4.
    /// </summary>
    int curAttack;

    [Header("Death")]
    public GameObject deathSmoke;
    public GameObject deathSparks;
    public EmissionBlinkOut DeathBlink;

    //public methods
    public void AddMini(GameObject mini)
    {
        spawnedEnemies.Add(mini);
    }

    //private methods
    void Awake()
    {
        instance = this;
        animator = GetComponent<Animator>();
        // Starts as player 0. Attack2 replaces it with a random player and Attack5 with the
        // closest player.
        target = PlayersManagementSystem.instance.GetPlayerController(0).gameObject;
        lazerLine = lazerCollider.GetComponentInChildren<LineRenderer>();
        bossData = GetComponentInChildren<EnemyData>();
        ObjectPoolingManager.instance.CreatePool(mortar, 20, 2);
        // Every live mortar is parented here so that Die can hand all of them back to the pool.
        mortarParent = new GameObject("mortarParent").transform;
    }

    void Start()
    {
        StartCoroutine(Intro());
    }

    /// <summary>
    /// Tuning values are overwritten in place, and each one takes effect the next time the code
    /// reads it. For example, Attack1 divides by growTime every frame, so a growth already running
    /// speeds up from 4 to 2 seconds partway through.
    /// </summary>
    public void UpgradeBoss()
    {
        isEnraged = true;
        armorGlow.StartGlow();
        beforeAttackDelay = 0.5f;
        attack2FollowSpeed = 75f;
        growTime = 2f;
        mortarsFired = 20;
        timeBetweenShots = 0.15f;
        jumpFollowSpeed = 0.2f;
        animator.SetFloat("EnrageMult", 1.25f);
        animator.SetFloat("Spin", 1.5f);
    }

    /// <summary>
    /// Audio and blink come first, then the wait, the activate trigger, a second wait, and the
    /// pedestal lowering. Only after these does the attack loop begin.
    /// </summary>
    IEnumerator Intro()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Stop_SX_Ambient_Clean();
            if (PlayerDataManager._CurrentTrack == PlayerDataManager.TrackTypes.Mountain)
            {
                AudioHQ.instance.Play_SX_Ambient_Clean();
            }
            else
            {
                AudioHQ.instance.Play_SX_Boss_Die_Ambient();
            }

            AudioHQ.instance.Play_SX_Boss_Die_Spawn(gameObject);
        }


        introBlink.BlinkOn();

        // Runs the pink shield fade-out so the fight starts with it hidden; the coroutine ends by
        // deactivating the shield object.
        StartCoroutine(DeactivateShield(false));

        yield return new WaitForSeconds(delayBeforeLiftUp);

        animator.SetTrigger("activate");

        yield return new WaitForSeconds(delayBeforePedastalDown);

        //pedastal down
        pedestalStartY = floorRing1Pedestal.position.y;

        float timeSoFar = 0;
        while (timeSoFar < pedastalDownDuration)
        {
            floorRing1Pedestal.position = new Vector3(floorRing1Pedestal.position.x, Mathf.Lerp(pedestalStartY, pedastalDownDist, timeSoFar / pedastalDownDuration), floorRing1Pedestal.position.z);
            timeSoFar += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact target, because the loop exits before the lerp factor reaches 1.
        floorRing1Pedestal.position = new Vector3(floorRing1Pedestal.position.x, pedastalDownDist, floorRing1Pedestal.position.z);

        //activate pink shield
        protectShield.GetComponent<MeshRenderer>().enabled = true;
        GetComponent<DieBossAudioEvents>().isIntro = false;

        // Starts the attack loop; from here on, each attack's AttackEnded starts the next
        // NextAttack.
        StartCoroutine(NextAttack());
    }

    /// <summary>
    /// Mirror of the Intro lowering. Die starts it after StopAllCoroutines, so it is not stopped
    /// along with the others.
    /// </summary>
    IEnumerator Outro()
    {
        float timeSoFar = 0;
        while (timeSoFar < pedastalDownDuration)
        {
            floorRing1Pedestal.position = new Vector3(floorRing1Pedestal.position.x, Mathf.Lerp(pedastalDownDist, pedestalStartY, timeSoFar / pedastalDownDuration), floorRing1Pedestal.position.z);
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        floorRing1Pedestal.position = new Vector3(floorRing1Pedestal.position.x, pedestalStartY, floorRing1Pedestal.position.z);
    }

    /// <summary>
    /// Calls that arrive while layer 0's current state plays at negative speed are ignored. Only a
    /// landing played forward sets the flag that NextAttack waits on.
    /// </summary>
    public void Landed()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).speed < 0)
        {
            return;
        }
        dieLanded = true;
    }
    /// <summary>
    /// StopAllCoroutines ends the attack loop and any running attack first, and Outro is started
    /// after it. The animator is re-enabled because Attack2 turns it off while it swings.
    /// </summary>
    public void Die()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Die_Death(gameObject);
        }

        animator.enabled = true;
        StopAllCoroutines();
        StartCoroutine(Outro());
        bossData.EndDamageFlash();
        dieCollider.enabled = false;
        animator.SetTrigger("Death");
        Destroy(hostileShield.gameObject);
        warnProjector.gameObject.SetActive(false);
        armorGlow.StopGlow();
        // Hands each mortar under mortarParent back to the pool manager.
        for (int i = 0; i < mortarParent.childCount; i++)
        {
            ObjectPoolingManager.instance.Destroy(mortarParent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Reports the boss dead to player 0's manager, spawns the trinket stand and boss currency at
    /// treasureLocation, and turns on the death effects.
    /// </summary>
    private void Dead()
    {
        PlayersManagementSystem.instance.GetPlayerManager(0).BossDead();
        LootManager.SpawnTrinketStand(treasureLocation.position);
        LootManager.SpawnBossCurrency(treasureLocation.position);
        DeathBlink.BlinkOn();
        deathSmoke.SetActive(true);
        deathSparks.SetActive(true);
    }

    IEnumerator NextAttack()
    {
        // Reseeds from SeedManager and post-increments its index, so for a given seed the sequence
        // of picks repeats, and each pick uses a new seed.
        Random.seed = SeedManager.seed + SeedManager.seedindex++;
        // The integer Range excludes its upper bound, so rand is 1 to 6 and every value matches
        // one case.
        int rand = Random.Range(1, 7);
        switch (rand)
        {
            case 1:
                curAttackCoroutine = Attack1();
                break;
            case 2:
                curAttackCoroutine = Attack2();
                break;
            case 3:
                curAttackCoroutine = Attack3();
                break;
            case 4:
                curAttackCoroutine = Attack4();
                break;
            case 5:
                curAttackCoroutine = Attack5();
                break;
            case 6:
                curAttackCoroutine = Attack6();
                break;
        }
        curAttack = rand;

        GetComponent<DieBossAudioEvents>().canDrop = true;

        // The animator bool is named after the attack number, "1" to "6"; AttackEnded clears all
        // six.
        animator.SetBool(rand.ToString(), true);
        while (!dieLanded)
        {
            yield return null;
        }

        dieLanded = false;
        yield return new WaitForSeconds(beforeAttackDelay);

        // The attack starts only after the landing and beforeAttackDelay; the delay is 1 s by
        // default and 0.5 s once enraged.
        StartCoroutine(curAttackCoroutine);
    }

    /// <summary>
    /// The total gap before the next pick is afterAttackDelay plus 1 s, plus 0.4 s after attack 2
    /// or 0.75 s after attack 4. With the defaults that gives 2 s, 2.4 s or 2.75 s.
    /// </summary>
    IEnumerator AttackEnded()
    {
        yield return new WaitForSeconds(afterAttackDelay);
        GetComponent<DieBossAudioEvents>().canLift = true;
        animator.SetBool("1", false);
        animator.SetBool("2", false);
        animator.SetBool("3", false);
        animator.SetBool("4", false);
        animator.SetBool("5", false);
        animator.SetBool("6", false);

        yield return new WaitForSeconds(1);
        if (curAttack == 2)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else if (curAttack == 4)
        {
            yield return new WaitForSeconds(.75f);
        }

        StartCoroutine(NextAttack());
    }

    void ShakeRoom()
    {
        CameraController.Get.roomShake = true;
        if (AudioHQ.instance)
            AudioHQ.instance.Play_SX_Boss_Die_Stomp(gameObject);

    }

    /// <summary>
    /// Renderer.material gives this renderer its own material instance, so the rim value stays on
    /// this shield alone. The pink variant also plays the forcefield activate sound.
    /// </summary>
    IEnumerator ActivateShield(bool hostile)
    {
        GameObject shield;
        if (hostile)
        {
            //activate red
            shield = hostileShield;
        }
        else
        {
            //activate pink
            if (AudioHQ.instance)
                AudioHQ.instance.Play_SX_Boss_Die_Forcefield_Activate(gameObject);
            shield = protectShield;
        }
        shield.SetActive(true);
        shield.GetComponent<Renderer>().material.SetFloat("_WhiteRimExp", 0);

        float timeSoFar = 0;
        while (timeSoFar < shieldShaderRimUpDuration)
        {
            shield.GetComponent<Renderer>().material.SetFloat("_WhiteRimExp", Mathf.Lerp(0, shieldShaderRimExp, timeSoFar / shieldShaderRimUpDuration));
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        shield.GetComponent<Renderer>().material.SetFloat("_WhiteRimExp", shieldShaderRimExp);
    }
    /// <summary>
    /// Reverse of ActivateShield. It starts from the full rim value, fades to 0 over
    /// shieldShaderRimDownDuration, then deactivates the shield.
    /// </summary>
    IEnumerator DeactivateShield(bool hostile)
    {
        GameObject shield;
        if (hostile)
        {
            //deactivate red
            shield = hostileShield;
        }
        else
        {
            //deactivate pink
            if (AudioHQ.instance)
                AudioHQ.instance.Play_SX_Boss_Die_Forcefield_Deactivate(gameObject);
            shield = protectShield;
        }
        shield.GetComponent<Renderer>().material.SetFloat("_WhiteRimExp", shieldShaderRimExp);

        float timeSoFar = 0;
        while (timeSoFar < shieldShaderRimDownDuration)
        {
            shield.GetComponent<Renderer>().material.SetFloat("_WhiteRimExp", Mathf.Lerp(shieldShaderRimExp, 0, timeSoFar / shieldShaderRimDownDuration));
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        shield.GetComponent<Renderer>().material.SetFloat("_WhiteRimExp", 0);
        shield.SetActive(false);
    }

    //grows the hostile shield around the die
    IEnumerator Attack1()
    {
        if (AudioHQ.instance)
        {
            if (isEnraged)
            {
                AudioHQ.instance.Play_SX_Boss_Die_Deathsphere_Enrage();
            }
            else
            {
                AudioHQ.instance.Play_SX_Boss_Die_DeathSphere(gameObject);
            }
        }

        // The red shield's fade-in runs alongside the growth below. With the defaults the scale
        // goes from 1 to 10 over 4 s, so it is 5.5 at 2 s.
        StartCoroutine(ActivateShield(true));

        float timeSoFar = 0;
        while (timeSoFar < growTime)
        {
            float curSize = Mathf.Lerp(1, growSize, timeSoFar / growTime);
            hostileShield.transform.localScale = new Vector3(curSize, curSize, curSize);
            timeSoFar += Time.deltaTime;
            yield return null;
        }

        StartCoroutine(DeactivateShield(true));

        StartCoroutine(AttackEnded());
    }

    //lazer swings toward the player
    IEnumerator Attack2()
    {
        // The ring's starting yaw, used after the swings to turn the ring and die back.
        float startRotY = floorRing.eulerAngles.y;

        lazerCollider.SetActive(true);
        StartCoroutine(ActivateShield(false));
        // The die cannot be hit while the laser runs, and the pink shield is raised.
        dieCollider.enabled = false;

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Die_Laser(gameObject);
        }

        float timeSoFar = 0;

        //start trakking
        animator.enabled = false;
        // The animator stays off so it does not overwrite the rotations set by hand below.
        // swingTimes counts passes, and there are three in all.
        int swingTimes = 0;
        bool clockwise = false;
        float swingVelocity = 0;
        target = PlayersManagementSystem.instance.GetRandomPlayerController().gameObject;
        while (swingTimes < 3)
        {
            Vector3 dir = (target.transform.position - floorRing.position).normalized;

            Quaternion newRot = dieRoot.transform.rotation;
            newRot.SetLookRotation(dir);
            float angleTillPlayer = Vector3.Angle(floorRing.forward, dir);
            Vector3 cross = Vector3.Cross(floorRing.forward, dir);

            // Gives the angle a sign from the cross product: negative when cross.y is negative.
            // clockwise then records which side the target started on for this pass.
            if (cross.y < 0) angleTillPlayer = -angleTillPlayer;
            clockwise = angleTillPlayer < 0;

            // Each pass runs until the target sits on the opposite side within 50 degrees, that
            // is, until the ring has swung past it. For example, a pass starting at -30 ends once
            // the angle reads somewhere between 0 and 50.
            while (!((clockwise && angleTillPlayer > 0 && angleTillPlayer < 50) || (!clockwise && angleTillPlayer < 0 && angleTillPlayer > -50)))
            {
                //move the lazer
                RaycastHit hit;
                // Casts up to 100 units along the laser's local down and sets the line end and hit
                // particle at that distance. When nothing is hit, hit keeps its default distance
                // of 0.
                Physics.Raycast(lazerCollider.transform.position, -lazerCollider.transform.up, out hit, 100, lazerLayerMask);
                lazerLine.SetPosition(1, new Vector3(hit.distance, 0, 0));
                lazerHitParticle.transform.localPosition = new Vector3(hit.distance, 0, 0);

                //move the big thing
                float lastRoty = floorRing.eulerAngles.y;
                dir = (target.transform.position - floorRing.position).normalized;

                newRot = floorRing.transform.rotation;
                newRot.SetLookRotation(dir);
                angleTillPlayer = Vector3.Angle(floorRing.forward, dir);
                cross = Vector3.Cross(floorRing.forward, dir);

                if (cross.y < 0) angleTillPlayer = -angleTillPlayer;
                if (swingTimes < 2)
                {
                    // While the velocity still points the old way, the acceleration is doubled to
                    // reverse it sooner. After the ring first passes the target, this brakes the
                    // ring before it swings back.
                    if ((clockwise && swingVelocity > 0) || (!clockwise && swingVelocity < 0))
                    {
                        swingVelocity += attack2FollowSpeed * 2 * Time.deltaTime * (clockwise ? -1 : 1);
                    }
                    else
                    {
                        swingVelocity += attack2FollowSpeed * Time.deltaTime * (clockwise ? -1 : 1);
                    }
                }
                else
                {
                    // The third pass coasts instead: the velocity decays by 5% a frame, and the
                    // pass ends once it drops below 5.
                    swingVelocity *= 0.95f;
                    if (swingVelocity < 5)
                    {
                        break;
                    }
                }

                swingVelocity = Mathf.Clamp(swingVelocity, -maxSwingVelocity, maxSwingVelocity);
                float step = swingVelocity * Time.deltaTime;
                newRot.eulerAngles = floorRing.eulerAngles;
                newRot = Quaternion.Euler(newRot.eulerAngles.x, newRot.eulerAngles.y + step, newRot.eulerAngles.z);
                floorRing.rotation = newRot;

                // This frame's yaw change is applied to dieRoot so the die turns with the ring. A
                // wrap across 0/360 still gives the right facing: 359.5 to 0.5 yields -359, which
                // matches +1.
                float distTurned = floorRing.eulerAngles.y - lastRoty;
                dieRoot.eulerAngles = new Vector3(dieRoot.eulerAngles.x, dieRoot.eulerAngles.y + distTurned, dieRoot.eulerAngles.z);

                timeSoFar += Time.deltaTime;
                yield return null;
            }
            swingTimes++;
        }
        //end trakking

        lazerCollider.SetActive(false);

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Stop_SX_Boss_Die_Laser(gameObject);
        }

        // The raw yaw values are lerped back to startRotY over attack2TurnBackTime, so going from
        // 350 back to 10 turns through 180 rather than across 0.
        float endRotY = floorRing.eulerAngles.y;
        timeSoFar = 0;
        while (timeSoFar < attack2TurnBackTime)
        {
            float lastRoty = floorRing.eulerAngles.y;

            //back to start
            floorRing.eulerAngles = new Vector3(floorRing.eulerAngles.x, Mathf.Lerp(endRotY, startRotY, timeSoFar / attack2TurnBackTime), floorRing.eulerAngles.z);
            float distTurned = floorRing.eulerAngles.y - lastRoty;
            dieRoot.eulerAngles = new Vector3(dieRoot.eulerAngles.x, dieRoot.eulerAngles.y + distTurned, dieRoot.eulerAngles.z);

            timeSoFar += Time.deltaTime;
            yield return null;
        }
        // Final snap to startRotY, with the same change passed on to dieRoot.
        float lastRoty2 = floorRing.eulerAngles.y;
        floorRing.eulerAngles = new Vector3(floorRing.eulerAngles.x, startRotY, floorRing.eulerAngles.z);
        float distTurned2 = floorRing.eulerAngles.y - lastRoty2;
        dieRoot.eulerAngles = new Vector3(dieRoot.eulerAngles.x, dieRoot.eulerAngles.y + distTurned2, dieRoot.eulerAngles.z);
        // The animator is turned back on only after both transforms have settled at the start yaw.
        animator.enabled = true;
        StartCoroutine(DeactivateShield(false));
        dieCollider.enabled = true;

        StartCoroutine(AttackEnded());
    }

    //floor pattern
    void FloorPatternEnded()
    {
        floorPatternEnded = true;
    }
    IEnumerator Attack3()
    {
        // The die stays shielded and cannot be hit until FloorPatternEnded sets the flag.
        bossFloor.StartPattern(0);
        StartCoroutine(ActivateShield(false));
        dieCollider.enabled = false;

        while (!floorPatternEnded)
        {
            yield return null;
        }

        StartCoroutine(DeactivateShield(false));
        dieCollider.enabled = true;
        floorPatternEnded = false;

        StartCoroutine(AttackEnded());
    }

    //mortars from the pips
    void MortarReady()
    {
        // Sets the flag that Attack4 waits on before firing; Attack4 clears it.
        mortarReady = true;
    }
    IEnumerator Attack4()
    {
        while (!mortarReady)
        {
            yield return null;
        }

        mortarReady = false;

        int howManyFunctionsRun = 0;
        while (howManyFunctionsRun < mortarsFired)
        {
            // Each shot spawns at the origin, gets its timing values, is parented, and is then
            // moved to a pip.
            GameObject tmpShot = ObjectPoolingManager.instance.Instantiate(mortar, new Vector3(), new Quaternion());
            tmpShot.GetComponent<BossMortar>().upTime = mortarUpTime;
            tmpShot.GetComponent<BossMortar>().warnTime = mortarUpWarnTime;
            tmpShot.transform.parent = mortarParent;

            if (AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_Boss_Die_BombAttack_Shoot(gameObject);
            }
            // Shot i goes to pip (i % 4) + 1, so shot 5 gives 5 % 4 = 1, which is pip2.
            int mortarHole = howManyFunctionsRun % 4;
            if (mortarHole == 0)
            {
                tmpShot.transform.position = pip1.position;
            }
            else if (mortarHole == 1)
            {
                tmpShot.transform.position = pip2.position;
            }
            else if (mortarHole == 2)
            {
                tmpShot.transform.position = pip3.position;
            }
            else if (mortarHole == 3)
            {
                tmpShot.transform.position = pip4.position;
            }

            yield return new WaitForSeconds(timeBetweenShots);
            howManyFunctionsRun++;
        }

        // Waits out one mortar's up time and warn time, 3 s by default, before ending. With 16
        // shots at 0.1 s apart, the attack lasts about 4.6 s in total.
        yield return new WaitForSeconds(mortarUpTime + mortarUpWarnTime);
        StartCoroutine(AttackEnded());
    }

    //player chase
    private void Attack5Up()
    {
        attack5Down = false;
    }

    private void Attack5Down()
    {
        attack5Down = true;
    }

    private void EndAttack5()
    {
        attack5Happening = false;
    }

    /// <summary>
    /// The die hops after the closest player until EndAttack5 clears attack5Happening, then glides
    /// back to where it started.
    /// </summary>
    IEnumerator Attack5()
    {
        animator.SetTrigger("attack5Start");
        dieCollider.enabled = false;
        cubeHitDetector.canHurtPlayer = true;
        attack5Happening = true;

        Vector3 startingPos = dieObj.position;
        // Y is zeroed so the die returns to ground level.
        startingPos.y = 0;

        bool justLanded = false;

        int landNum = 0;
        Vector3 jumpToPos = target.transform.position;
        warnProjector.gameObject.SetActive(true);
        target = PlayersManagementSystem.instance.GetClosestPlayer(transform.position).gameObject;
        while (attack5Happening)
        {
            //midair = move to player
            if (!attack5Down)
            {
                justLanded = false;
                Vector3 dir = jumpToPos - dieObj.position;
                dir.y = 0;
                // The die snaps onto the goal when it is closer than jumpFollowSpeed. For example,
                // a gap of 0.3 snaps when the speed is 0.5; otherwise at 60 fps the die moves
                // about 0.49 a frame.
                if (dir.magnitude < jumpFollowSpeed)
                {
                    dieObj.transform.position = new Vector3(jumpToPos.x, 0, jumpToPos.z);
                }
                else
                {
                    dir.Normalize();
                    dieObj.gameObject.transform.position += dir * jumpFollowSpeed * Time.deltaTime * 59;
                }
            }
            else
            {
                // justLanded limits the retarget to the first grounded frame of each landing.
                if(!justLanded)
                {
                    //move projector
                    if(landNum < 5)
                    {

                        target = PlayersManagementSystem.instance.GetClosestPlayer(transform.position).gameObject;
                        jumpToPos = target.transform.position;
                        warnProjector.transform.position = new Vector3(jumpToPos.x, warnProjector.transform.position.y, jumpToPos.z);
                        landNum++;
                    }
                    else
                    {
                        warnProjector.gameObject.SetActive(false);
                    }
                }
                justLanded = true;
            }

            yield return null;
        }

        float timeSoFar = 0;
        Vector3 lastPos = dieObj.position;
        lastPos.y = 0;
        cubeHitDetector.canHurtPlayer = false;
        warnProjector.gameObject.SetActive(false);
        // Half-second glide back from the current spot to startingPos, both with Y set to 0.
        while (timeSoFar < 0.5f)
        {
            dieObj.position = Vector3.Lerp(lastPos, startingPos, timeSoFar / 0.5f);
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        dieObj.position = startingPos;

        StartCoroutine(AttackEnded());
        dieCollider.enabled = true;
    }

    //spawn enemies and wait until they are gone
    IEnumerator Attack6()
    {
        // Shows the current spawn projector. Each SpawnEnemy call adds an enemy and moves the
        // projector on, until Attack6Ended clears attack6Happening.
        dieCollider.enabled = false;
        animator.SetTrigger("attack6Start");
        cubeHitDetector.canHurtPlayer = true;
        warningSpawnProjectors[spawnNum].gameObject.SetActive(true);

        attack6Happening = true;
        while (attack6Happening)
        {
            yield return null;
        }

        StartCoroutine(ActivateShield(false));
        dieCollider.enabled = false;
        cubeHitDetector.canHurtPlayer = false;
        // If the list is already empty, the loop is skipped and the shield is lowered right away.
        while (spawnedEnemies.Count > 0)
        {
            // Unity's overloaded == treats destroyed objects as null, so both destroyed and
            // disabled enemies are removed.
            spawnedEnemies.RemoveAll(item => item == null || !item.activeInHierarchy);
            yield return null;
        }

        StartCoroutine(DeactivateShield(false));
        dieCollider.enabled = true;
        StartCoroutine(AttackEnded());
        dieCollider.enabled = true;
    }

    private void Attack6Ended()
    {
        attack6Happening = false;
    }

    /// <summary>
    /// Spawns at dieRoot's X and Z with Y set to 0, then moves to the next projector. With three
    /// projectors, index 2 wraps to 0 and none is shown until Attack6 shows projector 0 again.
    /// </summary>
    void SpawnEnemy()
    {
        EnemyObj obj = EnemyDataManager.instance.GetDieBossEnemy();

        spawnedEnemies.Add(EnemySpawnManager.instance.SpawnEnemyForBoss(obj.Data.Type, obj.Data.Rarity, Enemy.EnemyPassive.None, new Vector3(dieRoot.position.x, 0, dieRoot.position.z)));

        warningSpawnProjectors[spawnNum].gameObject.SetActive(false);
        spawnNum++;
        if (spawnNum < warningSpawnProjectors.Length)
        {
            warningSpawnProjectors[spawnNum].gameObject.SetActive(true);
        }
        else
        {
            spawnNum = 0;
        }
    }
}
