/*
 * Fires a player's charged laser as one hit check at spawn time. Setup must run first to read the
 * player's damage, charge damage, knockback and beam width and to create the hit list. Spawned
 * then calls DetectHits once and destroys the object after its lifetime. DetectHits casts a ray to
 * find the first wall within 50 units, draws the beam to that point, and sphere-casts along it to
 * damage enemies and boss pieces, pop animals, smash jars and remove projectiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBulletLine : MonoBehaviour {
    private PassiveAbilitiesPlayer passiveAbilities = null;
    private List<GameObject> enemiesAttacked = null;
    private int enemyLayer = 0;
    private int wallLayer = 0;
    private int playerNum = 0;
    public LayerMask _MaskLayers;

    //Damage
    private float damage = 1.0f;
    private float knockbackForce = 1.0f;
    private float chargeDamage = 1.0f;

    private bool hasHitBuilderBoss = false;

    public void Setup(int num, float damageRatio)
    {
        playerNum = num;
        // Bits for layers 0, 8 and 17.
        enemyLayer = (1 << 0) | (1 << 8) | (1 << 17);
        // Layer 9 only, value 512; this mask is what stops the beam.
        wallLayer = (1 << 9);
        enemiesAttacked = new List<GameObject>();
        damage = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage;
        // damageRatio scales only the charge damage: 20 × 0.5 gives 10. The passive effects at the
        // end still get the unscaled damage.
        chargeDamage = PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeDamage * damageRatio;
        knockbackForce = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Knockback;
        passiveAbilities = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.GetComponent<PassiveAbilitiesPlayer>();
		GetComponent<LineRenderer>().SetWidth(PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize,PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize);
    }

    public void Spawned(float lifetime)
    {
        DetectHits();
        StartCoroutine(timer(lifetime));
    }

    IEnumerator timer(float lifetime)
    {
        yield return new WaitForSeconds(lifetime);
        Destroy(gameObject);
    }

    void DetectHits()
    {
        //Raycast out, determine Laser size
        float maxTravelDistance = 50;
        RaycastHit hitWall;
        // Triggers count as walls too. If nothing is hit, the beam stays at 50 units.
        if (Physics.Raycast(transform.position, transform.forward, out hitWall, 50f, wallLayer, QueryTriggerInteraction.Collide))
        {
            maxTravelDistance = hitWall.distance;
        }
        //Position effect
        LineRenderer lr = GetComponent<LineRenderer>();
        lr.SetPosition(1, transform.position + (maxTravelDistance * transform.forward));
        PlayersManagementSystem.instance.GetPlayerController(playerNum).abilityManager.LaserVisual(maxTravelDistance);
        //Attack effective area :/
        RaycastHit[] EnemiesInRange = Physics.SphereCastAll(transform.position, PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize, transform.forward, 50f, (int)_MaskLayers, QueryTriggerInteraction.Collide);
        for (int i = 0; i < EnemiesInRange.Length; ++i)
        {
            // With a wall at 12 units, an enemy hit at 15 is skipped.
            if (EnemiesInRange[i].distance > maxTravelDistance) { continue; }
            // Colliders that are present but disabled are skipped; this includes the trigger that
            // is switched off between attacks.
            if (EnemiesInRange[i].transform.GetComponent<Collider>() && !EnemiesInRange[i].transform.GetComponent<Collider>().enabled) { continue; }
            GameObject other = EnemiesInRange[i].transform.gameObject;

            // Hits tagged "Player" are ignored, so the beam never affects players.
            if (other.gameObject.tag != "Player")
            {
                var enemy = other.GetComponent<EnemyData>();
                var mover = other.GetComponent<EnemyMover>();
                var boss = other.GetComponent<BossPiece>();
                var animalPoof = other.GetComponent<AnimalPoof>();

                // Determine if we're hitting an animal
                if (animalPoof)
                {
                    animalPoof.Poof();
                }

                // enemies
                if (enemy)
                {    
                    if (SearchEnemyList(other.gameObject)) { continue; }

                    CameraController.Get.swordShake = true;
                    ControllerRumble.Get.AddRumble(0.2f, new Vector2(1f, 1f));

                    enemiesAttacked.Add(other.gameObject);

                    enemy.DoDamage(chargeDamage, playerNum, "Ranged", EnemiesInRange[i].point, false);

                    if (mover)
                    {
                        // The push follows the player's facing, not the hit point, with a fixed
                        // stun of 0.3.
                        mover.Knockback(knockbackForce, PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.forward, 0.3f, playerNum);
                    }
                    passiveAbilities.DoPassives_Blast(mover, damage, enemy, true);
                }
                // boss pieces
                else if (boss)
                {
                    if (SearchEnemyList(boss.bossData.gameObject)) { continue; }
                    // Once a boss piece that is not invincible has been hit, this return ends the
                    // whole loop, so later entries in the array are not handled.
                    if (hasHitBuilderBoss) { return; }

                    enemiesAttacked.Add(boss.bossData.gameObject);
                    boss.DoDamage(chargeDamage, playerNum, "Ranged", false);

                    if (!boss.isInvincible)
                    {
                        CameraController.Get.swordShake = true;
                        ControllerRumble.Get.AddRumble(0.2f, new Vector2(1f, 1f));

                        hasHitBuilderBoss = true;
                    }
                }
				else if (other.gameObject.GetComponent<JarHealth>())
				{
					other.gameObject.GetComponent<JarHealth>().Smash(true);
				}
                else if (other.gameObject.GetComponent<Projectile>() || other.gameObject.layer == 21)
                {
                    if (other.gameObject.GetComponent<DralaVia.Pooling.PoolID>())
                    {
                        DralaVia.Pooling.ObjectPoolingManager.instance.Destroy(other.gameObject);
                    }
                    else
                    {
                        Destroy(other.gameObject);
                    }
                }
            }
        }
    }

    bool SearchEnemyList(GameObject enemy)
    {
        for(int i = 0; i < enemiesAttacked.Count; ++i)
        {
            if(enemiesAttacked[i] == enemy)
            {
                return true;
            }
        }
        return false;
    }
}
