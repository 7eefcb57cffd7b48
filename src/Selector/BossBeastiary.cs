/*
 * Builds a browsable list of the bosses that the saved player data records as encountered, and
 * shows the selected one's name, zone and description on a stats canvas. Setup calls
 * UpdateEnemies, which hides every boss prefab, keeps those whose name appears in
 * BossesEncountered, and copies them into the inherited objects array. It also fills description
 * and zone lists in the same order, so the inherited curSelection indexes objects, BossZones and
 * BossDescriptions alike. EnterSelect and ChangeShown then read the entry at curSelection. With no
 * encountered bosses, the trigger collider and book model are switched off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayerData;
using UI;

namespace Selector
{
    public class BossBeastiary : ObjectSelect
    {
        public bool OVERRIDEUNLOCKS;

        [Header("Prefabs")]
        public Collider triggerCollider;
        public GameObject BookModel;

        public GameObject[] BossPrefabs;

        [Space]
        [Header("Descriptions")]
        public string[] DescriptionTexts;

        [Header("Enemy UI")]
        [Space]
        public CanvasGroup StatsCanvas;
        public Text BossName;
        public Text BossZone;
        public CanvasGroup Header;
        public GameObject RotateObj;
        public Text Description;

        private bool canReturn;
        private bool show;
        private static Dictionary<string, int> bossStatsLookup;

        /// <summary>
        /// Index i here, in BossDescriptions and, after the copy, in objects and BossZones all
        /// refer to the same boss.
        /// </summary>
        private List<GameObject> EncounteredBosses = new List<GameObject>();
        private List<string> BossZones = new List<string>();
        private List<string> BossDescriptions = new List<string>();

        /// <summary>
        /// UpdateEnemies has to run before objects is read, because it replaces the objects array.
        /// </summary>
        public override void Setup()
        {
            StatsCanvas.gameObject.SetActive(false);
            Header.alpha = 1;

            UpdateEnemies();

            rotateobj = RotateObj;

            // With no encountered bosses the array is empty and objects[0] would throw, so this
            // branch only turns the trigger and book model off.
            if (objects.Length == 0)
            {
                triggerCollider.enabled = false;
                BookModel.gameObject.SetActive(false);
            }
            else
            {
                // Only the first boss is made active; the others stay hidden from the reset in
                // UpdateEnemies.
                objects[0].SetActive(true);
                BookModel.gameObject.SetActive(true);
            }

            curSelection = 0;
        }
        
        //This function searches for what bosses have been encountered and fills the lists
        public void UpdateEnemies()
        {
            //First reset all enemies being active
            for (int i = 0; i < BossPrefabs.Length; i++)
            {
                BossPrefabs[i].gameObject.SetActive(false);
            }

            //This finds what enemies the player has encountered and adds them to a list
            for (int i = 0; i < BossPrefabs.Length; i++)
            {
                for (int j = 0; j < PlayerDataManager.instance.Data.BossesEncountered.Count; j++)
                {
                    // The name match is exact and case-sensitive, and break stops at the first
                    // hit, so a boss listed twice in BossesEncountered is added once. Order
                    // follows BossPrefabs, not encounter order, and DescriptionTexts needs an
                    // entry at every BossPrefabs index.
                    if (BossPrefabs[i].name.Equals(PlayerDataManager.instance.Data.BossesEncountered[j]))
                    {
                        EncounteredBosses.Add(BossPrefabs[i]);
                        BossDescriptions.Add(DescriptionTexts[i]);
                        break;
                    }
                }
            }

            //Then the encountered enemies are added to the enemy array
            objects = new GameObject[EncounteredBosses.Count];
            for (int i = 0; i < EncounteredBosses.Count; i++)
            {
                objects[i] = EncounteredBosses[i];
            }

            //This figures out what zone each boss is in
            for (int i = 0; i < objects.Length; i++)
            {
                // The entry is added first so BossZones[i] exists for the switch; it keeps the
                // object's ToString text if the parent's name matches no case. Each
                // DungeonSectionType member used here must be a string constant, and each boss
                // prefab must sit under a parent with one of those names, for example one named
                // like DungeonSectionType.Coast gives "Forgotten Coast".
                BossZones.Add(objects[i].ToString());
                switch (objects[i].gameObject.transform.parent.name)
                {
                    case DungeonSectionType.Farm:
                        BossZones[i] = "Abandoned Farmlands";
                        break;
                    case DungeonSectionType.Forest:
                        BossZones[i] = "Forest Outpost";
                        break;
                    case DungeonSectionType.Dark_Forest:
                        BossZones[i] = "Tenebrous Glade";
                        break;
                    case DungeonSectionType.Overgrown_Ruin:
                        BossZones[i] = "Overgrown Ruins";
                        break;
                    case DungeonSectionType.Coast:
                        BossZones[i] = "Forgotten Coast";
                        break;
                    case DungeonSectionType.Swamp:
                        BossZones[i] = "Mangral Backwater";
                        break;
                    case DungeonSectionType.Ginfall:
                        BossZones[i] = "Ginfall Mines";
                        break;
                    case DungeonSectionType.Hinterlands:
                        BossZones[i] = "Remote Hinterlands";
                        break;
                    case DungeonSectionType.Summit:
                        BossZones[i] = "Bitter Summit";
                        break;
                    case DungeonSectionType.Magic:
                        BossZones[i] = "Veiled Stronghold";
                        break;
                    case DungeonSectionType.ArventianTomb:
                        BossZones[i] = "Arventian Tombs";
                        break;
                }
            }

        }

        /// <summary>
        /// Fills the texts for the current entry before showing the canvas, and stops every
        /// player's movement until LeaveSelect turns it back on.
        /// </summary>
        public override void EnterSelect()
        {
            show = true;
            SetBossStats(objects[curSelection].name);

            StatsCanvas.gameObject.SetActive(true);
            UI_Manager.instance.lastselect = null;

            PlayersManagementSystem.instance.DisableAllPlayersMovement();

        }

        public override void ChangeShown()
        {
            SetBossStats(objects[curSelection].name);
        }

        public override void LeaveSelect()
        {
            StatsCanvas.gameObject.SetActive(false);
            PlayersManagementSystem.instance.EnableAllPlayersMovement();
        }

        private void SetBossStats(string keycode)
        {
        
            // All three texts come from curSelection, which lines up with the lists because they
            // were filled in the same order as objects.
            BossName.text = objects[curSelection].name;
            BossZone.text = BossZones[curSelection].ToString();
            Description.text = BossDescriptions[curSelection].ToString();
        }
    }
}
