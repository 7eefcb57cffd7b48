/*
 * Turns armor bonus flags on the player manager for one player number: ClearAllBonuses turns all
 * thirteen off, and each effect method turns exactly one on. Several effect methods then rerun
 * WeaponMasteryCheck with the player's current weapon, and KnightmareEffect reruns
 * KnightmareSpeedSet, so values derived from a flag are recomputed right after it changes. An
 * effect method never clears the other flags, so several can be true together unless
 * ClearAllBonuses runs first. The player number must be one GetPlayerManager accepts and must also
 * index PlayerItemManager.GameData.CurWeapon.
 */
using UnityEngine;
using PlayerData;

namespace PlayerItems 
{
    public static class ArmorBonusEffects
    {
        /// <summary>
        /// All flags are reset before the two recalculations, so both see a player with no armor
        /// bonus at all.
        /// </summary>
        public static void ClearAllBonuses(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBasicEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAmphibiousEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBiongonEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasRamshackleEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasKnightmareEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasCrusaderEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBuccaneerEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSeaPlateEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasVanguardEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasCelticEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasHornedEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasCommonerEffect = false;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasRoninEffect = false;

            // The true argument matches every other WeaponMasteryCheck call in this class; only
            // the flag state differs between calls.
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).WeaponMasteryCheck(PlayerItemManager.GameData.CurWeapon[playerNum], true);
            // Pairs with KnightmareEffect, which sets the flag and then calls this too, so the
            // speed follows the flag whether it is turned on or off.
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).KnightmareSpeedSet();
        }

        /// <summary>
        /// Sets the flag only; nothing is recalculated, so any effect of this bonus has to come
        /// from code that reads the flag when it is needed.
        /// </summary>
        public static void BasicEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBasicEffect = true;
        }

        public static void AmphibiousEffect(int playerNum)
        {
            // The flag is set before the mastery check so the check runs with the bonus already
            // on; Buccaneer, Vanguard, Celtic, Horned and Ronin use the same order.
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAmphibiousEffect = true;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).WeaponMasteryCheck(PlayerItemManager.GameData.CurWeapon[playerNum], true);
        }

        /// <summary>
        /// Like BasicEffect, this and the Ramshackle, Crusader, SeaPlate and Commoner methods only
        /// set their flag.
        /// </summary>
        public static void BiongonEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBiongonEffect = true;
        }

        public static void RamshackleEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasRamshackleEffect = true;
        }

        public static void KnightmareEffect(int playerNum)
        {
            // The flag must be set before KnightmareSpeedSet runs, or the speed would be computed
            // without the bonus.
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasKnightmareEffect = true;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).KnightmareSpeedSet();
        }

        public static void CrusaderEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasCrusaderEffect = true;
        }

        public static void BuccaneerEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBuccaneerEffect = true;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).WeaponMasteryCheck(PlayerItemManager.GameData.CurWeapon[playerNum], true);
        }

        public static void SeaPlateEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSeaPlateEffect = true;
        }

        public static void VanguardEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasVanguardEffect = true;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).WeaponMasteryCheck(PlayerItemManager.GameData.CurWeapon[playerNum], true);
        }

        public static void CelticEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasCelticEffect = true;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).WeaponMasteryCheck(PlayerItemManager.GameData.CurWeapon[playerNum], true);
        }

        public static void HornedEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasHornedEffect = true;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).WeaponMasteryCheck(PlayerItemManager.GameData.CurWeapon[playerNum], true);
        }

        public static void CommonerEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasCommonerEffect = true;
        }

        public static void RoninEffect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasRoninEffect = true;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).WeaponMasteryCheck(PlayerItemManager.GameData.CurWeapon[playerNum], true);
        }
    }
}
