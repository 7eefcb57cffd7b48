/*
 * Holds run-wide shrine state in static fields. SetShrineList empties the registry and refills the
 * type pool with six types. ShrineObj instances then register themselves in Awake, and SetShrines
 * gives each one a type drawn from the pool without repeats. ShrineEffects and
 * PassiveShrineEffects keep one list per player, indexed 0 and 1, and RedoShrineEffects replays a
 * player's lists onto that player.
 */
using UnityEngine;
using System.Collections.Generic;

using PlayerItems;

namespace Shrines
{
    public static class ShrineManager
    {
        public static ChallengeShrine ActiveChallengeShrine;

        public static List<ShrineType> AvailableShrines = new List<ShrineType>();
        public static List<ShrineObj> Shrines = new List<ShrineObj>();

        public static List<ShrineEffect>[] ShrineEffects = new List<ShrineEffect>[]
        {
            new List<ShrineEffect>(),
            new List<ShrineEffect>()
        };
        public static List<PassiveBonus>[] PassiveShrineEffects = new List<PassiveBonus>[]
        {
            new List<PassiveBonus>(),
            new List<PassiveBonus>()
        };

        /// <summary>
        /// Clearing Shrines here drops any shrine already registered, so this call belongs before
        /// the shrines' Awake.
        /// </summary>
        public static void SetShrineList()
        {
            Shrines.Clear();

            AvailableShrines.Clear();
            ActiveChallengeShrine = null;

            AvailableShrines.Add(ShrineType.Trade);
            AvailableShrines.Add(ShrineType.Regular);
            AvailableShrines.Add(ShrineType.SacrificeH);
            AvailableShrines.Add(ShrineType.SacrificeA);
            AvailableShrines.Add(ShrineType.Gambler);
            AvailableShrines.Add(ShrineType.Challenge);
        }

        public static ShrineType GetShrine()
        {
            // Every call reseeds with the same value, so the draws repeat for a given seed.
            // Variety between calls comes only from the shrinking pool size, for example 6 entries
            // and then 5.
            Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex;
            int rand;
            ShrineType typ;

            rand = Random.Range(0, AvailableShrines.Count);
            typ = AvailableShrines[rand];
            // Removing the pick keeps types unique. With six types, a seventh shrine finds the
            // pool empty, and indexing it throws.
            AvailableShrines.RemoveAt(rand);

            return typ;
        }

        public static void SetShrines()
        {
            for (int i = 0; i < Shrines.Count; i++)
            {
                Shrines[i].SetShrine(GetShrine());
            }
        }

        public static void ClearShrineEffects()
        {
            ShrineEffects[0].Clear();
            PassiveShrineEffects[0].Clear();
            ShrineEffects[1].Clear();
            PassiveShrineEffects[1].Clear();
        }

        public static void RedoShrineEffects(int playerNum)
        {
            for (int i = 0; i < ShrineEffects[playerNum].Count; i++)
            {
                PlayersManagementSystem.instance.GetPlayerManager(playerNum).AddStatBonus(ShrineEffects[playerNum][i].r, ShrineEffects[playerNum][i].add, true);
            }
            for (int i = 0; i < PassiveShrineEffects[playerNum].Count; i++)
            {
                PassiveShrineEffects[playerNum][i].SetPassive();
                PassiveShrineEffects[playerNum][i].ActivatePassive(playerNum);
            }
        }
    }
}
