/*
 * Maps trinket key strings to apply and remove handler pairs for one player. SetTrinketEffect
 * subscribes a pair to the TrinketBonus's trinketEffect and removeTrinketEffect delegates, which
 * the bonus later invokes with a player number. Several handlers write the same manager flags as
 * PlayerItemPassives, such as hasDeathPause, hasSuperThorns and hasShieldPassive, so a trinket and
 * a passive of the same kind share one bool. Unlike the passive versions, BigSword here sets
 * absolute sword scales, DashFire also sets DashCounter, and CritOil calls the manager's CritOil
 * method.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PlayerItems
{
    public static class PlayerTrinkets
    {
        
        static Dictionary<string, int> steamStatDictionary;
        
        /// <summary>
        /// An unknown or null Bonus matches no case and subscribes nothing, while TRINKET_NONE
        /// subscribes the empty None handlers, so its delegates are non-null. Since += appends,
        /// repeated calls on one bonus run each handler once per call.
        /// </summary>
        public static void SetTrinketEffect(TrinketBonus mod) {
            switch (mod.Bonus)
            {
                case "TRINKET_PETROCK":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(PetRock);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemovePetRock);
                    break;
                case "TRINKET_BUBBLESHIELD":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(Shield);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveShield);
                    break;
                case "TRINKET_DEATHPAUSE":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(DeathPause);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveDeathPause);
                    break;
                case "TRINKET_SUPERTHORNS":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(SuperThorns);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveSuperThorns);
                    break;
                case "TRINKET_HPREGEN":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(HPRegen);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveHPRegen);
                    break;
                case "TRINKET_SHIELDREGEN":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(ShieldRegen);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveShieldRegen);
                    break;
                case "TRINKET_DASHFIRE":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(DashFire);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveDashFire);
                    break;
                case "TRINKET_BIGSWORD":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(BigSword);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveBigSword);
                    break;
                case "TRINKET_CRITOIL":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(CritOil);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveCritOil);
                    break;

                case "TRINKET_NONE":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(None);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveNone);
                    break;
                case "TRINKET_GUARDSEAL":
                    mod.trinketEffect += new TrinketBonus.TrinketEffect(GuardSeal);
                    mod.removeTrinketEffect += new TrinketBonus.RemoveTrinketEffect(RemoveGuardSeal);
                    break;
            }
        }





        /// <summary>
        /// Empty bodies: invoking the TRINKET_NONE delegates changes no state.
        /// </summary>
        public static void None(int playerNum) { }
        public static void RemoveNone(int playerNum) { }



        /// <summary>
        /// Also empty, so the pet rock trinket changes no player state through these handlers.
        /// </summary>
        public static void PetRock(int playerNum) { }
        public static void RemovePetRock(int playerNum) { }

        public static void GuardSeal(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasGuardSeal = true;
        }
        public static void RemoveGuardSeal(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasGuardSeal = false;
        }

        /// <summary>
        /// Shares hasShieldPassive with the SHIELD passive and, like it, leaves shieldModel as it
        /// is on apply.
        /// </summary>
        public static void Shield(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShieldPassive = true;
        }
        /// <summary>
        /// Hides shieldModel before clearing the shared flag, which also ends a shield granted by
        /// the SHIELD passive.
        /// </summary>
        public static void RemoveShield(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).shieldModel.SetActive(false);
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShieldPassive = false;
        }

        /// <summary>
        /// Writes the same hasDeathPause bool as the DEATHPAUSE passive.
        /// </summary>
        public static void DeathPause(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDeathPause = true;
        }
        public static void RemoveDeathPause(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDeathPause = false;
        }

        public static void SuperThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSuperThorns = true;
        }
        public static void RemoveSuperThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSuperThorns = false;
        }

        public static void HPRegen(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasHPRegen = true;
        }
        public static void RemoveHPRegen(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasHPRegen = false;
        }

        public static void ShieldRegen(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShieldRegen = true;
        }
        public static void RemoveShieldRegen(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShieldRegen = false;
        }

        /// <summary>
        /// Also sets DashCounter to 3 on apply. RemoveDashFire clears only the flag and leaves
        /// DashCounter where it is.
        /// </summary>
        public static void DashFire(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashFire = true;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).DashCounter = 3;
        }
        public static void RemoveDashFire(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashFire = false;
        }

        /// <summary>
        /// Assigns a fixed 1.25 scale instead of multiplying, so applying twice still gives 1.25.
        /// If the BIGSWORD passive has already scaled the sword, this overwrites it: 1.25 becomes
        /// 1.25, not 1.5625.
        /// </summary>
        public static void BigSword(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerController(playerNum).playerSwordParent.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
            PlayersManagementSystem.instance.GetPlayerController(playerNum).playerSwordParentLeft.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBigSword = true;
        }
        /// <summary>
        /// Resets both sword parents to (1,1,1) whatever other scaling is present. A BIGSWORD
        /// passive that is still held loses its 1.25, and its later remove then shrinks the sword
        /// to 0.8.
        /// </summary>
        public static void RemoveBigSword(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerController(playerNum).playerSwordParent.transform.localScale =  new Vector3(1, 1, 1);
            PlayersManagementSystem.instance.GetPlayerController(playerNum).playerSwordParentLeft.transform.localScale = new Vector3(1, 1, 1);
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBigSword = false;
        }

        /// <summary>
        /// Sets hasCritOil before calling CritOil(true), so the flag already reads true during that
        /// call.
        /// </summary>
        public static void CritOil(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasCritOil = true;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).CritOil(true);
        }
        /// <summary>
        /// Clears the flag before CritOil(false), mirroring the apply order.
        /// </summary>
        public static void RemoveCritOil(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasCritOil = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).CritOil(false);
        }
    }
}
