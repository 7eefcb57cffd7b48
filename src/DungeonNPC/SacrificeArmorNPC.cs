/*
 * A shrine NPC that takes one shield point from the interacting player and grants one random
 * reward, with a matching response line.
 */
using UnityEngine.Events;
using UnityEngine;

namespace DungeonNPC
{
    public class SacrificeArmorNPC : DungeonNPCBase
    {
        public override bool CheckAble()
        {
            // A player with exactly 1 shield qualifies, which can leave them at 0.
            if (PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum).Shield - 1 >= 0)
            {
                return true;
            }
            return false;
        }

        public override void SelectObject()
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum).LoseShield_Shrine(1);
            // Range 0-99 splits the odds: 0-9 gives a boss core (10%), 10-29 a stat rune (20%),
            // 30-69 cores (40%) and 70-99 health (30%). For example, 25 grants a rune.
            int random = Random.Range(0, 100);
            if (random < 10)
            {
                GrantBossCore();
                endConvo = responseConvo[0];
            }
            else if (random < 30)
            {
                GrantStatRune(playerInteracting.playerNum);
                endConvo = responseConvo[1];
            }
            else if (random < 70)
            {
                GrantCores();
                endConvo = responseConvo[2];
            }
            else
            {
                GrantHealth();
                endConvo = responseConvo[4];
            }
            animator.SetTrigger(UseAnim);
        }
    }
}
