/*
 * Timed fire-dash hit zone spawned for one player. Activate stores the player number and that
 * player's passive abilities, starts a looping sound, and starts a coroutine that enables the box
 * trigger, particles and damage after Offset seconds, then winds them down and destroys the
 * object. While damage is on, each enemy entering is handled once: bosses and reapers take direct
 * damage, every enemy gets the fire-dash passive, jars are smashed and layer-15 objects receive an
 * explosion force.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ParticlePlayground;
using Shrines;
using Enemies;

public class Dash_Fire_Attack : MonoBehaviour {

    public ParticlePlayground.PlaygroundParticlesC _Particles;

    public float Offset = 0.25f;
    public float Duration = 3.0f;
    private bool canDamage = false;
    private PassiveAbilitiesPlayer passiveAbilities;

    /// <summary>
    /// Enemies already handled in this activation, so re-entering the trigger does not hit twice.
    /// EndAttack empties it.
    /// </summary>
    private List<EnemyData> enemiesAttacked;

    private int playerNum;

    public void Activate(int num) {
        playerNum = num;
        passiveAbilities = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.GetComponent<PassiveAbilitiesPlayer>();
        enemiesAttacked = new List<EnemyData>();
        AudioHQ.instance.Play_SX_Tutorial_Flamethrower_Loop(gameObject);
        StartCoroutine(waitStop());
    }

    /// <summary>
    /// With the defaults Offset 0.25 and Duration 3: active at 0.25 s, sound stops at 2.25 s,
    /// emission and damage stop at 3.25 s, and the object is destroyed at 4.25 s.
    /// </summary>
    private IEnumerator waitStop() {
        yield return new WaitForSeconds(Offset);
        CameraController.Get.swordShake = true;
        ControllerRumble.Get.AddRumble(0.1f, new Vector2(0.5f, 0.5f), 0.0f, 0.0f);
        GetComponent<BoxCollider>().enabled = true;
        _Particles.emit = true;
        canDamage = true;
        yield return new WaitForSeconds(Duration - 1.0f);
        AudioHQ.instance.Stop_SX_Tutorial_Flamethrower_Loop(gameObject);
        yield return new WaitForSeconds(1.0f);
        _Particles.emit = false;
        canDamage = false;
        yield return new WaitForSeconds(1.0f);
        Destroy(this.gameObject);
    }

    public void EndAttack() {
        if (enemiesAttacked != null) {
            enemiesAttacked.Clear();
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (!canDamage) { return; }

        EnemyData enemy = other.GetComponent<EnemyData>();
        BossPiece bossPiece = other.GetComponent<BossPiece>();

        Vector3 newPos = other.transform.position;
        newPos.y = PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.position.y;

        if (bossPiece)
        {
            // A boss piece redirects the hit to its boss's EnemyData, so every piece of one boss
            // shares a single list entry.
            enemy = bossPiece.bossData;
        }
        
        if (enemy)
        {
            if (SearchEnemyList(enemy))
            {
                return;
            }

            if (enemy.isBoss || enemy.isReaper) {
                // One thirtieth of max health, truncated, so HealthMax 300 deals 10.
                enemy.DoDamage((int)(enemy.HealthMax / 30.0f), 0, "Sword", Vector3.zero, false);
            }
            CameraController.Get.swordShake = true;
            enemiesAttacked.Add(enemy);

            passiveAbilities.DoPassive_FireDash(enemy);

        }
        else if (other.gameObject.GetComponent<JarHealth>())
        {
            other.gameObject.GetComponent<JarHealth>().Smash(true);
        }
        else if (other.gameObject.layer == 15)
        {
            // Force is Damage * 10 capped at 1000 (Damage 50 gives 500, Damage 150 gives 1000),
            // centred one unit above this object with radius 4.
            other.gameObject.GetComponent<Rigidbody>().AddExplosionForce(Mathf.Min(1000.0f, PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage * 10.0f), transform.position - Vector3.down, 4.0f);
        }
    }

    private bool SearchEnemyList(EnemyData enemy)
    {
        foreach (EnemyData e in enemiesAttacked)
        {
            if (e == enemy)
            {
                return true;
            }
        }

        return false;
    }
}
