/*
 * A short-lived pooled shotgun hit area. Setup caches the firing player's stats and passive
 * abilities and clears the hit list. Initialize returns the object to the pool after 0.25 seconds.
 * While it exists, non-player triggers are handled: each enemy is damaged and knocked back once, a
 * boss takes at most one hit, jars are smashed, and projectiles are removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShotgunBlast : MonoBehaviour, DralaVia.Pooling.iPoolable
{
    PassiveAbilitiesPlayer passiveAbilities;

    List<GameObject> enemiesAttacked;
    bool hasHitBuilderBoss;
    int playerNum;


    /// <summary>
    /// These defaults of 1 apply only until Setup overwrites them from the player manager.
    /// </summary>
    private float damage = 1;
    private float knockbackForce = 1;
    private float chargeDamage = 1;

    public void Setup(int num, float damageRatio)
    {
        playerNum = num;

        // Recreated on each Setup, so a reused pooled blast starts with no remembered targets.
        enemiesAttacked = new List<GameObject>();

        damage = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage;
        // The hit value is the player's ChargeDamage scaled by the ability ratio, e.g. 10 × 0.5 =
        // 5. The unscaled Damage is kept for the passive effects.
        chargeDamage = PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeDamage * damageRatio;
        knockbackForce = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Knockback;

        passiveAbilities = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.GetComponent<PassiveAbilitiesPlayer>();

        // Reset per use for the same reason as the hit list.
        hasHitBuilderBoss = false;
    }

    public void Initialize()
    {
        Invoke("Finish", 0.25f);
    }

    public void Deactivate()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Player")
        {
            EnemyData isEnemy = other.GetComponent<EnemyData>();
            EnemyMover enemyM = other.GetComponent<EnemyMover>();
            BossPiece isBossPiece = other.GetComponent<BossPiece>();

            AnimalPoof tail = other.GetComponent<AnimalPoof>();
            // Tail poofs happen apart from the branches below, so an object can both poof and be
            // handled as an enemy.
            if (tail)
            {
                tail.Poof();
            }

            if (isEnemy)
            {
                // Stops an enemy from being hit twice by one blast when several of its colliders
                // enter the trigger.
                if (SearchEnemyList(other.gameObject))
                    return;

                CameraController.Get.swordShake = true;

                ControllerRumble.Get.AddRumble(0.2f, new Vector2(1, 1), 0, 0);

                enemiesAttacked.Add(other.gameObject);
                isEnemy.DoDamage(chargeDamage, 0, "Ranged", other.transform.position - other.transform.up * 0.5f, false);

                Quaternion rot = Quaternion.Euler(-90, base.transform.eulerAngles.y, 0);

                if (enemyM)
                    enemyM.Knockback(knockbackForce, PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.forward, 0.3f, playerNum);

                passiveAbilities.DoPassives_Blast(enemyM, damage, isEnemy, true);
            }
            else if (isBossPiece)
            {
                // Pieces are keyed by their shared bossData object, so every piece of one boss
                // counts as one target.
                if (SearchEnemyList(isBossPiece.bossData.gameObject))
                    return;

                if (hasHitBuilderBoss)
                    return;

                enemiesAttacked.Add(isBossPiece.bossData.gameObject);
                // Damage is sent and the boss is recorded even if the piece is invincible; shake,
                // rumble and hasHitBuilderBoss apply only to a hit that can land.
                isBossPiece.DoDamage(chargeDamage, 0, "Ranged", false);
                if (!isBossPiece.isInvincible)
                {
                    CameraController.Get.swordShake = true;
                    ControllerRumble.Get.AddRumble(0.2f, new Vector2(1, 1), 0, 0);
                    hasHitBuilderBoss = true;
                    Quaternion rot = Quaternion.Euler(-90, base.transform.eulerAngles.y, 0);
                }
            }
            else if (other.gameObject.GetComponent<JarHealth>())
            {
                other.gameObject.GetComponent<JarHealth>().Smash(true);
            }
            else if (other.gameObject.GetComponent<Projectile>() || other.gameObject.layer == 21)
            {
                // Objects carrying a PoolID go back to the pool; others are destroyed outright.
                if (other.gameObject.GetComponent<DralaVia.Pooling.PoolID>())
                    DralaVia.Pooling.ObjectPoolingManager.instance.Destroy(other.gameObject);
                else
                    Destroy(other.gameObject);
            }
        }
    }

    /// <summary>
    /// Linear search by reference; the list holds at most one entry per target hit by this blast.
    /// </summary>
    bool SearchEnemyList(GameObject enemy)
    {
        for (int i = 0; i < enemiesAttacked.Count; i++)
        {
            if (enemiesAttacked[i] == enemy)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Called by the Invoke scheduled in Initialize and returns this blast to the pool, not
    /// destroying it.
    /// </summary>
    void Finish()
    {
        DralaVia.Pooling.ObjectPoolingManager.instance.Destroy(this.gameObject);
    }
}
