/*
 * An NPC that sells a random reward for a randomly priced number of cores. Awake sets the price
 * and writes it into the opening line.
 */
using UnityEngine;

namespace DungeonNPC
{
    public class SpendCoresNPC : DungeonNPCBase
    {
        private int Cost;

        protected override void Awake()
        {
            base.Awake();
            // Integer Random.Range excludes 11, so the price is 6 to 10 cores. The price is fixed
            // for this NPC's lifetime.
            Cost = Random.Range(6, 11);
            conversation[0].Dialogue = "I'm out here looking for cores... If you could part with say, " + Cost + " of them, I’d make it worth your while!";
        }

        public override bool CheckAble()
        {
            // Both the check and the payment read player 0's currency, whichever player is
            // interacting.
            if (PlayersManagementSystem.instance.GetPlayerManager(0).Currency - Cost >= 0)
            {
                return true;
            }
            return false;
        }

        public override void SelectObject()
        {
            // Payment is a negative pickup: 8 cores at Cost 8 leaves 0.
            PlayersManagementSystem.instance.GetPlayerManager(0).CurrencyPickup(-Cost);
            // With range 0-99, 0-9 gives a boss core, 10-29 a rune, 30-69 armor (40%) and 70-99
            // health.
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
                GrantArmor();
                endConvo = responseConvo[3];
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
