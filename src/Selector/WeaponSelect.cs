/*
 * Drives a weapon picker. It reads where each weapon object sits in the scene hierarchy to get its
 * weight class and rarity, fetches matching starting-weapon data, swaps materials to mark which
 * weapons are unlocked, and fills a stats panel for the current selection. Setup caches the
 * objects array and registers StartupSetup on PlayerDataManager.SetupEvent, so weaponTypes,
 * weaponRanks and AllWeaponsData are filled only once that event fires. SetWeaponStats indexes
 * them, and LoreTexts, by curSelection. Entering and leaving the selection shows or hides the
 * panel and disables or enables player movement.
 */
using Rewired;
using LannoDor;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UI;
using PlayerData;

namespace Selector
{
    public class WeaponSelect : ObjectSelect
    {
        public bool OVERRIDEUNLOCKS;

        [Header("Lore")]
        public string[] LoreTexts;

        [Header("Weapon UI")]
        [Space]
        public GameObject[] weaponGroups;
        List<GameObject> AvailableWeapons = new List<GameObject>();
        public CanvasGroup StatsCanvas;
        public Text WeaponName;
        public Text Type;
        public Text Rank;
        public CanvasGroup Header;
        List<string> weaponTypes = new List<string>();
        List<string> weaponRanks = new List<string>();
        public GameObject RotateObj;
        public Text LoreText;
        /// <summary>
        /// Filled from UI_Manager in Start: indexes 0 to 4 map Common through Legendary, and index
        /// 0 is also used for undiscovered weapons.
        /// </summary>
        Color[] RarityColors;

        /// <summary>
        /// Holds the objects array captured in Setup so StartupSetup can restore it into objects.
        /// </summary>
        GameObject[] AllWeapons;
        /// <summary>
        /// Index 0 is the locked material and index 1 the unlocked one; SetWeaponStats treats any
        /// material whose name contains "Shilouette" as undiscovered.
        /// </summary>
        public Material[] statusMat;

        WeaponCreationManager.Weapon[] AllWeaponsData;
        WeaponCreationManager.Weapon weapon;

        PlayerItems.PlayerItem curWeapon;
        bool canReturn;
        bool show = false;

        // Begin WeaponSelect methods 

        public override void Setup()
        {
            StatsCanvas.gameObject.SetActive(false);


            //Get header's alpha up
            Header.alpha = 1;

            //Setup Weapons
            AllWeapons = objects;

            // Defers building the weapon data until the player data setup event fires.
            PlayerDataManager.SetupEvent.AddListener(StartupSetup);
        }

        public void StartupSetup()
        {
            rotateobj = RotateObj;
            objects = AllWeapons;

            // One entry per weapon object, at the same index as in objects, weaponTypes and
            // weaponRanks.
            AllWeaponsData = new WeaponCreationManager.Weapon[objects.Length];

            // This for-loop is important for getting data only for existing weapon objects.
            for (int i = 0; i < objects.Length; i++)
            {
                // Hides every weapon; only index 0 is shown again after the loop.
                objects[i].SetActive(false);

                WeaponCreationManager.WeaponType type = WeaponCreationManager.WeaponType.Light;
                // Adds a placeholder and then overwrites it at index i. This assumes the list was
                // empty before the loop. If no case matches, the entry keeps the object's ToString
                // text and type stays Light.
                weaponTypes.Add(objects[i].ToString());
                // The grandparent's name gives the weight class; for example, an object under
                // "_____B_____" under "Heavy Long" gets type text "Heavy", WeaponType Heavy2H and
                // rank "Rare".
                switch (objects[i].gameObject.transform.parent.gameObject.transform.parent.name)
                {
                    case "Light":
                        weaponTypes[i] = "Light";
                        break;

                    case "Medium":
                        weaponTypes[i] = "Medium";
                        type = WeaponCreationManager.WeaponType.Medium;
                        break;

                    case "Medium Long":
                        weaponTypes[i] = "Medium";
                        type = WeaponCreationManager.WeaponType.Medium2H;
                        break;

                    case "Heavy":
                        weaponTypes[i] = "Heavy";
                        type = WeaponCreationManager.WeaponType.Heavy;
                        break;

                    case "Heavy Long":
                        weaponTypes[i] = "Heavy";
                        type = WeaponCreationManager.WeaponType.Heavy2H;
                        break;
                }

                //Get Rank
                weaponRanks.Add(objects[i].ToString());
                // The direct parent's name gives the rarity, and the parent's own parent gives the
                // class.
                switch (objects[i].gameObject.transform.parent.name)
                {
                    case "_____D_____":
                        weaponRanks[i] = "Common";
                        break;

                    case "_____C_____":
                        weaponRanks[i] = "Uncommon";
                        break;

                    case "_____B_____":
                        weaponRanks[i] = "Rare";
                        break;

                    case "_____A_____":
                        weaponRanks[i] = "Epic";
                        break;

                    case "_____S_____":
                        weaponRanks[i] = "Legendary";
                        break;

                }

                // Looks up the starting weapon by object name and the weapon type derived above.
                AllWeaponsData[i] = WeaponCreationManager.instance.GetStartingWeapon(objects[i].name, type);
            }

            //Show first one
            objects[0].SetActive(true);
            // Keeps the selection in line with the one object left visible; objects must not be
            // empty here.
            curSelection = 0;
        }
        protected override void Start()
        {
            base.Start();
            RarityColors = UI_Manager.instance.RarityColors;
            // Applies the locked and unlocked materials once rarity colors are available.
            UpdateWeapons();
        }

        public void UpdateWeapons()
        {
            //Set all in da bunker to looooocked
            for (int i = 0; i < objects.Length; i++)
            {
                // Resets every weapon to locked first, so the pass below marks only the entries
                // that are currently unlocked.
                objects[i].gameObject.GetComponent<Renderer>().material = statusMat[0];
            }

            //Set all unlocked to shiny weapon :D
            for (int i = 0; i < PlayerItems.PlayerItemManager.GameData.MASTER_WEAPONS_LIST.Count; i++)
            {
                //Check that it's not useless & that it's unlocked
                if (!PlayerItems.PlayerItemManager.GameData.MASTER_WEAPONS_LIST[i].AllowInBuild || !PlayerItems.PlayerItemManager.GameData.MASTER_WEAPONS_LIST[i].IsUnlocked)
                {
                    // Skips entries not allowed in the build or not yet unlocked.
                    continue;
                }

                //Go through all them keycodes
                for (int j = 0; j < objects.Length; j++)
                {
                    //KeyCode's right
                    if (objects[j].name.Equals(PlayerItems.PlayerItemManager.GameData.MASTER_WEAPONS_LIST[i].Keycode))
                    {
                        //Get shiny, make eyes go ouch
                        objects[j].gameObject.GetComponent<Renderer>().material = statusMat[1];
                        // Stops at the first object whose name equals the entry's Keycode.
                        break;
                    }
                }
            }
        }

        // =========================
        // Begin  Button Inputs  ||
        // =========================

        public override void XButton()
        {
            SwitchCanvas();
        }

        // =======================
        // End Button Inputs     ||
        // =======================

        // ===================================================
        // Begin Methods Related To Displaying Weapon Stats  ||
        // ===================================================
        void SwitchCanvas()
        {
            // show mirrors whether the stats panel is active, so the X button toggles it.
            if (show)
            {
                StatsCanvas.gameObject.SetActive(false);
                show = false;
            }
            else
            {
                StatsCanvas.gameObject.SetActive(true);
                show = true;
            }
        }

        // Enter/Leave
        // ================================================

        public override void EnterSelect()
        {
            // Marks the panel as shown so the next X press hides it.
            show = true;
            SetWeaponStats(objects[curSelection].name);
            StatsCanvas.gameObject.SetActive(true);
            // Reapplies the unlock materials on each entry, so unlocks made since Start are shown.
            UpdateWeapons();

            UI_Manager.instance.lastselect = null;

            PlayersManagementSystem.instance.DisableAllPlayersMovement();
        }

        public override void ChangeShown()
        {
            // Refreshes the panel for whatever curSelection now holds.
            SetWeaponStats(objects[curSelection].name);
        }

        public override void LeaveSelect()
        {

            // show is not reset here, so it keeps its last value until EnterSelect sets it to
            // true.
            StatsCanvas.gameObject.SetActive(false);
            PlayersManagementSystem.instance.EnableAllPlayersMovement();
        }

        public void ReturnToDetails()
        {
            UI_Manager.isInGameplay = true;
            canReturn = true;
            // Clears the UI selection so no button stays highlighted.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }

        private void SetWeaponStats(string keycode)
        {
            // Data is taken from curSelection; the keycode argument is not read.
            weapon = AllWeaponsData[curSelection];

            // The current material's name decides whether the weapon is treated as discovered.
            if (objects[curSelection].GetComponent<Renderer>().material.ToString().Contains("Shilouette"))
            {
                WeaponName.text = "?????";
                // The weight class and descriptor are shown even for undiscovered weapons.
                Type.text = weaponTypes[curSelection].ToString() + " " + weapon.descriptor.ToString();
                Rank.text = "???";
                Rank.color = RarityColors[0];
                LoreText.text = "This weapon has not been discovered yet.";
            }
            else
            {
                WeaponName.text = weapon.Name;
                Type.text = weaponTypes[curSelection].ToString() + " " + weapon.descriptor.ToString();
                Rank.text = weaponRanks[curSelection].ToString();
                LoreText.text = LoreTexts[curSelection].ToString();

                // Maps the rank text to a color; a rank outside these five leaves the previous
                // color.
                if (weaponRanks[curSelection] == "Common")
                {
                    Rank.color = RarityColors[0];
                }
                else if (weaponRanks[curSelection] == "Uncommon")
                {
                    Rank.color = RarityColors[1];
                }
                else if (weaponRanks[curSelection] == "Rare")
                {
                    Rank.color = RarityColors[2];
                }
                else if (weaponRanks[curSelection] == "Epic")
                {
                    Rank.color = RarityColors[3];
                }
                else if (weaponRanks[curSelection] == "Legendary")
                {
                    Rank.color = RarityColors[4];
                }
            }
        }


    }
}
