/*
 * Spawns and runs a pooled area attack for one player: a trigger collider plus particle effect
 * that damages, stuns and knocks back enemies, damages boss pieces, smashes jars, removes
 * projectiles and spike balls, and pushes physics props. The pool calls Setup once per player,
 * then Initialize on each spawn, which reads the player's AoE stats and scales damage and size;
 * StartAttack then opens the hit window. OnTriggerEnter records each struck enemy or boss in
 * enemiesAttacked so one activation hits it once. When the timer ends the list is cleared and the
 * object goes back to the pool, where Deactivate undoes the scaling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DralaVia.Pooling;

public class PlayerAoeAttack : MonoBehaviour, iPoolable
{
    public float baseDamage = 1.0f;

    public float stunTime = 0.1f;
    public float knockbackForce = 1.0f;
    public bool _Stun = false;

    private int playerNum = 0;
    private PassiveAbilitiesPlayer passiveAbilities = null;
    private List<GameObject> enemiesAttacked = null;

    private int enemyHitMask = 0;

    // All the attack configuration goes in Setup()
    public void Setup(int num)
    {
        playerNum = num;
        passiveAbilities = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.GetComponent<PassiveAbilitiesPlayer>();
        // Bit for layer 8 only, giving the value 256.
        enemyHitMask = 1 << 8;

        // With _Stun off, stunTime is set to 1.0 but never passed on, since OnTriggerEnter sends a
        // stun of 0 unless _Stun is set.
        if (!_Stun)
        {
            stunTime = 1.0f;
        }
        else
        {
            knockbackForce = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Knockback;
        }
    }

    // Values that need to be reset every time the attack object spawns.
    // Basically any code copied from Start() goes in here
    public void Initialize()
    {
        // A fresh list per spawn, so enemies hit by an earlier use of this pooled object can be
        // hit again.
        enemiesAttacked = new List<GameObject>();

        baseDamage = PlayersManagementSystem.instance.GetPlayerManager(playerNum).AoEDamage;
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEDamage)
        {
            baseDamage *= 2.0f;
        }
        // GetComponentsInChildren also returns the root's own ParticleSystem, so the root size is
        // scaled twice: a start size of 2 becomes 2 × 1.25 × 1.35 = 3.375.
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoESize)
        {
            ParticleSystem[] childParticleSystems = GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < childParticleSystems.Length; ++i)
            {
                childParticleSystems[i].startSize *= 1.25f;
            }
            GetComponent<ParticleSystem>().startSize *= 1.35f;
            GetComponent<CapsuleCollider>().radius *= 1.35f;
        }

        // Re-enabled here because OnTimer switches the collider off after each use.
        GetComponent<Collider>().enabled = true;
        GetComponent<ParticleSystem>().Play();
    }

    // Do whatever needs to be done here right before your object is
    // asked to go back into the pool.
    public void Deactivate()
    {
        StopAllCoroutines();

        // Divides out the scaling from Initialize. This holds only if hasAoEDamage and hasAoESize
        // have the same values as at spawn, for example a radius of 1 going 1.35 and back to 1.
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEDamage)
        {
            baseDamage /= 2.0f;
        }
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoESize)
        {
            ParticleSystem[] childParticleSystems = GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < childParticleSystems.Length; ++i)
            {
                childParticleSystems[i].startSize /= 1.25f;
            }
            GetComponent<ParticleSystem>().startSize /= 1.35f;
            GetComponent<CapsuleCollider>().radius /= 1.35f;
        }
    }

    public void EndAttack()
    {
        if (enemiesAttacked != null)
            enemiesAttacked.Clear();
    }

    /// <summary>
    /// Call after Initialize, which turns the collider on. Hits land only during the first 0.05 s
    /// of the coroutine.
    /// </summary>
    public void StartAttack(float onTime)
    {
        StartCoroutine(OnTimer(onTime));
    }

    void OnTriggerEnter(Collider other)
    {
        var enemy = other.GetComponent<EnemyData>();
        var mover = other.GetComponent<EnemyMover>();
        var boss = other.GetComponent<BossPiece>();

        Vector3 hitLocation = other.transform.position;
        // Moving the hit point to the player's height makes the push direction horizontal.
        hitLocation.y = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.position.y;

        // enemies
        if (enemy)
        {
            // The duplicate check comes before damage, so an enemy that re-enters the trigger
            // takes no second hit.
            if (SearchEnemyList(other.gameObject)) { return; }

            CameraController.Get.swordShake = true;
            enemiesAttacked.Add(other.gameObject);
            float stun = 0;
            if (_Stun)
                stun = stunTime;
            enemy.DoDamage(baseDamage, playerNum, "AOE", (hitLocation - PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.position).normalized, knockbackForce, stun, other.transform.position, false);

            if (enemy.gameObject.GetComponent<ChargeEnemyAttack>())
            {
                enemy.gameObject.GetComponent<ChargeEnemyAttack>().interruptAttack = true;
            }
            else if (enemy.gameObject.GetComponent<AutomatonEnemyAttack>())
            {
                enemy.gameObject.GetComponent<AutomatonEnemyAttack>().interruptAttack = true;
            }
            else if (enemy.gameObject.GetComponent<InfectedEnemyAttackController>())
            {
                enemy.gameObject.GetComponent<InfectedEnemyAttackController>().interruptAttack = true;
            }

            if (mover)
            {
                mover.Knockback(knockbackForce, (hitLocation - PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.position).normalized, stun, playerNum);
            }
            var reaper = other.GetComponent<Reaper>();
            if (reaper)
            {
                reaper.Knockback(knockbackForce, (hitLocation - PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.position).normalized, stun);
            }

            passiveAbilities.DoPassives_AoE(mover, baseDamage, enemy, true);
        }
        // boss pieces
        else if (boss)
        {
            // Every piece of one boss shares the same bossData object, so the whole boss takes at
            // most one hit per activation.
            if (SearchEnemyList(boss.bossData.gameObject)) { return; }

            enemiesAttacked.Add(boss.bossData.gameObject);
            boss.DoDamage(baseDamage, playerNum, "AoE", false);

            if (!boss.isInvincible)
            {
                CameraController.Get.swordShake = true;
            }
        }
		else if (other.gameObject.GetComponent<JarHealth>())
		{
			other.gameObject.GetComponent<JarHealth>().Smash(true);
		}
        // projectiles
        else if (other.gameObject.GetComponent<Projectile>() || (other.gameObject.GetComponent<ExplosiveObj>() && !other.gameObject.GetComponent<ExplosiveObj>().justSpawned))
        {
            if (other.GetComponent<PoolID>())
            {
                ObjectPoolingManager.instance.Destroy(other.gameObject);
            }
            else
            {
                Destroy(other.gameObject);
            }
        }
        else if (other.gameObject.GetComponent<SpikeBall>())
        {
            if (other.GetComponent<PoolID>())
            {
                ObjectPoolingManager.instance.Destroy(other.gameObject);
            }
            else if (other.gameObject.GetComponent<SpikeBall>().parentPoolID)
            {
                ObjectPoolingManager.instance.Destroy(other.gameObject.GetComponent<SpikeBall>().parentPoolID.gameObject);
            }
            else
            {
                Destroy(other.gameObject);
            }
        }
        // environment objects
        else if (other.gameObject.layer == 15)
        {
            // Push is AoEDamage × 10, capped at 1000: 40 gives 400 and 150 gives 1000. The origin
            // is one unit above this object, with a radius of 4.
            other.gameObject.GetComponent<Rigidbody>().AddExplosionForce(Mathf.Min(1000.00f, PlayersManagementSystem.instance.GetPlayerManager(playerNum).AoEDamage * 10.0f), transform.position - (Vector3.down), 4.0f);
        }
    }

    bool SearchEnemyList(GameObject enemy)
    {
        foreach (GameObject g in enemiesAttacked)
        {
            if (g == enemy)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Sequence: shake and rumble, hit window of 0.05 s, collider off, wait onTime, clear the hit
    /// list, return to the pool.
    /// </summary>
    IEnumerator OnTimer(float onTime)
    {
        CameraController.Get.swordShake = true;
        ControllerRumble.Get.AddRumble(0.1f, new Vector2(0.5f, 0.5f));

        yield return new WaitForSeconds(0.05f);
        GetComponent<Collider>().enabled = false;
        yield return new WaitForSeconds(onTime);
        EndAttack();
        ObjectPoolingManager.instance.Destroy(gameObject);
    }
}
