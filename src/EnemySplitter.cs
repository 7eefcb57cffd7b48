/*
 * Turns a lethal hit on a slime enemy into two smaller copies while it has splits left, and
 * damages players who stay in contact with it. Split takes the incoming damage and, if that damage
 * would kill the enemy, clones the GameObject twice. Each copy gets half the scale and radius,
 * reduced health and speed, and one fewer split. The copies are registered with any active boss or
 * challenge shrine, and then the original dies. Trigger enter and exit start and stop one damage
 * coroutine per player. StartDontDamageTimer pauses that damage briefly.
 */
using UnityEngine;
using System.Collections;
using Enemies;
using System.Collections.Generic;
using Shrines;
using ParticlePlayground;
using DralaVia.Pooling;

public class EnemySplitter : MonoBehaviour, iPoolable {

    public ParticlePlayground.PlaygroundParticlesC Particle;

    public int damage = 1;

    public int splitNumber = 3;

    /// <summary>
    /// Holds the value splitNumber had in Start, and Deactivate restores it so a reused object gets
    /// its full split count back.
    /// </summary>
    private int baseSplitNum;

    private EnemyData enemyData;

    /// <summary>
    /// Maps a player number to that player's running DamagePlayer coroutine, so there is at most
    /// one per player and it can be stopped on exit.
    /// </summary>
    private Dictionary<int, IEnumerator> damagePlayers = new Dictionary<int, IEnumerator>();

    private int layerMask;

    /// <summary>
    /// Starts true, so Split refuses hits until NoSplitTimer clears it 0.3 seconds after Start, or
    /// until Initialize clears it.
    /// </summary>
    private bool invincible = true;
    private float invincibilityTime = 0.3f;

    private float dontDamageTime = 0.25f;
    private IEnumerator dontDamageTimer;
    private bool dontDamage = false;

	// Use this for initialization
	void Start () {
        StartCoroutine(NoSplitTimer());
        enemyData = GetComponent<EnemyData>();
        layerMask = 512;
        baseSplitNum = splitNumber;
    }

    public void Initialize() {
        invincible = false;
    }

    public void Deactivate() {
        base.StopAllCoroutines();
        splitNumber = baseSplitNum;
    }
	
    public void SetStats() {
        damage = GetComponent<EnemyData>()._Data.Damage;
    }


    /// <summary>
    /// Returns false only while invincible; an ordinary non-lethal hit also returns true. The
    /// material is swapped before the lethal check.
    /// </summary>
    public bool Split(float d, int playerNum, Material mat, string damageType, Vector3 dirToKnockBack, float knockBackForce, float stunTime, bool isCrit)
    {
        if (invincible) {
            return false;
        }

        if (mat)
        {
            GetComponent<Renderer>().sharedMaterial = mat;
        }

        // A split needs the hit to bring Health to zero or below and at least one split left. For
        // example, with Health 2 and d 5 it splits. Setting invincible right away stops a second
        // hit from splitting this enemy again.
        if (splitNumber >= 1 && enemyData.Health - d <= 0)
        {
            splitNumber -= 1;
            invincible = true;

            if (damageType == "Sword" && AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_slime", gameObject);
            }

            if (Particle != null)
            {
                Particle.scatterScale = new Vector3(0.5f, 0.5f, 0.5f);
            }

            // Two children per split; each is an Instantiate copy of this object, so it carries
            // these same components.
            for (int i = 0; i < 2; i++)
            {
                GetComponent<SlimeBullet>().Die();

                GameObject newSlime = Instantiate(gameObject);
                EnemyData newSlimeEnemyData = newSlime.GetComponent<EnemyData>();

                // Expects at least two CapsuleColliders on the copy and enables the first two.
                CapsuleCollider[] newSlimeColliders = newSlime.GetComponents<CapsuleCollider>();
                newSlimeColliders[0].enabled = true;
                newSlimeColliders[1].enabled = true;
                newSlimeEnemyData.enabled = true;
                newSlimeEnemyData.isSplitter = true;
                newSlimeEnemyData.canResetSlimeMats = true;

                // Each child is reported to the spawn manager so the enemy count includes it.
                EnemySpawnManager.instance.EnemyAdded();

                EnemySplitter newSlimeSplitter = newSlime.GetComponent<EnemySplitter>();
                newSlimeSplitter.enabled = true;
                EnemyMover newSlimeEnemyMover = newSlime.GetComponent<EnemyMover>();
                newSlimeEnemyMover.enabled = true;
                newSlimeEnemyMover.Initialize();

                newSlime.GetComponent<SlimeBullet>().disablePassives = true;

                // A child is added to whichever spawner boss, dice boss or active challenge shrine
                // is present, so it counts toward that encounter.
                if (BossLair.instance.spawnerBoss.activeInHierarchy || BossLair.instance.ruinsSpawnerBoss.activeInHierarchy || BossLair.instance.tundraSpawnerBoss.activeInHierarchy)
                {
                    if (SpawnerBoss.instance)
                    {
                        SpawnerBoss.instance.AddMini(newSlime);
                    }
                }

                if (BossLair.instance.dieBoss.activeInHierarchy || BossLair.instance.keepDiceBoss.activeInHierarchy)
                {
                    if (NewDieBossController.instance)
                    {
                        NewDieBossController.instance.AddMini(newSlime);
                    }
                }

                if (ShrineManager.ActiveChallengeShrine != null && ShrineManager.ActiveChallengeShrine.isActive)
                {
                    ShrineManager.ActiveChallengeShrine.AddMini(newSlime);
                }

                // Child health comes from the parent's _Data.Health, not its current Health. A
                // MiniBoss child gets a fifth and any other a third, so a parent value of 30 gives
                // 6 or 10.
                if (newSlimeEnemyData._Data.Modifier == Enemy.EnemyModifier.MiniBoss)
                {
                    newSlimeEnemyData.SetChildHealth(GetComponent<EnemyData>()._Data.Health / 5.0f);
                }
                else
                {
                    newSlimeEnemyData.SetChildHealth(GetComponent<EnemyData>()._Data.Health / 3.0f);
                }
                newSlimeEnemyData.SetDamage(1);
                newSlimeEnemyData.onFireObj.SetActive(false);
                // Children inherit the count that was already decremented. Starting from 3, one
                // slime becomes 2 with 2 splits left, then 4 with 1, then 8 with 0, and those do
                // not split.
                newSlimeSplitter.splitNumber = splitNumber;
                // Speed compounds by 0.75 per generation, so an original speed of 4 becomes 3 and
                // then 2.25.
                newSlimeEnemyMover.Speed = GetComponent<EnemyMover>().originalSpeed * 0.75f;
                newSlimeEnemyMover.originalSpeed = GetComponent<EnemyMover>().originalSpeed * 0.75f;
                newSlimeEnemyMover.radius = GetComponent<EnemyMover>().radius / 2.0f;
                newSlime.transform.localScale = new Vector3(transform.localScale.x / 2.0f, transform.localScale.y / 2.0f, transform.localScale.z / 2.0f);

                // The two children are pushed to opposite sides along the parent's right axis by
                // 0.2 times the parent's scale magnitude.
                if (i == 0)
                {
                    newSlime.transform.position = newSlime.transform.position + transform.right * 0.2f * transform.localScale.magnitude;
                }
                else
                {
                    newSlime.transform.position = newSlime.transform.position - transform.right * 0.2f * transform.localScale.magnitude;
                }

                // Only Sword and AOE hits knock the children back along the hit direction.
                if (damageType.Equals("Sword") || damageType.Equals("AOE"))
                {
                    newSlimeEnemyMover.Knockback(knockBackForce * 1f, dirToKnockBack, stunTime, playerNum);
                }

                newSlimeEnemyMover.ResetPassivesSplitter();
                newSlimeEnemyData.ResetAllPassives(playerNum);
            }


            // The parent dies only after both children exist.
            GetComponent<EnemyData>().Death(isCrit, playerNum, false);
        }

        return true;
    }

    private IEnumerator NoSplitTimer()
    {
        yield return new WaitForSeconds(invincibilityTime);

        invincible = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // While MiniSlimeWait is set, contact deals no damage.
        if (enemyData.MiniSlimeWait) { return; }

        if (other.tag == "Player")
        {
            int playerNum = other.GetComponent<PlayerController>().playerNum;
            IEnumerator running;
            if (damagePlayers.TryGetValue(playerNum, out running))
            {
                StopCoroutine(running);
            }
            // Re-entering replaces the player's coroutine instead of stacking a second one.
            damagePlayers[playerNum] = DamagePlayer(playerNum);
            StartCoroutine(damagePlayers[playerNum]);
        }
        else if (other.gameObject.GetComponent<NugBuddy>())
        {
            NugBuddy.Get.LoseHealth(1.0f);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            int playerNum = other.GetComponent<PlayerController>().playerNum;
            IEnumerator running;
            if (damagePlayers.TryGetValue(playerNum, out running))
            {
                StopCoroutine(running);
                damagePlayers.Remove(playerNum);
            }
        }
    }

    /// <summary>
    /// Deals damage every frame while the player stays in contact, and waits out frames where
    /// dontDamage is set.
    /// </summary>
    private IEnumerator DamagePlayer(int playerNum)
    {
        while (true)
        {
            while (dontDamage) {
                yield return null;
            }

            PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseHealth(damage, gameObject, false);

            yield return null;
        }
    }

    /// <summary>
    /// Each call restarts the timer, so the pause lasts 0.25 seconds from the latest call.
    /// </summary>
    public void StartDontDamageTimer() {
        dontDamage = true;

        if (dontDamageTimer != null) {
            StopCoroutine(dontDamageTimer);
        }

        dontDamageTimer = DontDamageTimer();
        StartCoroutine(dontDamageTimer);

    }

    private IEnumerator DontDamageTimer() {
        yield return new WaitForSeconds(dontDamageTime);

        dontDamage = false;
    }

}
