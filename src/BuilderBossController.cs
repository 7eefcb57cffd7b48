/*
 * Runs a boss fight as a loop of animation-driven phases. An intro animation hands over to an idle
 * loop. When each warning animation ends it calls WarningAnimationEnded, which either picks the
 * next attack (after idle) or starts the matching attack coroutine (after a slam or tower
 * warning). ChooseNextAttack draws Slam or Tower from the shared dungeon seed, caps repeats and
 * starts that attack's warning animation. SlamAttack and TowerAttack move child pieces by hand
 * each frame and leave the boss vulnerable until GoIdle restores invincibility and the idle loop.
 * Die stops any running attack, spawns loot, flings the visible blocks as physics debris and
 * destroys the boss; the current track adds laser or slow-zone extras to the slam.
 */
using System.Collections.Generic;
using Loot;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Random = UnityEngine.Random;

public class BuilderBossController : MonoBehaviour
{
    /// <summary>
    /// Slam must stay the first member, because ChooseNextAttack tests (int)curAttack == 0 for it;
    /// member names must also match the strings that animation events pass to
    /// WarningAnimationEnded.
    /// </summary>
    public enum BuilderBossAttackType
    {
        Slam,
        Idle,
        Tower,
        Intro
    };

    /// <summary>
    /// Set by ChooseNextAttack and read by GoIdle to know which attack object to hide.
    /// </summary>
    private BuilderBossAttackType curAttack;

    public GameObject IdleObj;
    public GameObject SlamObj;
    public GameObject TowerObj;
    public GameObject IntroObj;

    private Animation idleAnim1;
    private Animation slamAnim;
    private Animation towerAnim;
    private Animation introAnim;

    public Transform treasureSpawnLocation;

    /// <summary>
    /// The first eight children of SlamObj, filled in Start; they are lifted and dropped one at a
    /// time.
    /// </summary>
    private GameObject[] slamPieces;

    public GameObject TowerAttackObj;
    public GameObject spiralAttackObj;
    public GameObject spiralFlamesObj;
    public GameObject flamesWarnProjectorParent;
    public GameObject flamesSpinWarnProjectorParent;
    public GameObject slamWarnProjector;
    /// <summary>
    /// The first five children of TowerObj: indices 0 to 3 are corner pieces and index 4 is the
    /// central column that lifts, spins and lowers.
    /// </summary>
    private GameObject[] towerPieces;

    private Vector3[] towerPos;

    [SerializeField] private int slamDamage = 50;
    /// <summary>
    /// Static, so every instance shares one value, and each Start overwrites it with the data
    /// damage.
    /// </summary>
    [SerializeField] public static int fireDamage = 25;

    /// <summary>
    /// Offset for the corner targets: with centerPos at the origin and 10.5, corner 0 goes to
    /// (-10.5, 0, -10.5) and corner 3 to (10.5, 0, 10.5).
    /// </summary>
    public float roomWidth = 10.5f;

    public float attackSpinSpeed = 1f;
    /// <summary>
    /// Scales the lerp and move steps of both attacks; UpgradeBoss raises it to 1.25.
    /// </summary>
    public float speedMultiplier = 1f;
    public float timeBetweenSlams = 0.3f;
    public float timeBeforeReturn = 3f;

    /// <summary>
    /// Starts true, turns false when an attack coroutine begins and is set back to true by GoIdle.
    /// </summary>
    private bool isInvincible = true;

    Vector3 centerPos;

    private EnemyData enemyData;

    /// <summary>
    /// Counts repeats of the same pick; lastAttack uses -1 for none yet, 0 for Slam and 1 for
    /// Tower.
    /// </summary>
    private int attacksInARow;
    private int lastAttack = -1;

    private BuilderBossAttack_Special attackSpecial;
    private Material origMat;
    ArmorGlow armorGlow;

    private bool lazerAttack;
    private bool dirtAttack;

    public bool GetInvicibility()
    {
        return isInvincible;
    }

    void Awake()
    {
        enemyData = GetComponent<EnemyData>();
        attackSpecial = GetComponent<BuilderBossAttack_Special>();
        slamAnim = SlamObj.GetComponent<Animation>();
        idleAnim1 = IdleObj.GetComponent<Animation>();
        towerAnim = TowerObj.GetComponent<Animation>();
        introAnim = IntroObj.GetComponent<Animation>();
        // Fixed sizes: SlamObj needs at least eight children and TowerObj at least five, or
        // GetChild fails.
        slamPieces = new GameObject[8];
        towerPieces = new GameObject[5];
        towerPos = new Vector3[5];
        for (int i = 0; i < 5; i++)
        {
            towerPieces[i] = TowerObj.transform.GetChild(i).gameObject;
        }

        // The column's starting position anchors the arena layout: corner targets, slam arcs and
        // the tower's lift heights are all measured from it.
        centerPos = towerPieces[4].transform.position;

        towerPos[0] = centerPos + new Vector3(-roomWidth, 0, -roomWidth);
        towerPos[1] = centerPos + new Vector3(roomWidth, 0, -roomWidth);
        towerPos[2] = centerPos + new Vector3(-roomWidth, 0, roomWidth);
        towerPos[3] = centerPos + new Vector3(roomWidth, 0, roomWidth);
        towerPos[4] = centerPos + new Vector3(0, -1.5f, 0);

        // Mountain sets lazerAttack and Coastal sets dirtAttack; both only change what happens
        // after each slam lands.
        if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Mountain)
        {
            lazerAttack = true;
        }
        if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Coastal)
        {
            dirtAttack = true;
        }

        // Cached from one tagged block so DeathAnim can reset every flung block to this shared
        // material; at least one tagged object must be active here, or the chained call throws.
        origMat = GameObject.FindGameObjectWithTag("BuilderBossBlock").GetComponent<Renderer>().sharedMaterial;
        armorGlow = GetComponent<ArmorGlow>();

        // Ambient changes only when the audio singleton exists; Mountain gets the clean ambient
        // back instead of the boss ambient.
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Stop_SX_Ambient_Clean();
            if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Mountain)
            {
                AudioHQ.instance.Play_SX_Ambient_Clean();
            }
            else
            {
                AudioHQ.instance.Play_SX_Boss_Builder_Ambient();
            }
            AudioHQ.instance.Play_SX_Boss_Builder_Spawn(this.gameObject);
        }
    }

    void Start()
    {
        // Slam and fire damage both come from the same data value, and each slam piece's hit
        // detector gets its copy below.
        slamDamage = enemyData._Data.Damage;
        fireDamage = enemyData._Data.Damage;

        for (int i = 0; i < 8; i++)
        {
            slamPieces[i] = SlamObj.transform.GetChild(i).gameObject;
            slamPieces[i].GetComponent<BossSlamHitDetector>().damage = slamDamage;
        }
    }

    /// <summary>
    /// The loops read these fields every frame, so an upgrade during an attack takes effect on the
    /// next frame.
    /// </summary>
    public void UpgradeBoss()
    {
        speedMultiplier = 1.25f;
        timeBetweenSlams = 0.3f;
        attackSpinSpeed = 1.38f;
        armorGlow.StartGlow();
    }

    /// <summary>
    /// Animation callback keyed by enum name: Idle leads to a new choice, Slam and Tower start the
    /// real attack, and Intro hands over to the idle loop. Any other string does nothing.
    /// </summary>
    public void WarningAnimationEnded(string attack)
    {
        if (attack.Equals(BuilderBossAttackType.Idle.ToString()))
        {
            idleAnim1.Stop();
            IdleObj.SetActive(false);
            ChooseNextAttack();
        }
        else if (attack.Equals(BuilderBossAttackType.Slam.ToString()))
        {
            slamAnim.Stop();
            Attack(BuilderBossAttackType.Slam);
        }
        else if (attack.Equals(BuilderBossAttackType.Tower.ToString()))
        {
            towerAnim.Stop();
            Attack(BuilderBossAttackType.Tower);
        }
        else if (attack.Equals(BuilderBossAttackType.Intro.ToString()))
        {
            introAnim.Stop();
            IntroObj.SetActive(false);
            IdleObj.SetActive(true);
            idleAnim1.Play();
        }

    }

    private void ChooseNextAttack()
    {
        // Choose Rand Attack
        int tempRandVar = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
        Random.seed = tempRandVar;
        Random.seed = tempRandVar;
        // Integer Range excludes the max, so t is 0 (Slam) or 1 (Tower).
        int t = Random.Range(0, 2);
        switch (t)
        {
            case 0:
                curAttack = BuilderBossAttackType.Slam;
                break;
            case 1:
                curAttack = BuilderBossAttackType.Tower;
                break;
        }

        // Check if attack was done twice
        if (lastAttack == 0 && (int)curAttack == 0)
        {
            attacksInARow++;
        }
        else if (lastAttack == 1 && curAttack == BuilderBossAttackType.Tower)
        {
            attacksInARow++;
        }
        else
        {
            attacksInARow = 0;
        }

        //If attack was done twice then pick another attack
        if (attacksInARow >= 2)
        {
            attacksInARow = 0;
            if ((int)curAttack == 0)
            {
                curAttack = BuilderBossAttackType.Tower;
                lastAttack = 1;
            }
            else if (curAttack == BuilderBossAttackType.Tower)
            {
                curAttack = BuilderBossAttackType.Slam;
                lastAttack = 0;
            }
        }

        // Special Enemy applied: always do the Slam Attack
        if (enemyData._Data.SpecialModNum == 1)
        {
            curAttack = BuilderBossAttackType.Slam;
        }

        //Start the attacks Animation Warning
        switch (curAttack)
        {
            case BuilderBossAttackType.Slam:
                SlamObj.SetActive(true);
                slamAnim.Play();
                lastAttack = 0;
                break;
            case BuilderBossAttackType.Tower:
                TowerObj.SetActive(true);
                towerAnim.Play();
                lastAttack = 1;
                break;
        }
    }

    /// <summary>
    /// Hides the finished attack and restarts idle; the idle animation's end leads back to
    /// ChooseNextAttack, closing the loop.
    /// </summary>
    void GoIdle()
    {
        isInvincible = true;
        switch (curAttack)
        {
            case BuilderBossAttackType.Slam:
                SlamObj.SetActive(false);
                break;
            case BuilderBossAttackType.Tower:
                TowerObj.SetActive(false);
                break;
        }
        IdleObj.SetActive(true);
        idleAnim1.Play();
    }

    void Attack(BuilderBossAttackType attack)
    {
        switch (attack)
        {
            case BuilderBossAttackType.Slam:
                StartCoroutine(SlamAttack());
                break;
            case BuilderBossAttackType.Tower:
                StartCoroutine(TowerAttack());
                break;
        }
    }

    /// <summary>
    /// Each of the eight pieces in turn is lifted 3 units, sent to the landing spot of a randomly
    /// chosen player and smashed down. After the last piece and timeBeforeReturn, all pieces lerp
    /// back to their starting positions.
    /// </summary>
    private IEnumerator SlamAttack()
    {
        isInvincible = false;
        Vector3[] originalSlamPos = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            originalSlamPos[i] = slamPieces[i].transform.position;

            GameObject curPiece = slamPieces[i];

            slamWarnProjector.SetActive(true);
            // The player is chosen once per piece; the warning projector follows that player
            // during the lift and then freezes on the landing spot.
            int playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();
            Vector3 pickUpPosition = curPiece.transform.position + transform.up*3f;
            while (Vector3.Distance(curPiece.transform.position, pickUpPosition) > 0.1f)
            {
                // A factor of 0.1 * deltaTime * 59 covers about 10% of the remaining distance per
                // frame at 59 fps, so motion eases out; the loop ends within 0.1 units.
                curPiece.transform.position = Vector3.Lerp(curPiece.transform.position, pickUpPosition, 0.1f * Time.deltaTime * 59f * speedMultiplier);
                slamWarnProjector.transform.position = new Vector3(
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position.x, 
                    slamWarnProjector.transform.position.y, 
                    PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position.z);
                yield return null;
            }
            // The piece can hurt only between the end of its lift and its landing.
            curPiece.GetComponent<BossSlamHitDetector>().canHurtPlayer = true;

            // Landing spot captured now at height 1, so the player can still step away during the
            // flight.
            Vector3 playersPosition = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.position;
            playersPosition.y = 1;

            float startingHeight = curPiece.transform.position.y;
            Vector3 curPiece2dPos = new Vector3(curPiece.transform.position.x, playersPosition.y, curPiece.transform.position.z);
            // The loop ends within 0.2 units of the landing spot.
            while (Vector3.Distance(curPiece.transform.position, playersPosition) > 0.2f)
            {
                slamWarnProjector.transform.position = new Vector3(playersPosition.x, slamWarnProjector.transform.position.y, playersPosition.z);

                float distanceToGo = Vector3.Distance(new Vector3(centerPos.x, 0, centerPos.z), new Vector3(playersPosition.x, 0, centerPos.z));

                float posY = startingHeight;
                curPiece2dPos = new Vector3(curPiece.transform.position.x, playersPosition.y, curPiece.transform.position.z);
                // posY restarts from startingHeight each frame, so while the piece is farther than
                // half the center-to-player distance it stays about level. Example: a player 8
                // units from center gives level flight until within 4 units, then straight
                // MoveTowards down to the target.
                if (Vector3.Distance(curPiece2dPos, playersPosition) > Vector3.Distance(centerPos, playersPosition)/2f)
                {
                    posY += 0.8f * Time.deltaTime*59f;
                    curPiece.transform.position = Vector3.MoveTowards(curPiece.transform.position, playersPosition, 0.8f * Time.deltaTime * 59f);
                    curPiece.transform.position = new Vector3(curPiece.transform.position.x, posY, curPiece.transform.position.z);
                }
                else
                {
                    curPiece.transform.position = Vector3.MoveTowards(curPiece.transform.position, playersPosition, 0.8f * Time.deltaTime * 59f);
                }
                yield return null;
            }
            if(AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_Boss_Builder_BlockSmash(slamPieces[i].gameObject);
            }
            Instantiate(Resources.Load("Effects/Slam Boss Smoke Ring"), new Vector3(curPiece.transform.position.x, 0.31f, curPiece.transform.position.z), Quaternion.Euler(-90, 0, 0));
            slamWarnProjector.SetActive(false);

            // When piece i lands, the laser on piece i-1 fires, so the first landing fires none.
            if (lazerAttack)
            {
                if (i > 0)
                    slamPieces[i - 1].GetComponentInChildren<pieceLazer>().LazerCast();
            }
            if (dirtAttack)
            {
                Instantiate(Resources.Load("Effects/BuilderSlowZone"), new Vector3(curPiece.transform.position.x, 0, curPiece.transform.position.z), Quaternion.identity);
            }

            // Turned off right after landing, so a resting piece does no damage.
            curPiece.GetComponent<BossSlamHitDetector>().canHurtPlayer = false;

            CameraController.Get.roomShake = true;

            yield return new WaitForSeconds(timeBetweenSlams);
        }
        yield return new WaitForSeconds(timeBeforeReturn);

        bool allPiecesReturned = false;


        // Each frame the lasers are turned off and every piece still more than 0.01 units away
        // lerps home; the loop exits only when all eight are back.
        while (!allPiecesReturned)
        {
            if (lazerAttack)
            {
                for (int i = 0; i < 8; i++)
                {
                    slamPieces[i].GetComponentInChildren<pieceLazer>().LazerOff();
                }
            }

            allPiecesReturned = true;
            for (int i = 0; i < 8; i++)
            {
                GameObject curPiece = slamPieces[i];

                if (Vector3.Distance(curPiece.transform.position, originalSlamPos[i]) > 0.01f)
                {
                    curPiece.transform.position = Vector3.Lerp(curPiece.transform.position, originalSlamPos[i], 0.1f * Time.deltaTime * 59f * speedMultiplier);
                    allPiecesReturned = false;
                }
            }

            yield return null;
        }


        GoIdle();
    }

    /// <summary>
    /// Corners spread to the towerPos targets. The column then rises while the corners sink, fire
    /// warnings show for one second, fire spins for about five seconds, and the column lowers.
    /// Finally the corners return to where this attack found them.
    /// </summary>
    private IEnumerator TowerAttack()
    {
        isInvincible = false;
        bool allPiecesInPlace = false;
        Vector3[] originalTowerPos = new Vector3[4];

        for (int i = 0; i < 4; i++)
        {
            originalTowerPos[i] = towerPieces[i].transform.position;
        }

        while (!allPiecesInPlace)
        {

            allPiecesInPlace = true;
            for (int i = 0; i < 4; i++)
            {
                GameObject curPiece = towerPieces[i];

                // Each corner lerps toward its target until within 0.01 units; allPiecesInPlace
                // stays true only if no corner moved this frame.
                if (Vector3.Distance(curPiece.transform.position, towerPos[i]) > 0.01f)
                {
                    curPiece.transform.position = Vector3.Lerp(curPiece.transform.position, towerPos[i], 0.1f * Time.deltaTime * 59f * speedMultiplier);
                    allPiecesInPlace = false;
                }
            }

            yield return null;
        }

        // Lift Tower
        Vector3 centerAttackPos = centerPos;
        centerAttackPos.y = 2f;

        // The column rises toward y = 2 and each corner sinks by the same distance per frame; for
        // example, a 0.4 rise lowers every corner 0.4.
        while (Vector3.Distance(towerPieces[4].transform.position, centerAttackPos) > 0.1f)
        {
            Vector3 oldPos = towerPieces[4].transform.position;
            towerPieces[4].transform.position = Vector3.MoveTowards(towerPieces[4].transform.position, centerAttackPos, 0.5f * Time.deltaTime * 59f * speedMultiplier);
            float distanceMoved = Vector3.Distance(oldPos, towerPieces[4].transform.position);

            for (int i = 0; i < 4; i++)
            {
                Vector3 displacement = new Vector3(0, distanceMoved, 0);
                towerPieces[i].transform.position -= displacement;
            }

            yield return null;
        }
        Instantiate(Resources.Load("Effects/Slam Boss Smoke Ring"), new Vector3(towerPieces[4].transform.position.x, 0.31f, towerPieces[4].transform.position.z), Quaternion.Euler(-90, 0, 0));
        CameraController.Get.roomShake = true;

        // Show Fire Zone Warning
        flamesWarnProjectorParent.SetActive(true);
        flamesSpinWarnProjectorParent.SetActive(true);

        // Warnings show for one second before the fire object turns on.
        yield return new WaitForSeconds(1);

        // Start Fire
        TowerAttackObj.SetActive(true);
        if(AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Builder_Fire(this.gameObject);
        }
        DieBossTowerAttack.instance.On();
        yield return new WaitForSeconds(1);

        float t = 0;
        // The spin runs about five seconds at attackSpinSpeed * 59 degrees per second: 59 degrees
        // per second by default, about 81 after UpgradeBoss.
        while (t < 5)
        {
            spiralAttackObj.transform.Rotate(new Vector3(0, attackSpinSpeed * Time.deltaTime * 59f, 0));
            towerPieces[4].transform.Rotate(new Vector3(0, attackSpinSpeed * Time.deltaTime * 59, 0));
            spiralFlamesObj.transform.Rotate(new Vector3(0, attackSpinSpeed * Time.deltaTime * 59f, 0));
            yield return null;
            t += Time.deltaTime;
        }

        // End Fire
        TowerAttackObj.SetActive(false);

        // Hide Fire Zone Warning
        flamesWarnProjectorParent.SetActive(false);
        flamesSpinWarnProjectorParent.SetActive(false);
        DieBossTowerAttack.instance.Off();
        yield return new WaitForSeconds(timeBeforeReturn);
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Builder_Fire_Post(this.gameObject);
        }
        // Lower Tower
        centerAttackPos = centerPos;
        centerAttackPos.y = 5f;

        // The column moves toward y = 5 more slowly than it rose, while the corners rise by each
        // frame's step; its rotation is stepped toward identity and snapped to zero after the
        // pause.
        Vector3 oldRot = towerPieces[4].transform.eulerAngles;
        float distToRotate = oldRot.y;
        float distToMove = Vector3.Distance(towerPieces[4].transform.position, centerAttackPos);

        while (Vector3.Distance(towerPieces[4].transform.position, centerAttackPos) > 0.1f)
        {
            Vector3 oldPos = towerPieces[4].transform.position;
            towerPieces[4].transform.position = Vector3.MoveTowards(towerPieces[4].transform.position, centerAttackPos, 0.1f * Time.deltaTime * 59f * speedMultiplier);
            float distanceMoved = Vector3.Distance(oldPos, towerPieces[4].transform.position);
            towerPieces[4].transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, -distToRotate * (distToMove / distanceMoved) * Time.deltaTime*59f * speedMultiplier);

            for (int i = 0; i < 4; i++)
            {
                Vector3 displacement = new Vector3(0, distanceMoved, 0);
                towerPieces[i].transform.position += displacement;
            }

            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        towerPieces[4].transform.eulerAngles = Vector3.zero;

        // The corners lerp back to the positions saved at the start of this attack.
        allPiecesInPlace = false;
        while (!allPiecesInPlace)
        {

            allPiecesInPlace = true;
            for (int i = 0; i < 4; i++)
            {
                GameObject curPiece = towerPieces[i];

                if (Vector3.Distance(curPiece.transform.position, originalTowerPos[i]) > 0.01f)
                {
                    curPiece.transform.position = Vector3.Lerp(curPiece.transform.position, originalTowerPos[i], 0.1f * Time.deltaTime * 59f * speedMultiplier);
                    allPiecesInPlace = false;
                }
            }


            yield return null;
        }
        // Resets the spun objects so the next tower attack starts from zero rotation.
        spiralAttackObj.transform.eulerAngles = new Vector3(0, 0, 0);
        spiralFlamesObj.transform.eulerAngles = new Vector3(0, 0, 0);
        GoIdle();
        yield return null;
    }

    /// <summary>
    /// Loot spawns first. StopAllCoroutines then halts any attack in progress, so its GoIdle never
    /// runs.
    /// </summary>
    public void Die()
    {
        LootManager.SpawnTrinketStand(treasureSpawnLocation.position);
        LootManager.SpawnBossCurrency(treasureSpawnLocation.position);

        StopAllCoroutines();
        StartCoroutine(DeathAnim());
    }

    private IEnumerator DeathAnim()
    {
        if(AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Builder_Death(this.gameObject);
        }
        CameraController.Get.roomShake = true;

        TowerAttackObj.SetActive(false);
        DieBossTowerAttack.instance.Off();

        // Only blocks active in the hierarchy become debris.
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("BuilderBossBlock");
        List<GameObject> activeBlocks = new List<GameObject>();
        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i].activeInHierarchy)
            {
                activeBlocks.Add(blocks[i]);
                ShrapnelManager.Get.AddShrapnel(blocks[i]);
            }
        }
        armorGlow.StopGlow();

        for (int i = 0; i < activeBlocks.Count; i++)
        {
            // Unparenting keeps the block alive when the boss object is destroyed below. The force
            // sends it outward with an upward part between 500 and 1000.
            activeBlocks[i].transform.parent = null;
            Rigidbody r = activeBlocks[i].AddComponent<Rigidbody>();
            activeBlocks[i].AddComponent<BoxCollider>();
            r.AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(0.5f, 1f), Random.Range(-1f, 1f)) * 1000);

            // Resets the block to the material cached in Awake.
            activeBlocks[i].GetComponent<Renderer>().sharedMaterial = origMat;


        }

        // Death is reported to the enemy data before the boss object is destroyed.
        enemyData.BossDeath();
        Destroy(gameObject);

        yield return null;
    }

    /// <summary>
    /// Sound hooks with the same guard as the rest: they play nothing when AudioHQ.instance is
    /// missing.
    /// </summary>
    public void Audio_Idle()
    {
        if(AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Builder_Movement(this.gameObject);
        }
    }
    public void Audio_SlamPrep()
    {
        if(AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Builder_Blocksmash_Lift(this.gameObject);
        }
    }
    public void Audio_FirePrep()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Builder_Fire_Prep(this.gameObject);
        }
    }
}
