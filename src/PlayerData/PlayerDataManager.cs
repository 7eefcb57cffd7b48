/*
 * Sets up each scene as it loads. Awake registers the singleton and sets the cursor mode from
 * PlayerPrefs. It spawns the players, and on the first load of a session it loads save data and
 * starts analytics. It then chooses between a loading screen, the main menu and the hub intro, and
 * applies debug overrides. Next it runs either hub setup or dungeon setup. It finishes by raising
 * SetupEvent. Static fields carry run state between scene loads because they do not belong to any
 * single component. The Add* counters update Data during play, and OnApplicationQuit saves before
 * the game closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UI;
using PlayerItems;
using Shrines;

namespace PlayerData
{
    //Responsible for save & loading player data & setuping run information.
    public class PlayerDataManager : MonoBehaviour
    {
        public enum DifficultyTypes
        {
            Easy = 0,
            Medium = 1,
            Hard = 2,
            Insane = 3,
            Satanic = 4,
            Demonic = 5
        }
        public enum TrackTypes
        {
            Forest = 0,
            Coastal = 1,
            Mountain = 2,
            Final = 3,
        }
        public enum PointTypes
        {
            Breakable,
            Item,
            Enemy,
            Room,
            Boss
        }

        /// <summary>
        /// Backing field for SetupEvent. It is created on first access, so listeners can subscribe
        /// before any Awake has run.
        /// </summary>
        private static UnityEvent _SetupEvent;

        [System.Serializable]
        public class Points
        {
            public int WormBoss;
            public int SpawnerBoss;
            public int BuilderBoss;
            public int DieBoss;
            public int MachineBoss;

        }
        [System.Serializable]
        public class ItemMultipliers
        {
            public int _Health;
            public int _Shield;
            public float _Damage;
            public float _Speed;
            public float _Luck;
            public float _Knockback;
            public float _AoEDamage;
            public float _AoECooldown;
            public float _DashCooldown;
            public float _AttackSpeed;
            public float _ChargeDamage;
            public float _ChargeCooldown;
            public float _Crit;
        }


        /// <summary>
        /// Set in Awake, so if several managers exist, the one whose Awake ran last is the
        /// instance.
        /// </summary>
        public static PlayerDataManager instance { get; private set; }
        public static UnityEvent SetupEvent { get { if (_SetupEvent == null) { _SetupEvent = new UnityEvent(); } return _SetupEvent; } }

        /// <summary>
        /// _CurrentDifficulty defaults to Easy and _CurrentTrack to Forest, because those are the
        /// enum values of 0. Together with FromHub, these pick the hub or dungeon branch in Awake.
        /// </summary>
        public static DifficultyTypes _CurrentDifficulty;
        public static TrackTypes _CurrentTrack;
        public Transform HubStartingCamPos;
        public static bool FromHub;
        public static bool coopMode = false;
        public static int PlayerCurrency;
        public static bool IsInitialLoad = false;

        public GameData Data;
        public AnalyticsData Analytics;

        public bool displayMainMenu;
        public bool displayLoadingScreen = true;

        // Debug
        public DifficultyTypes _DebugDifficulty;
        public TrackTypes _DebugTrack;
        public GameObject _InitialCheckPrefab;
        private bool allowQuit;

        /// <summary>
        /// One slot for each player index, so only indices 0 and 1 are valid.
        /// </summary>
        public static int[] PlayerHealth = new int[2];
        public static int[] PlayerShield = new int[2];

        [HideInInspector]
        public static List<BossLair.BossType> bossesThisRun = new List<BossLair.BossType>();
        public static List<string> bossNamesThisRun = new List<string>();

        [HideInInspector]
        public static int TonicsThisRun = 0;


        #region Unity Methods
        private void Awake()
        {
            instance = this;

            //Sets the cursor to a lock state
            Cursor.visible = false;
            // A missing MouseMode key reads as 0 and locks the cursor. Any other stored value
            // takes the else branch.
            if (PlayerPrefs.GetInt("MouseMode", 0) == 0)
            {
                //Locks mouse to middle of the screen
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                //Activate ability for mouse to move off screen without camera reacting to it
                Cursor.lockState = CursorLockMode.None;
                //Locks mouse to the game screen
                Cursor.lockState = CursorLockMode.Confined;
            }

            //Spawns in & gets all player references
            PlayersManagementSystem.instance.SpawnPlayers();

            // The code treats a missing InitialCheck instance as the first scene of a session.
            // Only then does it load save data and set up analytics. The scene named "_DungeonTut"
            // skips creating the InitialCheck prefab.
            if (InitialCheck.instance == null)
            {
                IsInitialLoad = true;

                AudioHQ.instance.Play_MX();
                AudioHQ.instance.Stop_MX();
                if (SceneManager.GetActiveScene().name != "_DungeonTut")
                    Instantiate(_InitialCheckPrefab);
                Analytics.InitialSetup();
                Data.LoadData();
            }
            else
            {
                IsInitialLoad = false;
            }

            //Do we display/active the loading screen?
            if (displayLoadingScreen)
            {
                // Chooses the loading screen variant by build index: index 0 uses variant 0, index
                // 3 uses variant 2, and any other index uses variant 1.
                if (SceneManager.GetActiveScene().buildIndex == 0)
                UI_Manager.instance.EnableLoading(true, 0);
                else if (SceneManager.GetActiveScene().buildIndex == 3)
                UI_Manager.instance.EnableLoading(true, 2);
                else
                UI_Manager.instance.EnableLoading(true, 1);

                PlayersManagementSystem.instance.DisableAllPlayersMovement();
            }
            else if (displayMainMenu && IsInitialLoad)
            {
                UI_Manager.instance.EnableMainMenu();
                CameraController.Get.disableTracking = true;
                CameraController.Get.transform.position = HubStartingCamPos.position;
                CameraController.Get.transform.rotation = HubStartingCamPos.rotation;
                CameraController.Get.initialLoad = true;
                PlayersManagementSystem.instance.DisableAllPlayersMovement();
                FromHub = false;
            }
            else if (SceneManager.GetActiveScene().buildIndex == 0)
            {
                RenderSettings.fogColor = UI_Manager.instance._GameIntroManager.hubFogColor;
                RenderSettings.fogMode = FogMode.Linear;
                StartCoroutine(HubLoadingWait());
                FromHub = false;
                _CurrentTrack = TrackTypes.Forest;
            }

            // An override applies only when the debug value differs from the enum default.
            // Choosing Easy or Forest in the inspector therefore leaves the current value as it
            // is.
            if (_DebugDifficulty != DifficultyTypes.Easy)
            {
                _CurrentDifficulty = _DebugDifficulty;
            }
            if (_DebugTrack != TrackTypes.Forest)
            {
                _CurrentTrack = _DebugTrack;
            }

            // Base stats are rebuilt for every player before the hub or dungeon item setup below
            // runs.
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                PlayersManagementSystem.instance.GetPlayerManager(i).BaseStatSetup();
            }

            // Easy difficulty with Forest track and FromHub false counts as the hub. Example: a
            // Medium run on Forest fails the first test and takes the dungeon branch instead.
            if (_CurrentDifficulty == DifficultyTypes.Easy && FromHub == false && _CurrentTrack == TrackTypes.Forest)
            {
                Data.ResetNonInitialData();
                WeaponCreationManager.instance.HubSetupData();
                PlayerItemManager.instance.HubSetup();
                ShrineManager.ClearShrineEffects();
                
                UI_Manager.instance.InHub();
                Analytics.HubStart();
            }
            else
            {
                // Any difficulty above Easy clears FromHub. The weapon, armor and trinket setup
                // calls that follow then all receive false.
                if (_CurrentDifficulty != DifficultyTypes.Easy)
                {
                    FromHub = false;
                }

                PlayerItemManager.DungeonWeaponSetup(FromHub);
                for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
                {
                    PlayerItemManager.ReRunArmor(i, FromHub);
                    PlayerItemManager.DungeonTrinketSetup(FromHub, i);
                }

                //Rechecks and sets the revived players starting health from savedata
                for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
                {
                    PlayersManagementSystem.instance.GetPlayerManager(i).RecheckHealth();
                }

                UI_Manager.instance.InDungeon();
            }

            // In the tutorial, the first player's boss currency display is hidden. Otherwise, if a
            // final boss scene manager exists, its intro starts.
            if (TutorialManager.Get != null)
            {
                UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);
                PlayerItemManager.instance.TutorialTrinketSetup();
            }
            else if (FinalBossSceneManager.Instance)
            {
                FinalBossSceneManager.Instance.StartIntro();
            }
            // Raised last, so listeners see the players, items and UI already set up.
            SetupEvent.Invoke();
        }
        #endregion










        /// <summary>
        /// Keeps loading screen 0 up with movement disabled for one second of scaled time. It then
        /// starts the hub audio, plays each player's teleport-in effect, re-enables movement and
        /// recalls the camera.
        /// </summary>
        private IEnumerator HubLoadingWait()
        {
            UI_Manager.instance.EnableLoading(true, 0);
            PlayersManagementSystem.instance.DisableAllPlayersMovement();
            yield return new WaitForSeconds(1);
            UI_Manager.instance.EnableLoading(false, 0);
            AudioHQ.instance.Play_MX_Milera_Recluse();
            AudioHQ.instance.Play_SX_Hub_Ambient();

            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                PlayersManagementSystem.instance.GetPlayerController(i).TeleportInEffect();
            }

            PlayersManagementSystem.instance.EnableAllPlayersMovement();
            CameraController.Get.Recall();
        }



        /// <summary>
        /// Adds one to every group whose keycode matches, so duplicate keycodes are all counted.
        /// The analytics count rises even when no group matches.
        /// </summary>
        public void AddEnemy(string keycode)
        {
            for (int i = 0; i < Data.EnemyEndGameGroups.Count; i++)
            {
                if (Data.EnemyEndGameGroups[i].Keycode == keycode)
                {
                    Data.EnemyEndGameGroups[i].Amount += 1;
                }
            }

            Analytics.AddEnemy();
        }
        /// <summary>
        /// Only the boss total in Data changes here. Analytics is not told.
        /// </summary>
        public void AddBoss()
        {
            Data.BossesDefeated += 1;
        }
        public void AddRoom()
        {
        }
        public void AddDeath()
        {
        }
        public void AddDungeon()
        {
        }
        public void AddBreakable()
        {
        }
        public void AddItem()
        {
        }

        // Save data when the game quits
        private void OnApplicationQuit()
        {
            // The first quit is cancelled so the game can save data and send the analytics
            // session. allowQuit is set before calling Quit again, so the second OnApplicationQuit
            // passes through instead of cancelling once more.
            if (!allowQuit)
            {
                Application.CancelQuit();
                Data.SaveData();
                Analytics.SendDataSession();
                allowQuit = true;
                Application.Quit();
            }
        }
    }
}
