/*
 * Applies on-hit status effects (slow, stun, burn, shock, weakness, exploding) from a player to an
 * enemy, based on flags read from that player's manager in PlayersManagementSystem. Setup must run
 * first, since playerNum picks the manager and is passed to every effect. DoPassives rolls a
 * chance for each owned passive, while the AoE, Dash, Blast and Thorns variants apply each owned
 * effect without a roll. All entry points route through the private Slow, Stun, Burn, Shock,
 * Weakness and Exploding helpers, which forward to EnemyMover, EnemyData or the enemy's controller
 * components.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveAbilitiesPlayer : MonoBehaviour
{
    /// <summary>
    /// Player index, used to look up the player's manager and passed to each effect call.
    /// </summary>
    private int playerNum;
    /// <summary>
    /// Per-passive roll multipliers: each starts at 1, rises by 1 on every failed roll and returns
    /// to 1 when its passive triggers, so the odds keep growing until a success.
    /// </summary>
    private float counter_Slow = 1;
    private float counter_Stun = 1;
    private float counter_Burn = 1;
    private float counter_Shock = 1;
    private float counter_Weakness = 1;
    private float counter_Exploding = 1;

    public void Setup(int num)
    {
        playerNum = num;
    }

    /// <summary>
    /// No status effect reaches a boss. Effects only reach enemies whose shield object exists and
    /// is currently inactive.
    /// </summary>
    public void DoPassives(EnemyMover EM, float damageDone, EnemyData ED, bool doShock)
    {
        if (ED && ED.isBoss)
            return;

        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum))
        {
            // Starts at 100 so that, before any roll, it can never pass a check against a chance
            // below 100.
            int temp = 100;

            if (ED  && ED._InvulnerableShield != null && !ED._InvulnerableShield.activeInHierarchy)
            {
                if(PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSlowPassive)
                {
                    // Reseeds Unity's shared random generator from the current clock ticks; this
                    // happens only when the slow passive is owned, before the rolls below.
                    Random.seed = (int)System.DateTime.Now.Ticks;
                    temp = Random.Range(0, 100);

                    // Random.Range(0, 100) returns 0 to 99, so the chance is 3 × counter × Luck
                    // percent. With Luck 1, the first roll needs temp < 3 (3%); after four misses
                    // the counter is 5 and it needs temp < 15 (15%).
                    if (temp < 3 * counter_Slow * PlayersManagementSystem.instance.GetPlayerManager(playerNum).Luck)
                    {
                        Slow(EM, 5, 0.75f, ED);
                        counter_Slow = 1;
                    }
                    else
                        counter_Slow += 1;
                }
                if(PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasStunPassive)
                {
                    temp = Random.Range(0, 100);

                    if (temp < 3 * counter_Stun * PlayersManagementSystem.instance.GetPlayerManager(playerNum).Luck)
                    {
                        Stun(EM, 3, ED);
                        counter_Stun = 1;
                    }
                    else
                        counter_Stun += 1;
                }
                if(PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBurnPassive)
                {
                    temp = Random.Range(0, 100);

                    if (temp < 3 * counter_Burn * PlayersManagementSystem.instance.GetPlayerManager(playerNum).Luck)
                    {
                        // Burn deals a third of the player's Damage for 3; with Damage 30 that is
                        // 10.
                        Burn(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage / 3f, 3);
                        counter_Burn = 1;
                    }
                    else
                        counter_Burn += 1;
                }
                if(PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShockPassive)
                {
                    temp = Random.Range(0, 100);

                    if (temp < 3 * counter_Shock * PlayersManagementSystem.instance.GetPlayerManager(playerNum).Luck)
                    {
                        // Shock deals half of Damage with a chain count of 2.
                        Shock(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage / 2f, 2);
                        counter_Shock = 1;
                    }
                    else
                        counter_Shock += 1;
                }
                if(PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasWeaknessPassive)
                {
                    temp = Random.Range(0, 100);

                    if (temp < 3 * counter_Weakness * PlayersManagementSystem.instance.GetPlayerManager(playerNum).Luck)
                    {
                        Weakness(ED, 3);
                        counter_Weakness = 1;
                    }
                    else
                        counter_Weakness += 1;
                }
                if(PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasExplodingPassive)
                {
                    temp = Random.Range(0, 100);

                    if (temp < 3 * counter_Exploding * PlayersManagementSystem.instance.GetPlayerManager(playerNum).Luck)
                    {
                        Exploding(ED, 3);
                        counter_Exploding = 1;
                    }
                    else
                        counter_Exploding += 1;
                }
            }
        }
    }

    /// <summary>
    /// An enemy with an EnemyMover is stunned through it. Otherwise a DiglettEnemyController on the
    /// EnemyData object is stunned and the method ends.
    /// </summary>
    private void Stun(EnemyMover EM, float time, EnemyData ED)
    {
        if (EM != null)
        {
            EM.Stun(time, true, playerNum);
        }
        else if (ED && ED.gameObject && ED.gameObject.activeInHierarchy && ED.gameObject.GetComponent<DiglettEnemyController>())
        {
            ED.gameObject.GetComponent<DiglettEnemyController>().Stun(time, true, playerNum);
            return;
        }

        // After a mover stun, the first matching attack component has its attack interrupted. The
        // early returns mean at most one of the three flags is set.
        if (EM && EM.gameObject && EM.gameObject.activeInHierarchy && EM.gameObject.GetComponent<ChargeEnemyAttack>())
        {
            EM.gameObject.GetComponent<ChargeEnemyAttack>().interruptAttack = true;
            return;
        }
        if (EM && EM.gameObject && EM.gameObject.activeInHierarchy && EM.gameObject.GetComponent<AutomatonEnemyAttack>())   //Drillers
        {
            EM.gameObject.GetComponent<AutomatonEnemyAttack>().interruptAttack = true;
            return;
        }
        if (EM && EM.gameObject && EM.gameObject.activeInHierarchy && EM.gameObject.GetComponent<InfectedEnemyAttackController>()) //Sludge/Tanks
        {
            EM.gameObject.GetComponent<InfectedEnemyAttackController>().interruptAttack = true;

            return;
        }
    }

    /// <summary>
    /// Pushes the enemy along this component's own forward direction, using a fixed 0.3 and the
    /// player index.
    /// </summary>
    private void Knockback(EnemyMover EM, float distance)
    {
        EM.Knockback(distance, transform.forward, 0.3f, playerNum);
    }

    private void Slow(EnemyMover EM, float duration, float percentage, EnemyData ED) //Slow pct show be from 0 to 1. (0.5 = 50% slower)
    {
        if (EM != null)
        {
            EM.Slow(duration, percentage, playerNum);
        }
        else if (ED && ED._Data.Type == Enemies.Enemy.EnemyType.Nugz)
        {
            ED.gameObject.GetComponent<DiglettEnemyController>().Slow(duration, percentage, playerNum);
        }
    }

    private void Burn(EnemyData ED, float damage, float duration)
    {
        ED.Burn(damage, duration, playerNum);
    }

    private void Shock(EnemyData ED, float damage, int chainNum, bool isDash = false)
    {
        // Each shock starts with a new, empty ignore list, so no enemy carries over from an
        // earlier chain.
        List<EnemyData> ignoreList = new List<EnemyData>();

        // The third argument is the inverse of isDash, so dash shocks pass false.
        ED.Shock(damage, chainNum, !isDash, ignoreList, playerNum);
    }

    private void Weakness(EnemyData ED, float duration)
    {
        ED.Weakness(duration, playerNum);
    }

    private void Exploding(EnemyData ED, float duration)
    {
        ED.Exploding(duration, playerNum);
    }

    /// <summary>
    /// Unlike DoPassives, there is no roll or counter: every owned AoE flag applies its effect.
    /// Burn uses AoEDamage / 6 and shock uses AoEDamage / 4 with a chain of 2.
    /// </summary>
    public void DoPassives_AoE(EnemyMover EM, float damageDone, EnemyData ED, bool doShock)
    {
        if (ED && ED.isBoss)
            return;

        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum) && ED && ED._InvulnerableShield != null && !ED._InvulnerableShield.activeInHierarchy)
        {
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoESlow)
            {
                Slow(EM, 5, 0.75f, ED);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEStun)
            {
                Stun(EM, 3, ED);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEBurn)
            {
                Burn(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).AoEDamage / 6f, 3);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEShock)
            {
                Shock(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).AoEDamage / 4f, 2);
            }
        }
    }

    /// <summary>
    /// Each owned dash flag applies without a roll. Burn and shock both use Damage / 6; with Damage
    /// 30 each deals 5, and shock chains 3 with isDash set.
    /// </summary>
    public void DoPassives_Dash(EnemyMover EM, float damageDone, EnemyData ED, bool doShock)
    {
        if (ED && ED.isBoss)
            return;

        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum) && ED && ED._InvulnerableShield != null && !ED._InvulnerableShield.activeInHierarchy)
        {
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashSlow)
            {
                Slow(EM, 5, 0.75f, ED);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashStun)
            {
                Stun(EM, 3, ED);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashBurn)
            {
                Burn(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage / 6f, 3);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashShock)
            {
                Shock(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage / 6f, 3, true);
            }
        }
    }

    /// <summary>
    /// Same pattern as the AoE variant, but scaled from ChargeDamage: burn / 6, shock / 4 with a
    /// chain of 2.
    /// </summary>
    public void DoPassives_Blast(EnemyMover EM, float damageDone, EnemyData ED, bool doShock)
    {
        if (ED && ED.isBoss)
            return;

        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum) && ED && ED._InvulnerableShield != null && !ED._InvulnerableShield.activeInHierarchy)
        {
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastSlow)
            {
                Slow(EM, 5, 0.75f, ED);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastStun)
            {
                Stun(EM, 3, ED);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastBurn)
            {
                Burn(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeDamage / 6f, 3);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastShock)
            {
                Shock(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeDamage / 4f, 2);
            }
        }
    }

    /// <summary>
    /// Does not read the player's manager. It burns any enemy that is not already burning, not a
    /// boss or reaper, and has an inactive shield object.
    /// </summary>
    public void DoPassive_FireDash(EnemyData ED)
    {
        if (ED.isBurning)
            return;

        if (ED)
        {
            if (ED.isBoss || ED.isReaper)
                return;
        }

        if (ED && ED._InvulnerableShield != null && !ED._InvulnerableShield.activeInHierarchy)
        {
            // Burn scales with the enemy's own maximum health: with DebugHealthMax 60 it deals 60
            // / 6 + 1 = 11 for 3.
            Burn(ED, (ED.DebugHealthMax / 6f) + 1, 3);
        }
    }

    /// <summary>
    /// Each owned thorns flag applies without a roll, using the same boss and shield checks as the
    /// other entry points. Burn and shock both use half of Damage; shock chains 2.
    /// </summary>
    public void DoPassive_Thorns(EnemyData ED, EnemyMover EM)
    {
        if (ED && ED.isBoss)
            return;

        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum) && ED && ED._InvulnerableShield != null && !ED._InvulnerableShield.activeInHierarchy)
        {
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSlowThorns)
            {
                Slow(EM, 5, 0.75f, ED);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasStunThorns)
            {
                Stun(EM, 3, ED);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBurnThorns)
            {
                Burn(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage / 2f, 3);
            }
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShockThorns)
            {
                Shock(ED, PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage / 2f, 2);
            }
        }
    }
}
