/*
 * Works like BossBeastiary but for ordinary enemies, with the target dummy always placed at index
 * 0 ahead of the encountered enemies. UpdateEnemies builds objects and parallel rank and
 * description lists that share the index held in curSelection. Each rank is chosen by matching the
 * parent object's name against EnemyLevel constants. The displayed name is taken from the selected
 * object's first child, not from the object itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayerData;
using UI;

namespace Selector
{
    public class EnemyBeastiary : ObjectSelect
    {

        public bool OVERRIDEUNLOCKS;

        [Header("Prefabs")]
        public GameObject[] EnemyPrefabs;
        public GameObject TargetDummy;

        [Space]
        [Header("Descriptions")]
        public string[] DescriptionTexts;
        public string DummyDescription;

        [Header("Enemy UI")]
        [Space]
        public CanvasGroup StatsCanvas;
        public Text EnemyName;
        public Text EnemyRank;
        public CanvasGroup Header;
        public GameObject RotateObj;
        public Text Description;

        private bool canReturn;
        private bool show;
        private static Dictionary<string, int> enemyStatsLookup;

        /// <summary>
        /// Holds only the encountered enemies; objects holds the dummy plus these, so objects[i] is
        /// EncounteredEnemies[i - 1] for every i above zero.
        /// </summary>
        private List<GameObject> EncounteredEnemies = new List<GameObject>();
        private List<string> EnemyRanks = new List<string>();
        private List<string> EnemyDescriptions = new List<string>();

        public override void Setup()
        {
            StatsCanvas.gameObject.SetActive(false);
            Header.alpha = 1;

            UpdateEnemies();

            rotateobj = RotateObj;

            // objects always holds at least the dummy, so index 0 is valid even when nothing has
            // been encountered.
            objects[0].SetActive(true);
            curSelection = 0;
        }

        //This function searches for what enemies have been encountered and fills the lists
        public void UpdateEnemies()
        {
            //First the target dummy is added as it is always avaliable
            EnemyDescriptions.Add(DummyDescription);

            //Then reset all enemies being active
            for (int i = 0; i < EnemyPrefabs.Length; i++)
            {
                EnemyPrefabs[i].gameObject.SetActive(false);
            }

            //This finds what enemies the player has encountered and adds them to a list
            for (int i = 0; i < EnemyPrefabs.Length; i++)
            {
                for (int j = 0; j < PlayerDataManager.instance.Data.EnemiesEncountered.Count; j++)
                {
                    // As with bosses, an exact name match with break after the first hit;
                    // DescriptionTexts needs an entry at every EnemyPrefabs index, and its text
                    // lands one slot after the dummy's description.
                    if (EnemyPrefabs[i].name.Equals(PlayerDataManager.instance.Data.EnemiesEncountered[j]))
                    {
                        EncounteredEnemies.Add(EnemyPrefabs[i]);
                        EnemyDescriptions.Add(DescriptionTexts[i]);
                        break;
                    }
                }
            }

            //Then the encountered enemies are added to the enemy array
            objects = new GameObject[EncounteredEnemies.Count + 1];

            // Slot 0 matches the DummyDescription added first, so two encountered enemies give an
            // array of three: dummy, then both enemies in EnemyPrefabs order.
            objects[0] = TargetDummy;

            for (int i = 1; i < EncounteredEnemies.Count + 1; i++)
            {
                objects[i] = EncounteredEnemies[i - 1];
            }

            //This figures out what rank each enemy is
            for (int i = 0; i < objects.Length; i++)
            {
                EnemyRanks.Add(objects[i].ToString());
                // The dummy goes through this switch too, so its parent's name decides its rank;
                // when no case matches, the entry keeps the object's ToString text.
                switch (objects[i].gameObject.transform.parent.name)
                {
                    case EnemyLevel.Gold:
                        EnemyRanks[i] = "Normal";
                        break;
                    case EnemyLevel.Blue:
                        EnemyRanks[i] = "Enhanced";
                        break;
                    case EnemyLevel.Red:
                        EnemyRanks[i] = "Elite";
                        break;
                    case EnemyLevel.Silver:
                        EnemyRanks[i] = "Silver";
                        break;
                    case EnemyLevel.Golden:
                        EnemyRanks[i] = "Golden";
                        break;
                    case EnemyLevel.Unique:
                        EnemyRanks[i] = "Unique";
                        break;
                }
            }

        }

        /// <summary>
        /// Stops every player's movement while the canvas is shown; LeaveSelect turns it back on.
        /// </summary>
        public override void EnterSelect()
        {
            show = true;
            SetEnemyStats(objects[curSelection].name);

            StatsCanvas.gameObject.SetActive(true);
            UI_Manager.instance.lastselect = null;

            PlayersManagementSystem.instance.DisableAllPlayersMovement();

        }

        public override void ChangeShown()
        {
            SetEnemyStats(objects[curSelection].name);
        }

        public override void LeaveSelect()
        {
            StatsCanvas.gameObject.SetActive(false);
            PlayersManagementSystem.instance.EnableAllPlayersMovement();
        }

        private void SetEnemyStats(string keycode)
        {
            // Each entry, the dummy included, needs at least one child, and that child's name is
            // what is shown.
            EnemyName.text = objects[curSelection].gameObject.transform.GetChild(0).name;
            EnemyRank.text = EnemyRanks[curSelection].ToString();
            Description.text = EnemyDescriptions[curSelection].ToString();
        }

    }
}
