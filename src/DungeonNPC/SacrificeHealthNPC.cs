/*
 * A shrine NPC that takes one health point from the interacting player and grants one random
 * reward, with a matching response line.
 */
using UnityEngine;

namespace DungeonNPC
{
    public class SacrificeHealthNPC : DungeonNPCBase
    {
        public override bool CheckAble()
        {
            // This uses a strict greater-than, so health must be at least 2. The sacrifice then
            // leaves at least 1: health 1 is refused.
            if (PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum).Health - 1 > 0)
            {
                return true;
            }
            return false;
        }

        public override void SelectObject()
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum).LoseHealth_Shrine(1);
            // With range 0-99, 0-9 gives a boss core (10%), 10-29 a rune (20%), 30-69 cores (40%)
            // and 70-99 armor (30%).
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
                GrantArmor();
                endConvo = responseConvo[3];
            }
            animator.SetTrigger(UseAnim);
        }
    }
}
