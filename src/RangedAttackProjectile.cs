/*
 * Moves a projectile forward each frame and destroys it once its lifetime runs out. Trigger
 * contacts with anything not tagged Player decide its fate: walls stop it and spawn a spark, and
 * enemies take damage and hold it in place. Boss pieces take damage and stop it, while jars are
 * smashed without stopping it. Clearing isActive makes every later contact do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Xft;

public class RangedAttackProjectile : MonoBehaviour
{
    public float speed;
    public float lifetime;
    public float damage;
    public float knockbackForce;
    public bool doPassive;
    /// <summary>
    /// Elapsed time since spawn, starting at 0.01 rather than 0, compared against lifetime.
    /// </summary>
    float startTime = 0.01f;
    bool isActive = true;
    public GameObject hitSlime;
    public GameObject hitSpark;
    List<GameObject> enemiesAttackedThisShot;
    XWeaponTrail trail;
    PassiveAbilitiesPlayer passiveAbilities;

    void Awake()
    {
        enemiesAttackedThisShot = new List<GameObject>();
        // Needs at least one child; later uses null-check the trail.
        trail = transform.GetChild(0).GetComponent<XWeaponTrail>();
        passiveAbilities = PlayersManagementSystem.instance.GetPlayerController(0).gameObject.GetComponent<PassiveAbilitiesPlayer>();
    }

    // Update is called once per frame
    void Update()
    {
        startTime += Time.deltaTime;
        if (startTime < lifetime)
        {
            // Movement per second is speed times 59, so speed 0.5 covers 29.5 units a second.
            // After a stopping hit speed is 0, and the projectile rests until its lifetime ends.
            transform.position += speed * transform.forward * Time.deltaTime * 59;
        }
        else
        {
            if (trail)
            {
                trail.Deactivate();
            }
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isActive)
        {
            if (other.gameObject.tag != "Player")
            {
                // Both layer 9 and the Wall tag are required; a Wall-tagged object on another
                // layer falls through to the enemy checks.
                if (other.gameObject.layer == 9 && other.gameObject.tag == "Wall")
                {
                    if (trail)
                    {
                        trail.Deactivate();
                    }
                    speed = 0;
                    isActive = false;
                    Quaternion angle = Quaternion.Euler(-90, transform.eulerAngles.y, 0);
                    Instantiate(hitSpark, transform.position, angle);
                }
                else
                {
                    EnemyData enemyData = other.GetComponent<EnemyData>();
                    EnemyMover enemyMover = other.GetComponent<EnemyMover>();
                    BossPiece bossPiece = other.GetComponent<BossPiece>();
                    if (enemyData)
                    {
                        if (SearchEnemyList(other.gameObject))
                        {
                            return;
                        }
                        // The cast truncates, so a damage of 7.9 deals 7.
                        enemyData.DoDamage((int)damage, 0, "Ranged");
                        Quaternion angle = Quaternion.Euler(-90, transform.eulerAngles.y, 0);
                        Instantiate(hitSlime, transform.position, angle);
                    }
                    else if (bossPiece)
                    {
                        // The boss's own object is looked up, not the piece, so all pieces of one
                        // boss share one entry.
                        if (SearchEnemyList(bossPiece.bossData.gameObject))
                        {
                            return;
                        }
                        speed = 0;
                        isActive = false;
                        bossPiece.DoDamage((int)damage, 0, "Ranged", false);

                        // The projectile stops even when the piece is invincible; only the slime
                        // effect is skipped.
                        if (!(bossPiece.isInvincible))
                        {
                            Quaternion angle = Quaternion.Euler(-90, transform.eulerAngles.y, 0);
                            Instantiate(hitSlime, transform.position, angle);
                        }
                    }
                    else if (other.gameObject.GetComponent<JarHealth>())
                    {
                        other.gameObject.GetComponent<JarHealth>().Smash(true);
                    }
                    // Also reached for jars and for colliders with none of these components, which
                    // leave the projectile flying without its trail.
                    if (trail)
                    {
                        trail.Deactivate();
                    }
                    if (enemyData)
                    {
                        // Parenting makes the stopped projectile follow the enemy until Update
                        // destroys it.
                        transform.parent = enemyData.gameObject.transform;
                        speed = 0;
                        isActive = false;
                    }
                }
                
            }
        }
    }

    bool SearchEnemyList(GameObject enemy)
    {
        // Linear scan comparing object references; an empty list returns false.
        foreach (GameObject i in enemiesAttackedThisShot)
        {
            if (i == enemy)
            {
                return true;
            }
        }
        return false;
    }
}
