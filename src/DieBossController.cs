/*
 * A physics-driven dice boss. After an entrance drop and spin, it loops through a cycle: float to
 * a reroll point, spin in place, get pushed so it tumbles, wait for the rigidbody to sleep, then
 * fire a projectile pattern picked by which local axis points down. Update starts each roll only
 * when both isRolling and isIntro are false. FloatAnim and EntranceAnim clear those flags, and
 * RollDie sets isRolling again at once. enemyData._Data.SpecialModNum changes push force, shot
 * counts, delays and which shooter component is called. Die stops every running coroutine and
 * hands control to the death animation, which destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DieBossController : MonoBehaviour
{
    public bool rollOnly;

    /// <summary>
    /// Pause after a pattern before floating again. Mods 2 and 3 use it as is, and other mods add
    /// one second.
    /// </summary>
    public float afterAttackWait;
    /// <summary>
    /// Seconds the die spins in place at its reroll point before its position unfreezes and Update
    /// can push it.
    /// </summary>
    public float rerollTimeWait = 1f;

    public float attackDuration = 0.2f;

    /// <summary>
    /// Seconds of fixed-rate spinning in the entrance, after the descent ends.
    /// </summary>
    public float introSpinTime = 3f;

    /// <summary>
    /// Seconds of spinning before the explosion. The rotation rate is multiplied by elapsed time,
    /// so the spin speeds up.
    /// </summary>
    public float deathSpinTime = 3f;

    /// <summary>
    /// Damage dealt per OnCollisionStay contact. Start overwrites the inspector value with the
    /// enemy data's Damage.
    /// </summary>
    public int rollDamage = 25;

    public int baseDamage = 10;

    /// <summary>
    /// Start replaces this with a tenth of the data's Health, so 500 health gives 50.
    /// </summary>
    public float critFailDamage = 20f;

    /// <summary>
    /// Authored as offsets from the spawn point and turned into world positions in Awake. With
    /// doubleDieNum set, FloatAnim splits the array into halves, and when doubleDieNum is 2 the
    /// first float reads index 3, so at least four entries are needed there.
    /// </summary>
    public Vector3[] rerollPositions;

    public Material explosionMaterial;

    public DieBossAttacks dieAttacks;

    public GameObject meteorObj;

    /// <summary>
    /// Active only while the die is in its dangerous, red-glowing state. It is switched off
    /// whenever the die settles.
    /// </summary>
    public GameObject hurtPlayerLayerObj;
    public GameObject chargeEffect;
    public GameObject boomEffect;


    /// <summary>
    /// Base delay between meteor volleys on face six. Mods 3 and 5 halve it, mod 4 uses it as is,
    /// and others multiply it by 1.5.
    /// </summary>
    public float timeBetweenMeteors;
    /// <summary>
    /// Number of three-shot volleys on face six. Mod 3 doubles it.
    /// </summary>
    public int numOfMeteors;

    /// <summary>
    /// Glow colour for the harmless state. The red colour is instead read from the material in
    /// Awake.
    /// </summary>
    public Color blueColor;

    public GameObject rune;

    private Rigidbody rBody;

    private bool isAttacking;

    /// <summary>
    /// Limits which reroll points FloatAnim may pick. A value of 1 uses the first half and 2 the
    /// second half, so with six points these are indices 0 to 2 and 3 to 5. Any other value allows
    /// all of them.
    /// </summary>
    public int doubleDieNum = -1;

    /// <summary>
    /// Gates contact damage. It is false from the end of a float move until the die settles.
    /// </summary>
    private bool dontHurtPlayerOnTouch;

    /// <summary>
    /// True until Update has made the first push. That push aims back toward the spawn point rather
    /// than at the player, and the float before it goes to a fixed point.
    /// </summary>
    private bool firstRoll = true;

    /// <summary>
    /// Starts true so Update stays idle until FloatAnim clears it. RollDie sets it true again at
    /// once, so each float cycle gives exactly one push.
    /// </summary>
    private bool isRolling = true;

    /// <summary>
    /// Blocks Update's rolling during the entrance, and again after Die sets it.
    /// </summary>
    private bool isIntro = true;

    /// <summary>
    /// Holds the settle coroutine. RollDie and WaitReRollSpecial store a freshly created enumerator
    /// here before starting it.
    /// </summary>
    private IEnumerator waitForRollToStop;

    private GameObject player;

    private Vector3 startingPos;

    private EnemyData enemyData;

    private Material mat;

    private Color redColor;

    private DieBossAttacks_Special dieAttacks_Special;

    /// <summary>
    /// Counts consecutive rolls for mods 1, 3 and 4. The third roll resets it and moves on to the
    /// real outcome.
    /// </summary>
    private int specialRolls;

    private void Awake()
    {
        enemyData = GetComponent<EnemyData>();
        dieAttacks_Special = GetComponent<DieBossAttacks_Special>();
        rBody = gameObject.GetComponent<Rigidbody>();
        // Raised because Unity's default angular velocity cap would clip the huge torques applied
        // in RollDie and FloatAnim.
        rBody.maxAngularVelocity = 1000f;
        waitForRollToStop = WaitForRollToStop();
        player = GameObject.FindWithTag("Player");
        startingPos = transform.position;
        // After this loop the entries are world positions. FloatAnim moves straight to them.
        for (var i = 0; i < rerollPositions.Length; i++)
        {
            rerollPositions[i] += startingPos;
        }

        // Renderer.material returns a per-renderer instance, so the glow changes below touch only
        // this die.
        mat = gameObject.GetComponent<Renderer>().material;
        // The authored glow is captured as the red colour before it is overwritten with blue.
        // DeathAnim and OnApplicationQuit restore it later.
        redColor = mat.GetColor("_Glow");
        mat.SetColor("_Glow", blueColor);
    }

    private void Start()
    {
        // Damage values come from EnemyData here rather than from inspector values. The shooter
        // component gets the same damage.
        rollDamage = enemyData._Data.Damage;
        baseDamage = enemyData._Data.Damage;
        dieAttacks.damage = enemyData._Data.Damage;
        critFailDamage = enemyData._Data.Health / 10f;
        StartCoroutine(EntranceAnim());
    }

    private void Update()
    {
        // FloatAnim ends by clearing isRolling. On the next frame this block pushes once, and
        // RollDie sets isRolling again, so it does not repeat.
        if (!isRolling && !isIntro)
        {
            if (firstRoll)
            {
                // Direction toward the spawn point. From (0,3,10) with the spawn at the origin,
                // this gives about (0,-0.29,-0.96), which includes a downward part.
                RollDie(-(transform.position - startingPos).normalized);
                firstRoll = false;
            }
            else
            {
                // Normalized, so the push strength comes only from RollDie's multiplier.
                RollDie(-(transform.position - player.transform.position).normalized);
            }
        }
    }

    private void RollDie(Vector3 dir)
    {
        isRolling = true;
        // Any special mod or Insane difficulty doubles the push from 1,500,000 to 3,000,000 per
        // unit of direction.
        if (enemyData._Data.SpecialModNum > 0 || PlayerData.PlayerDataManager._CurrentDifficulty == PlayerData.PlayerDataManager.DifficultyTypes.Insane)
        {
            rBody.AddForce(dir * 3000000);
        }else
            rBody.AddForce(dir * 1500000);
        // Reseeds from the clock. The cast keeps only the low 32 bits of the tick count.
        UnityEngine.Random.seed = (int) DateTime.Now.Ticks;
        // Integer Range excludes its maximum, so each axis gets 500,000 to 999,999.
        var randTorque = new Vector3(UnityEngine.Random.Range(500000, 1000000), UnityEngine.Random.Range(500000, 1000000),
            UnityEngine.Random.Range(500000, 1000000));
        // Stronger spin for special mods or Insane difficulty: 1,000,000 to 2,999,999 per axis.
        if (enemyData._Data.SpecialModNum > 0 || PlayerData.PlayerDataManager._CurrentDifficulty == PlayerData.PlayerDataManager.DifficultyTypes.Insane)
        {
            randTorque = new Vector3(UnityEngine.Random.Range(1000000, 3000000), UnityEngine.Random.Range(1000000, 3000000),
            UnityEngine.Random.Range(1000000, 3000000));
        }
        rBody.AddTorque(randTorque);
        // Mods 1, 3 and 4 go through WaitReRollSpecial. There, the first two rolls only refloat,
        // and the third decides what follows. Other mods go straight to settle and attack.
        if (enemyData._Data.SpecialModNum == 1 || enemyData._Data.SpecialModNum == 3 || enemyData._Data.SpecialModNum == 4)
        {
            StartCoroutine(WaitReRollSpecial());
        }
        else
        {
            // A fresh enumerator is made each roll, because one that has already run to its end
            // cannot be restarted.
            waitForRollToStop = null;
            waitForRollToStop = WaitForRollToStop();
            StartCoroutine(waitForRollToStop);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // Only impacts faster than 5 units per second shake the room, so slow settling contacts do
        // not.
        if (rBody.velocity.magnitude > 5f)
            Camera.main.GetComponent<CameraController>().roomShake = true;
    }

    private void OnCollisionStay(Collision other)
    {
        // The local variable hides the player field. Damage is applied on every physics step that
        // the contact persists and the flag allows it.
        var player = other.gameObject.GetComponent<PlayerData.PlayerManager>();
        if (player && !dontHurtPlayerOnTouch)
        {
            player.LoseHealth(rollDamage, gameObject, false);
        }
    }

    public void Die()
    {
        // Cancels any float, attack or settle coroutine in progress, so no pattern keeps firing
        // during the death sequence.
        StopAllCoroutines();
        // Setting isIntro again stops Update from pushing the die while it dies.
        isIntro = true;
        StartCoroutine(DeathAnim());
    }

    IEnumerator WaitReRollSpecial()
    {
        // The first and second rolls wait one second and refloat without settling or attacking.
        // The die keeps its red, damaging state throughout.
        specialRolls++;
        if (specialRolls < 3)
        {

            yield return new WaitForSeconds(1);
            StartCoroutine(FloatAnim());

        }
        else
        {
            specialRolls = 0;
            // On the third roll, mod 1 never attacks. It waits 2 s, turns harmless for 4 s, then
            // floats again.
            if (enemyData._Data.SpecialModNum == 1)
            {
                yield return new WaitForSeconds(2);
                hurtPlayerLayerObj.SetActive(false);
                mat.SetColor("_Glow", blueColor);
                dontHurtPlayerOnTouch = true;
                yield return new WaitForSeconds(4);
                StartCoroutine(FloatAnim());
            }
            else
            {
                // Mods 3 and 4 reach here on the third roll, and only then wait for the die to
                // come to rest and fire a pattern.
                waitForRollToStop = null;
                waitForRollToStop = WaitForRollToStop();
                StartCoroutine(waitForRollToStop);
            }
        }
    }

    private IEnumerator WaitForRollToStop()
    {
        var reroll = false;
        var rolledNum = 0;
        // Polls once per frame until the physics engine puts the body to sleep, which means the
        // die has come to rest.
        while (!rBody.IsSleeping())
        {
            yield return null;
        }

        // Resting makes the die harmless: the layer object goes off, the glow turns blue and
        // contact damage is disabled.
        hurtPlayerLayerObj.SetActive(false);
        mat.SetColor("_Glow", blueColor);
        dontHurtPlayerOnTouch = true;

        specialRolls = 0;
        if (enemyData._Data.SpecialModNum == 1)
        {
            yield return new WaitForSeconds(afterAttackWait/2);
            StartCoroutine(FloatAnim());
            yield break;
        }

        var count = 0;
        // Vector3 equality in Unity is approximate, so a die at rest flat on a face matches
        // exactly one branch. When no local axis points straight down, no branch fires and the die
        // only waits and refloats. Local up pointing down counts as face one, which fires nothing.
        if (transform.up == new Vector3(0f, -1f, 0f))
        {
            rolledNum = 1;
        }
        else if (transform.forward == new Vector3(0f, -1f, 0f))
        {
            //Shoot 2
            rolledNum = 2;
            // Face two fires two volleys, or four with mod 3.
            if (enemyData._Data.SpecialModNum == 3)
            {
                count = 4;
            }
            else
            {
                count = 2;
            }

            // Each volley has 16 shots 22.5 degrees apart, covering 360 degrees. Odd volleys shift
            // by 10 degrees, so shot 3 is at 67.5 on even volleys and 77.5 on odd ones.
            for (var i = 0; i < count; i++)
            {
                for (var j = 0; j < 16; j++)
                {
                    if (i % 2 == 0)
                    {
                        var directionToShoot = new Vector3(0, 22.5f * j, 0);
                        // Mod 2 swaps every shot for an explosive call. The second argument is 150
                        // on even volleys and 300 on odd ones.
                        if (enemyData._Data.SpecialModNum == 2)
                        {
                            dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,150);
                        }else if(enemyData._Data.SpecialModNum == 4)
                        {
                            // Mod 4 makes shots 0, 4, 8 and 12 split shots, four per volley. The
                            // rest are normal.
                            if (j % 4 == 0)
                            {
                                dieAttacks_Special.ShootDirectionalSplit(directionToShoot);
                            }else
                                dieAttacks.Shoot(directionToShoot);
                        }
                        else
                        dieAttacks.Shoot(directionToShoot);

                    }
                    else
                    {
                        var directionToShoot = new Vector3(0, 22.5f * j + 10, 0);
                        if (enemyData._Data.SpecialModNum == 2)
                        {
                            dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,300);
                        }
                        else if(enemyData._Data.SpecialModNum == 4)
                        {
                            if (j % 4 == 0)
                            {
                                dieAttacks_Special.ShootDirectionalSplit(directionToShoot);
                            }
                            else
                                dieAttacks.Shoot(directionToShoot);
                        }
                        else
                            dieAttacks.Shoot(directionToShoot);
                    }
                }
                // Delay between volleys: 1 s for mod 4, 0.5 s for mods 3 and 5, 1.5 s otherwise.
                if(enemyData._Data.SpecialModNum == 4)
                {
                    yield return new WaitForSeconds(1);

                }else if (enemyData._Data.SpecialModNum == 3 || enemyData._Data.SpecialModNum == 5)
                    yield return new WaitForSeconds(0.5f);
                else yield return new WaitForSeconds(1.5f);
            }


        }
        else if (transform.right == new Vector3(0, -1, 0))
        {

            //Shoot 3
            rolledNum = 3;
            // Face three fires three volleys, or six with mod 3.
            if (enemyData._Data.SpecialModNum == 3)
            {
                count = 6;
                
            }
            else
            {
                count = 3;
                
            }

            // alternate flips with every shot and alternate1 with every volley, which gives four
            // offset patterns. On even volleys, shot 1 is at 15 degrees, and on odd volleys at 25.
            var alternate1 = 0;
            for (var j = 0; j < count; j++)
            {
                var alternate = 0;
                // Thirty-six shots 10 degrees apart per volley. Because alternate restarts at 0,
                // even values of i always take the alternate == 0 branch.
                for (var i = 0; i < 36; i++)
                {
                    if (alternate1 == 0)
                    {
                        if (alternate == 0)
                        {
                            var directionToShoot = new Vector3(0f, 10f * i, 0f);
                            if (enemyData._Data.SpecialModNum == 2)
                            {
                                if (i % 2 == 0)
                                {
                                    if (j == 3)
                                    {
                                        dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,700);
                                    }else
                                    dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,150);
                                }
                            }
                            else if (enemyData._Data.SpecialModNum == 4)
                            {

                                // For mod 4 this shot's angle becomes 10 × (i + 25), a 250-degree
                                // turn, so i = 2 fires at 270.
                                directionToShoot = new Vector3(0, 10 * (i+25), 0);

                                // Inside this branch i is always even, so i % 6 == 0 picks 0, 6,
                                // 12 and so on: six split shots per volley.
                                if (i % 6 == 0)
                                {
                                    dieAttacks_Special.ShootDirectionalSplit(directionToShoot);

                                }
                                else
                                    dieAttacks.Shoot(directionToShoot);
                            }
                            else dieAttacks.Shoot(directionToShoot);
                            alternate = 1;
                        }
                        else
                        {
                            var directionToShoot = new Vector3(0f, 10f * i + 5f, 0f);
                            if (enemyData._Data.SpecialModNum == 2)
                            {
                                if (i % 2 == 0)
                                {
                                    dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,500);
                                }
                            }
                            else if (enemyData._Data.SpecialModNum == 4)
                            {

                                if (i % 6 == 0)
                                {
                                    dieAttacks_Special.ShootDirectionalSplit(directionToShoot);
                               
                                }
                                else
                                    dieAttacks.Shoot(directionToShoot);
                            }
                            else dieAttacks.Shoot(directionToShoot);
                            alternate = 0;
                        }
                    }
                    else
                    {
                        if (alternate == 0)
                        {
                            var directionToShoot = new Vector3(0f, 10f * i + 10f, 0f);
                            if (enemyData._Data.SpecialModNum == 2)
                            {
                                if (i % 2 == 0)
                                {
                                    dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,500);
                                }
                            }
                            else if (enemyData._Data.SpecialModNum == 4)
                            {

                                if (i % 6 == 0)
                                {
                                    dieAttacks_Special.ShootDirectionalSplit(directionToShoot);
                                }
                                else
                                    dieAttacks.Shoot(directionToShoot);
                            }
                            else dieAttacks.Shoot(directionToShoot);
                            alternate = 1;
                        }
                        else
                        {
                            var directionToShoot = new Vector3(0f, 10f * i + 15f, 0f);
                            if (enemyData._Data.SpecialModNum == 2)
                            {
                                if (i % 2 == 0)
                                {
                                    if (j == 3)
                                    {
                                        dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,700);
                                    }
                                    else
                                    {
                                        dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,100);
                                        dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,300);
                                    }
                                }
                            }
                            else if (enemyData._Data.SpecialModNum == 4)
                            {
                                if (i % 6 == 0)
                                {
                                    dieAttacks_Special.ShootDirectionalSplit(directionToShoot);
                                }
                                else
                                    dieAttacks.Shoot(directionToShoot);
                            }
                            else dieAttacks.Shoot(directionToShoot);
                            alternate = 0;
                        }
                    }
                }

                if (alternate1 == 0)
                {
                    alternate1 = 1;
                }
                else
                {
                    alternate1 = 0;
                }
                // Volley delay: 0.85 s for mod 4, 0.65 s for mods 3 and 5, 1 s for mod 2, 1.5 s
                // otherwise.
                if (enemyData._Data.SpecialModNum == 4)
                {
                    yield return new WaitForSeconds(0.85f);
                }else if (enemyData._Data.SpecialModNum == 3 || enemyData._Data.SpecialModNum == 5)
                    yield return new WaitForSeconds(0.65f);
                else if (enemyData._Data.SpecialModNum == 2)
                    yield return new WaitForSeconds(1f);
                else
                    yield return new WaitForSeconds(1.5f);
            }

        }
        else if (transform.forward == new Vector3(0, 1, 0))
        {
            //ShootRear 5
            rolledNum = 5;
            // Face five fires two sweeps, or four with mod 3.
            if (enemyData._Data.SpecialModNum == 3)
            {
                count = 4;
            }
            else
            {
                count = 2;
            }
            for (var j = 0; j < count; j++)
            {
                // Each step fires a pair at about opposite angles: 10i and 180 + 10i + 5. At i = 9
                // that is 90 and 275. A pause after every step turns each sweep into a spiral
                // lasting 3.6 s at the default 0.1 s.
                for (var i = 0; i < 36; i++)
                {
                    var directionToShoot = new Vector3(0f, 10f * i, 0f);
                    if (enemyData._Data.SpecialModNum == 2)
                    {
                        if (i % 2 == 0)
                        {
                            // For mod 2 only even i fire the first shot of the pair. Volley 0 uses
                            // 200 and volley 1 uses 600.
                            if (j == 0 || j == 2){
                                dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,200);
                            }
                            else 
                            dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,600);
                        }
                    }
                    else if (enemyData._Data.SpecialModNum == 4)
                    {
                        // For mod 4 the split shot alternates between the two halves of the pair:
                        // the first shot on even i, the second on odd i.
                        if (i % 2 == 0)
                        {
                            dieAttacks_Special.ShootDirectionalSplit(directionToShoot);

                        }
                        else
                            dieAttacks.Shoot(directionToShoot);
                    }
                    else dieAttacks.Shoot(directionToShoot);
                    var directionToShoot2 = new Vector3(0f, 180 + 10f * i + 5f, 0f);
                    if (enemyData._Data.SpecialModNum == 2)
                    {
                        if (i % 2 != 0)
                        {
                            if (j == 0 || j == 2){
                                dieAttacks_Special.ShootDirectional_Explosive(directionToShoot2,400);
                            }
                            else 
                            dieAttacks_Special.ShootDirectional_Explosive(directionToShoot2,800);
                        }
                    }
                    else if (enemyData._Data.SpecialModNum == 4)
                    {
                        if (i % 2 != 0)
                        {
                            dieAttacks_Special.ShootDirectionalSplit(directionToShoot2);
                        }
                        else
                            dieAttacks.Shoot(directionToShoot2);
                    }
                    else dieAttacks.Shoot(directionToShoot2);

                    // Per-step delay: 0.05 s for mods 3 and 5, 0.075 s for mod 4, 0.1 s otherwise.
                    if (enemyData._Data.SpecialModNum == 3 || enemyData._Data.SpecialModNum == 5)
                        yield return new WaitForSeconds(0.05f);
                    else if (enemyData._Data.SpecialModNum == 4)
                    {
                        yield return new WaitForSeconds(0.075f);
                    }
                    else yield return new WaitForSeconds(0.1f);
                }
            }

        }
        else if (transform.right == new Vector3(0, 1, 0))
        {
            // Face four fires four rings, or eight with mod 3. Each ring has 36 shots 10 degrees
            // apart.
            rolledNum = 4;
            if (enemyData._Data.SpecialModNum == 3)
            {
                count = 8;
            }
            else
            {
                count = 4;
            }
            // alternate flips once per ring, so every other ring is shifted by 5 degrees.
            var alternate = 0;
            for (var j = 0; j < count; j++)
            {
                for (var i = 0; i < 36; i++)
                {
                    if (alternate == 0)
                    {
                        var directionToShoot = new Vector3(0f, 10f * i, 0f);
                        // For mod 2 only even i fire. Each fires two explosive calls in the same
                        // direction, with 150 and 300 on unshifted rings and 400 and 600 on
                        // shifted ones.
                        if (enemyData._Data.SpecialModNum == 2)
                        {
                            if (i % 2 == 0)
                            {
                                dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,150);
                                dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,300);
                            }
                        }
                        else if (enemyData._Data.SpecialModNum == 4)
                        {
                            // For mod 4 every fourth shot is a split shot, nine per ring.
                            if (i % 4 == 0)
                            {
                                dieAttacks_Special.ShootDirectionalSplit(directionToShoot);

                            }
                            else
                                dieAttacks.Shoot(directionToShoot);
                        }
                        else dieAttacks.Shoot(directionToShoot);
                    }
                    else
                    {
                        var directionToShoot = new Vector3(0f, 10f * i + 5f, 0f);
                        if (enemyData._Data.SpecialModNum == 2)
                        {
                            if (i % 2 == 0)
                            {
                                dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,400);
                                dieAttacks_Special.ShootDirectional_Explosive(directionToShoot,600);
                            }
                        }
                        else if (enemyData._Data.SpecialModNum == 4)
                        {
                            if (i % 4 == 0)
                            {
                                dieAttacks_Special.ShootDirectionalSplit(directionToShoot);

                            }
                            else
                                dieAttacks.Shoot(directionToShoot);
                        }
                        else dieAttacks.Shoot(directionToShoot);
                    }
                }

                if (alternate == 0)
                {
                    alternate = 1;
                }
                else
                {
                    alternate = 0;
                }
                // Ring delay: 1 s for mods 3 and 5, 1.25 s for mods 2 and 4, 1.5 s otherwise.
                if (enemyData._Data.SpecialModNum == 3 || enemyData._Data.SpecialModNum == 5)
                    yield return new WaitForSeconds(1f);
                else if(enemyData._Data.SpecialModNum == 4 || enemyData._Data.SpecialModNum == 2)
                    yield return new WaitForSeconds(1.25f);
                else yield return new WaitForSeconds(1.5f);
            }
        }
        else if (transform.up == new Vector3(0, 1, 0))
        {
            //Meteors 6
            rolledNum = 6;
            // Face six fires numOfMeteors volleys, doubled for mod 3. Each volley is three shots
            // at random whole-degree angles from 0 to 359.
            if (enemyData._Data.SpecialModNum == 3)
            {
                count = numOfMeteors * 2;
            }
            else
            {
                count = numOfMeteors;
            }
            for (var j = 0; j < count; j++)
            {
                // Reseeded from the clock before every volley.
                UnityEngine.Random.seed = (int) DateTime.Now.Ticks;
                if (enemyData._Data.SpecialModNum == 2)
                {
                    // Mod 2 fires three explosive shots with random second arguments in rising
                    // bands: 100 to 299, 300 to 499 and 500 to 799.
                    dieAttacks_Special.ShootDirectional_Explosive(new Vector3(0, UnityEngine.Random.Range(0, 360),
                    0),UnityEngine.Random.Range(100,300));

                    dieAttacks_Special.ShootDirectional_Explosive(new Vector3(0, UnityEngine.Random.Range(0, 360),
                        0),UnityEngine.Random.Range(300,500));

                    dieAttacks_Special.ShootDirectional_Explosive(new Vector3(0, UnityEngine.Random.Range(0, 360),
                        0),UnityEngine.Random.Range(500,800));
                }else if(enemyData._Data.SpecialModNum == 4)
                {
                    // Mod 4 makes the first of the three shots a split shot.
                    var directionToShoot = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
                    dieAttacks_Special.ShootDirectionalSplit(directionToShoot);
                    directionToShoot = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
                    dieAttacks.Shoot(directionToShoot);
                    directionToShoot = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
                    dieAttacks.Shoot(directionToShoot);
                }
                else
                {
                    var directionToShoot = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
                    dieAttacks.Shoot(directionToShoot);
                    directionToShoot = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
                    dieAttacks.Shoot(directionToShoot);
                    directionToShoot = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
                    dieAttacks.Shoot(directionToShoot);
                }

                if (enemyData._Data.SpecialModNum == 3 || enemyData._Data.SpecialModNum == 5)
                    yield return new WaitForSeconds(timeBetweenMeteors/2);
                else if(enemyData._Data.SpecialModNum == 4)
                    yield return new WaitForSeconds(timeBetweenMeteors);
                
                else yield return new WaitForSeconds(timeBetweenMeteors * 1.5f);
            }
        }
        else
            reroll = true;

        // With afterAttackWait set to 2, mods 2 and 3 wait 2 s here and other mods wait 3 s.
        if (enemyData._Data.SpecialModNum == 3 || enemyData._Data.SpecialModNum == 2)
        {
            yield return new WaitForSeconds(afterAttackWait);
        }
        else if (enemyData._Data.SpecialModNum == 1)
        {
            yield return new WaitForSeconds(afterAttackWait+3f);
        }
        else yield return new WaitForSeconds(afterAttackWait+1);
        // The next cycle starts here. FloatAnim ends by clearing isRolling, which lets Update push
        // again.
        StartCoroutine(FloatAnim());
        yield return null;
    }

    private IEnumerator FloatAnim()
    {
        // Freezing position lets the code move the transform directly without physics fighting it,
        // while rotation stays free for the spin. WakeUp puts the settled body back into
        // simulation so the torque takes effect.
        rBody.constraints = RigidbodyConstraints.FreezePosition;
        rBody.WakeUp();
        // Integer Range excludes its maximum, so every index can be picked. The two branches below
        // narrow the choice to one half.
        var newPos = rerollPositions[UnityEngine.Random.Range(0, rerollPositions.Length)];

        if (doubleDieNum == 1)
        {
            newPos = rerollPositions[UnityEngine.Random.Range(0, rerollPositions.Length / 2)];
        }

        else if (doubleDieNum == 2)
        {
            newPos = rerollPositions[UnityEngine.Random.Range(rerollPositions.Length / 2, rerollPositions.Length)];
        }

        // The first float ignores the random pick. It goes to index 0, or index 3 for the second
        // die.
        if (firstRoll)
        {
            newPos = rerollPositions[0];
            if (doubleDieNum == 2)
            {
                newPos = rerollPositions[3];
            }

        }

        var t = 0f;
        // The Lerp starts from the current position each frame, and t keeps growing, so the move
        // eases in and reaches the target once t hits 1. At 60 fps t grows by about 0.00067 per
        // frame, and five times faster for mods 1, 3 and 4. The loop ends within 0.5 units of the
        // target.
        while (Vector3.Distance(transform.position, newPos) > 0.5f)
        {
            transform.position = Vector3.Lerp(transform.position, newPos, t);
            if (enemyData._Data.SpecialModNum == 1 || enemyData._Data.SpecialModNum == 3 || enemyData._Data.SpecialModNum == 4)
                t += .04f * Time.deltaTime * 5;
            else t += 0.04f * Time.deltaTime;
            yield return null;
        }

        // On the first float, die one waits 3 s longer before becoming dangerous and spinning.
        if (firstRoll && doubleDieNum == 1)
        {

            yield return new WaitForSeconds(3f);
        }

        // The die turns dangerous before it spins, so contact hurts from here until it settles.
        hurtPlayerLayerObj.SetActive(true);
        mat.SetColor("_Glow", redColor);
        dontHurtPlayerOnTouch = false;

        // Angular drag is zeroed so the spin does not decay during rerollTimeWait. It is restored
        // after the wait.
        var oldDrag = rBody.angularDrag;
        rBody.angularDrag = 0f;
        var randTorque = new Vector3(UnityEngine.Random.Range(500000, 1000000), UnityEngine.Random.Range(500000, 1000000),
            UnityEngine.Random.Range(500000, 1000000));
        rBody.AddTorque(randTorque);
        yield return new WaitForSeconds(rerollTimeWait);
        // Position is released first. Then clearing isRolling lets Update push the die on its next
        // frame.
        rBody.constraints = RigidbodyConstraints.None;
        isRolling = false;
        rBody.angularDrag = oldDrag;
        yield return null;
    }

    private IEnumerator EntranceAnim()
    {
        // The die starts 30 units above the spawn, along its local up. It then descends to 3 units
        // above the spawn.
        rBody.constraints = RigidbodyConstraints.FreezePosition;
        transform.position += (transform.up * 30);
        var newPos = (startingPos + (transform.up * 3));
        while (Vector3.Distance(transform.position, newPos) > 0.5f)
        {
            // At 60 fps the factor is about 0.04, so each frame covers about 4% of the remaining
            // distance. Closing 27 units down to 0.5 takes about 100 frames.
            transform.position =
                    Vector3.Lerp(transform.position, newPos, 0.04f * Time.deltaTime * 59f)
                ;
            yield return null;
        }

        var t = 0f;
        while (t < introSpinTime)
        {
            // Fixed spin rates of 200, 700 and 500 degrees per second on each local axis.
            transform.Rotate(200 * Time.deltaTime, 700 * Time.deltaTime, 500 * Time.deltaTime);
            yield return null;
            t += Time.deltaTime;
        }

        // isRolling is still true at this point, so Update stays idle until FloatAnim finishes.
        isIntro = false;
        StartCoroutine(FloatAnim());
        yield return null;
    }

    private IEnumerator DeathAnim()
    {
        // Kinematic mode stops physics from disturbing the scripted move and spin. The die is made
        // harmless for the whole sequence.
        rBody.isKinematic = true;
        dontHurtPlayerOnTouch = true;
        mat.SetColor("_Glow", blueColor);
        hurtPlayerLayerObj.SetActive(false);
        var newPos = (startingPos + (Vector3.up * 3));
        // Settles to within 0.1 units, a tighter stop than the 0.5 used by the float moves.
        while (Vector3.Distance(transform.position, newPos) > 0.1f)
        {
            transform.position =
                    Vector3.Lerp(transform.position, newPos, 0.04f * Time.deltaTime * 59f)
                ;
            yield return null;
        }

        Instantiate(chargeEffect, transform.position, Quaternion.identity);
        CameraController.Get.winShake = true;
        var t = 0f;
        while (t < deathSpinTime)
        {
            // Rates scale with elapsed time, so at t = 3 they reach 600, 2100 and 1500 degrees per
            // second.
            transform.Rotate(200 * Time.deltaTime * t, 700 * Time.deltaTime * t, 500 * Time.deltaTime * t);
            yield return null;
            t += Time.deltaTime;
        }

        Instantiate(boomEffect, transform.position, Quaternion.identity);
        // Runs BossDeath before Destroy. The glow and hurt layer are returned to their red, active
        // state first.
        enemyData.BossDeath();
        mat.SetColor("_Glow", redColor);
        hurtPlayerLayerObj.SetActive(true);
        Destroy(gameObject);
        yield return null;
    }

    private void OnApplicationQuit()
    {
        // redColor is the value read in Awake, so this puts _Glow back to what it was before Awake
        // turned it blue.
        mat.SetColor("_Glow", redColor);
    }
}
