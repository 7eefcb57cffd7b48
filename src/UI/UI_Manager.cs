/*
 * Runs the game's menus and HUD from one scene object that sets a static instance in Awake, which
 * other components call to update player health, shields, charges and currency, show loading,
 * swap, dungeon-clear and dialogue screens, or pause. Menu state is held in currentState: Update
 * checks it against player input every frame in a single if/else chain, so at most one menu
 * transition happens per frame. The same chain moves between gameplay, pause, options, hub
 * teleport, dungeon clear and the overlay map. The flags paused, isInGameplay, miniMapUp and
 * inCombat, and Time.timeScale, are shared by the pause, swap and map paths. InHub or InDungeon
 * must run before the key remapper opens, because they build the selectable snapshot that
 * OpenRemapper and RemapperClosed walk.
 */
using PlayerItems;
using PlayerData;
using System.Collections;
using System.Collections.Generic;
using OverlayMap;
using Rewired;
using LannoDor;
using UI;
using UI.Specific;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static LannoDor.InputData;

namespace UI {
	public class UI_Manager : MonoBehaviour {
		/// <summary>
		/// Assigned in Awake, so the most recent manager to wake is the one reached through it;
		/// this class also calls itself through it.
		/// </summary>
		public static UI_Manager instance = null;

		public enum HealthState {
			None,
			Half,
			Full
		}

		/// <summary>
		/// The single menu mode Update dispatches on. None means plain gameplay with no menu
		/// holding input, and the field starts at Title.
		/// </summary>
		public enum UIState {
			None,
			Paused,
			Rune,
			MiniMap,
			ObjectSelect,
			EndGame,
			Options,
			Loading,
			Title,
			GuideBook,
			WeaponSwap,
			HubTeleport,
			DungeonClear
		}

		#region Singleton

		/// <summary>
		/// Every scene Selectable paired with a copy of its navigation, rebuilt by
		/// GetAllSelectables and used to disable and later restore navigation around the remapper.
		/// </summary>
		private List<SelectableUI> selectableUI;
		/// <summary>
		/// True while the remapper screen is open. Update returns at once, so the menus behind it
		/// ignore input.
		/// </summary>
		private bool inRemapper;

		// State tracking for UI
		private UIState _currentState = UIState.Title;

		public UIState currentState {
			get { return _currentState; }
			set { _currentState = value; }
		}

		/// <summary>
		/// Static flag set false whenever the title, pause, rune or swap screens take over and true
		/// again when gameplay resumes.
		/// </summary>
		public static bool isInGameplay;

		#endregion

		#region Variables

		[Header("Main UI")]
		public CanvasGroup MainUI;
		public CanvasGroup FastTravelReminder;

		[Header("Player UI")]
		public CanvasGroup PlayerUIHolder;
		public PlayerUI[] PlayerUI;

		[Header("PauseUI")]
		public CanvasGroup PauseUI;
		public CanvasGroup HubPauseUI;
		public CanvasGroup DungeonPauseUI;
		public GameObject StartingHubPauseButton;
		public GameObject StartingDungeonPauseButton;
		public GameObject BackToHubButtonHub;
		public GameObject BackToHubButtonDungeon;
		public Button HubContinueButton;
		public Button HubQuitButton;
		public Button HubOptionsButton;
		/// <summary>
		/// Starts as the hub variant in Awake and is switched to the dungeon variant by InDungeon.
		/// DenyConfirmationScreen returns focus to it.
		/// </summary>
		private GameObject BackToHubButton;
		/// <summary>
		/// Set by InHub or InDungeon and selected by PauseGame, so the pause menu opens with focus
		/// on the right layout's first button.
		/// </summary>
		private GameObject StartingPauseButton;
		public CanvasGroup AreYouSureUI;
		public GameObject AreYouSureNoButton;

		[Header("Options Menu")]
		public OptionsManager _OptionsManager;
		public CanvasGroup OptionsUI;
		public CanvasGroup OptionsButtonHolder;
		public GameObject StartingOptionsButton;
		public GameObject OptionsButton;
		public GameObject OptionsButtonDungeon;

		[Header("Rune UI")]
		public WeaponStatsUI RuneUI;

		[Header("PlayerBuffsUI")]
		public PlayerStatsUI PlayerBuffs;

		[Header("Weapon Swap UI")]
		public WeaponSwapUI WeaponSwap;

		public Color[] RarityColors;

		[Header("Trinket Swap UI")]
		public TrinketSwapUI TrinketSwap;

		[Header("Enemy UI")]
		public EnemyHealthUI _EnemyHealthUI;

		[Header("Loading UI")]
		public CanvasGroup _LoadingCanvas;

		public LoadingUI _LoadingUI;

		[Header("Menu UI")]
		public CanvasGroup Background;

		public CanvasGroup _ControllerCanvas;
		public CanvasGroup _EarlyAccessCanvas;
		public CanvasGroup _TitleCanvas;
		public GameObject _TitleStartButton;

		[Header("DialogueUI")]
		public DialogueManager _DialogueManager;

		[Header("FadeUI")]
		public CameraFade _CameraFade;

		[Header("BossDeathFlashUI")]
		public Animation _BossDeathFlashAnimation;

		[Header("CutsceneUI")]
		public CutsceneBarsController _CutsceneBars;

		[Header("StationTutorialUI")]
		public StationTutorialManager _StationTutorialManager;

		[Header("GuideBookUI")]
		public GuideBookController _GuideBookController;

		public CanvasGroup GuideBookUI;
		public GameObject GuideBookBackButton;
		public GameObject GuideBookButton;
		public GameObject GuideBookButtonDungeon;

		[Header("NotificationUI")]
		public NotificationUI _NotificationUI;

		[Header("TitleUI")]
		public TitleUIManager _TitleUI;

		public CanvasGroup MapNameUICanvas;

		[Header("HubTeleportUI")]
		public CanvasGroup _HubTeleporterUI;

		public GameObject HubTeleporterTopButton;
		public HubTPData portalTpData;
		public HubTPData armorShopTpData;
		public HubTPData dyeShopTPData;
		public HubTPData loreShopTPData;
		public HubTPData weaponShopTPData;
		public HubTPData innTPData;
		/// <summary>
		/// HubTeleportTo parses these names from a string, so a caller's string must match a member
		/// exactly, including case.
		/// </summary>
		public enum HubTPLocation {
			Hub,
			ArmorShop,
			DyeShop,
			LoreShop,
			WeaponShop,
			Inn
		}
		[HideInInspector]
		public HubTPLocation curPlayerLocation;
		[System.Serializable]
		public struct HubTPData {
			public Cutscene.CutsceneController goinInCutsceneController;
			public Cutscene.CutsceneController goingOutCutsceneController;
		}

		[Header("DungeonClearUI")]
		public DungeonClear_UI _DungeonClearUI;
		public CanvasGroup DungeonClearCanvas;
		IEnumerator _EXPGain;
		float lastRealTime;
		bool itemGainedTime;
		float timeAtPause;

		[HideInInspector]
		public bool allowContinueDungeonClearUI = false;

		[Header("IntroCutscene")]
		public GameIntroManager _GameIntroManager;

		public Camera mainCam;

		[Header("FinalBossFade")]
		public CanvasGroup FinalBossFadeWhite;

		public Rewired.UI.ControlMapper.ControlMapper controlMapper;

		[HideInInspector]
		public bool atTitle;
		[HideInInspector]
		public bool miniMapUp;
		/// <summary>
		/// While the back-to-hub confirmation is open, Cancel in the paused state closes only the
		/// confirmation instead of unpausing.
		/// </summary>
		bool areYouSureUp;
		private UnityEngine.UI.Image backgroundImage;
		/// <summary>
		/// Set by MapShow(false). While true, the map button in Update does nothing and PauseGame
		/// and the swap screens skip forcing the map on or off.
		/// </summary>
		private bool inCombat;
		[HideInInspector]
		public GameObject lastselect;

		public Sprite _PlayerControlButtonControllerIcon;
		public Sprite _PlayerControlButtonKeyboardIcon;
		public Sprite _PlayerControlButtonControllerPS4Icon;
		public Sprite _PlayerControlButtonControllerMouseModeIcon;
		public CanvasGroup _DialogueUI;
		/// <summary>
		/// One interact prompt per player, two slots, filled in Start from each player controller's
		/// ButtonUI.
		/// </summary>
		private CanvasGroup[] _PlayerControlButton;

		// Bools to track the state we are at
		public bool paused;

		/// <summary>
		/// Set by EndGame. Afterwards PauseGame returns early and Continue restarts the game
		/// instead of toggling pause.
		/// </summary>
		private bool isEndGame;
		/// <summary>
		/// A one-frame input skip. Menu actions set it so the press that opened or closed a screen
		/// is not read again by Update, which clears it on the next frame.
		/// </summary>
		private bool optionsWait;
		/// <summary>
		/// Set when the title screen is reached and cleared by TutorialCheck, so a second start
		/// press on the same title visit does nothing.
		/// </summary>
		private bool inMainMenu;
		private bool inHub;
		[HideInInspector]
		public bool inCutscene;

		#endregion

		#region Getters

		/// <summary>
		/// The dialogue counts as up whenever its canvas alpha is above zero, including partway
		/// through a fade.
		/// </summary>
		public bool DialogueUp { get { return _DialogueUI.alpha > 0; } }
		#endregion

		#region Initialization

		/// <summary>
		/// Runs before any Start. The remapper's close event is wired to RemapperClosed here, and
		/// the two-slot prompt array is allocated before Start fills it.
		/// </summary>
		private void Awake() {
			instance = this;
			isInGameplay = true;
			BackToHubButton = BackToHubButtonHub;
			controlMapper.onScreenClosed += RemapperClosed;
			// Two slots, one per player, matching the two players Update polls for the pause
			// button.
			_PlayerControlButton = new CanvasGroup[2];
			// CoOp mode
			if (PlayerDataManager.coopMode) {
				// In co-op the HUD is switched during Awake, which also runs Start early through
				// CoopEnabled.
				CoopEnabled();
			}
		}

		/// <summary>
		/// Shows the second player's HUD and switches the first player's HUD to its co-op layout.
		/// It then reruns Start so the second prompt slot is filled, including when player 2 joins
		/// after startup.
		/// </summary>
		public void CoopEnabled() {
			PlayerUI[1]._Canvas.alpha = 1;
			PlayerUI[0].CoopMode();
			Start();	// the players' buttons, player 2's too when it joins later
		}

		/// <summary>
		/// Each call reassigns every slot from the current controllers, so running it again from
		/// CoopEnabled is harmless. The array holds two entries, so this expects a player count of
		/// at most two.
		/// </summary>
		private void Start() {
			for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
				_PlayerControlButton[i] = PlayersManagementSystem.instance.GetPlayerController(i).ButtonUI;
			}
		}

		/// <summary>
		/// FindObjectsOfType returns only components on active objects in the loaded scenes. The
		/// remapper's own selectables are removed so their navigation is never switched off. For
		/// example, 20 found with 5 under the remapper leaves 15 stored.
		/// </summary>
		private void GetAllSelectables() {
			List<Selectable> selectables = new List<Selectable>(FindObjectsOfType<Selectable>());
			List<Selectable> remapperSelectables = new List<Selectable>(controlMapper.gameObject.GetComponentsInChildren<Selectable>());

			for (int i = 0; i < remapperSelectables.Count; i++) {
				selectables.Remove(remapperSelectables[i]);
			}

			selectableUI = new List<SelectableUI>();

			for (int i = 0; i < selectables.Count; i++) {
				// Navigation is a struct, so nav keeps a copy that OpenRemapper's later changes do
				// not touch.
				selectableUI.Add(new SelectableUI {
					selectable = selectables[i],
					nav = selectables[i].navigation
				});
			}
		}

		/// <summary>
		/// Switches off keyboard and gamepad navigation on every stored selectable so focus cannot
		/// wander into the hidden options menu while the remapper is open. selectableUI is null
		/// until InHub or InDungeon has run.
		/// </summary>
		public void OpenRemapper() {
			for (int i = 0; i < selectableUI.Count; i++) {
				// The struct is read, changed and written back, because changing a copy alone
				// would not affect the selectable.
				var nav = selectableUI[i].selectable.navigation;

				nav.mode = Navigation.Mode.None;
				selectableUI[i].selectable.navigation = nav;
			}

			CanvasSwap(_OptionsManager.ControlsOptionUI, false);

			inRemapper = true;

			controlMapper.Open();
		}

		/// <summary>
		/// Called through the remapper's onScreenClosed event. It restores each saved navigation,
		/// reshows the controls options, focuses the remapper button and clears the pending Cancel
		/// so the closing press does not also back out of the options.
		/// </summary>
		public void RemapperClosed() {
			for (int i = 0; i < selectableUI.Count; i++) {
				selectableUI[i].selectable.navigation = selectableUI[i].nav;
			}

			CanvasSwap(_OptionsManager.ControlsOptionUI, true);
			EventSystem.current.SetSelectedGameObject(_OptionsManager.RemapperButton);
			Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);
			inRemapper = false;
		}

		#endregion

		#region Update

		/// <summary>
		/// The checks run in a fixed priority order. The remapper and credits halt everything, then
		/// loading or a pending one-frame wait skips the frame, then focus is kept alive, and
		/// finally one branch of the input chain runs.
		/// </summary>
		private void Update() {
			if (inRemapper || CreditsManager.Instance.on) {
				return;
			}

			// Loading also clears optionsWait, so a wait set just before a load does not leak into
			// the first frame after it.
			if (currentState == UIState.Loading || optionsWait) {
				optionsWait = false;
				return;
			}

			// In any menu state, a lost selection (for example after clicking empty space) is
			// replaced by lastselect. Otherwise the current selection is recorded.
			if (currentState != UIState.None) {
				if (EventSystem.current.currentSelectedGameObject == null) {
					EventSystem.current.SetSelectedGameObject(lastselect);
				}
				else {
					lastselect = EventSystem.current.currentSelectedGameObject;
				}
			}

			// Cancel while paused closes the confirmation dialog if it is open, and otherwise
			// unpauses through Continue.
			if (currentState == UIState.Paused && Game_InputManager.instance.CheckUIActionInput(UIActions.Cancel, 0)) {
				// Unpause
				if (areYouSureUp) {
					DenyConfirmationScreen();
					Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);
				}
				else {
					Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);
					// ResetInputAxes zeroes Unity's input for the rest of the frame, so the
					// closing press does not reach gameplay.
					Input.ResetInputAxes();
					AudioHQ.instance.Play_SX_UI_Menu_Close();
					Continue();
				}
			}
			else {
				// Rewired action 8 from either living player toggles pause, both from gameplay and
				// from the pause menu. Player 2's press counts only when more than one player
				// exists.
				if ((currentState == UIState.None || currentState == UIState.Paused)
					&& ((Game_InputManager.instance.GetPlayer(0).GetButtonDown(8) && PlayersManagementSystem.instance.GetPlayerController(0).isAlive)
					|| (Game_InputManager.instance.GetPlayer(1).GetButtonDown(8) && PlayersManagementSystem.instance.playerCount > 1 && PlayersManagementSystem.instance.GetPlayerController(1).isAlive))) {
					// If player 0 pressed this frame, index 0 is passed; otherwise 1. PauseGame
					// uses it to open that player's buffs and rune panels.
					PauseGame(!paused, Game_InputManager.instance.GetPlayer(0).GetButtonDown(8) ? 0 : 1);
					Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);
					Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
					AudioHQ.instance.Play_SX_UI_Menu_Open();
				}
				else if (currentState == UIState.Paused && Game_InputManager.instance.CheckUIActionInput(UIActions.Submit, 0)) {
					Continue();
					Input.ResetInputAxes();
					AudioHQ.instance.Play_SX_UI_Menu_Close();
				}
				else if (currentState == UIState.Options && Game_InputManager.instance.CheckUIActionInput(UIActions.Cancel, 0)) {
					// Back
					if (_OptionsManager.resetPromptUp) {
						_OptionsManager.DenyResetData();
					}
					else if (_OptionsManager.videoOptionsUp) {
						_OptionsManager.CloseVideoOptions();
					}
					else if (_OptionsManager.audioOptionsUp) {
						_OptionsManager.CloseAudioOptions();
					}
					else if (_OptionsManager.controlsOptionsUp) {
						_OptionsManager.CloseControlsOptions();
					}
					else if (_OptionsManager.gameplayOptionsUp) {
						_OptionsManager.CloseGameplayOptions();
					}
					else {
						LeaveOptions();
						AudioHQ.instance.Play_SX_UI_Menu_Back();
					}
					Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
					Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);
					Input.ResetInputAxes();
				}
				else if (currentState == UIState.HubTeleport && Game_InputManager.instance.CheckUIActionInput(UIActions.Cancel, 0)) {
					CanvasSwap(_HubTeleporterUI, false);
					currentState = UIState.None;
					Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
					Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);
					Game_InputManager.instance.ResetGameActionInput(GameActions.Recall, 0);
					Input.ResetInputAxes();
					EventSystem.current.SetSelectedGameObject(null);
					PlayersManagementSystem.instance.EnableAllPlayersMovement();
				}
				else if (inHub && SceneManager.GetActiveScene().name != "_DungeonTut" && !PlayersManagementSystem.instance.GetPlayerController(0).GetIsAttacking() && currentState == UIState.None && Game_InputManager.instance.CheckGameActionInput(GameActions.Recall, 0) && !inCutscene) {
					if (!DialogueUp && !CameraController.Get.movingCamera) {
						CanvasSwap(_HubTeleporterUI, true);
						currentState = UIState.HubTeleport;
						Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
						Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);
						Game_InputManager.instance.ResetGameActionInput(GameActions.Recall, 0);
						Input.ResetInputAxes();
						EventSystem.current.SetSelectedGameObject(HubTeleporterTopButton);
						PlayersManagementSystem.instance.DisableAllPlayersMovement();
					}
				}
				else if (currentState == UIState.DungeonClear && Game_InputManager.instance.CheckUIActionInput(UIActions.Submit, 0)) {
					if (allowContinueDungeonClearUI) {
						CanvasSwap(DungeonClearCanvas, false);
						currentState = UIState.None;
						EventSystem.current.SetSelectedGameObject(null);
						PlayersManagementSystem.instance.EnableAllPlayersMovement();
						Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
						Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);
						Game_InputManager.instance.ResetGameActionInput(GameActions.Recall, 0);
						Input.ResetInputAxes();
					}
				}
				else if (currentState == UIState.None && Game_InputManager.instance.GetPlayer(0).GetButtonDown(9) && !inCombat) {
					miniMapUp = OverlayMapManager.instance.Show();
				}
			}
		}

		#endregion

		#region Functions

		/// <summary>
		/// Losing window focus pauses only from plain gameplay or the rune screen. The rune screen
		/// is closed first, because ReturnFromRuneUI in the Rune state sets None. Pause, options,
		/// title and other states are left as they are.
		/// </summary>
		private void OnApplicationFocus(bool focus) {
			if (!focus) {
				if (currentState == UIState.None || currentState == UIState.Rune) {
					if (currentState == UIState.Rune) {
						RuneUI.Show(0);
						ReturnFromRuneUI();
					}

					PauseGame(true);
				}
			}
		}
		#region PlayerUI
		/// <summary>
		/// Shows this player's health and, in co-op, toggles the partner's respawn prompt. If the
		/// partner is dead and this player has more than 1 health, the prompt is shown. For
		/// example, player 0 at 1 health with player 1 at 0 fails the first test (1 &gt; 1 is
		/// false), and since 0 &lt; 2 the prompt is hidden.
		/// </summary>
		public void UpdateHealth(int playerNum) {
			int currentHealth = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Health;
			int maxHealth = PlayersManagementSystem.instance.GetPlayerManager(playerNum).HealthMax;

			if (PlayerDataManager.coopMode) {
				if (!PlayersManagementSystem.instance.GetPlayerController((playerNum == 0) ? 1 : 0).isAlive && PlayersManagementSystem.instance.GetPlayerManager(playerNum).Health > 1) {
					instance.ShowPlayerRespawnPrompt((playerNum == 0) ? 1 : 0, true);
				}
				else if (PlayersManagementSystem.instance.GetPlayerManager((playerNum == 0) ? 1 : 0).Health < 2) {
					instance.ShowPlayerRespawnPrompt((playerNum == 0) ? 1 : 0, false);
				}
			}

			PlayerUI[playerNum].SetHealth(currentHealth, maxHealth);
		}

		/// <summary>
		/// Adds or removes one shield pip per loop pass, so an amount of zero or less changes
		/// nothing.
		/// </summary>
		public void UpdateShield(bool add, int amount, int playerNum) {
			for (int i = 0; i < amount; i++) {
				PlayerUI[playerNum].AddShield(add, playerNum);
			}

		}

		public void RemoveAllShield(int playerNum) {
			PlayerUI[playerNum].RemoveAllShield();
		}

		/// <summary>
		/// Currency is written only to the first player's HUD, whichever player earned it.
		/// </summary>
		public void UpdateCurrency(int amt) {
			PlayerUI[0].UpdateCurrency(amt);
		}

		public void UpdateBossCurrency(int amt) {
			PlayerUI[0].UpdateBossCurrency(amt);
		}

		/// <summary>
		/// One charge pip per loop pass. Non-positive amounts do nothing.
		/// </summary>
		public void AddCharge(bool add, int playerNum, int amount) {
			for (int i = 0; i < amount; i++) {
				PlayerUI[playerNum].AddCharge(add);
			}
		}

		public void RemoveAllCharges(int playerNum) {
			PlayerUI[playerNum].RemoveAllCharges();
		}

		public void RechargeBeamCharge(int chargeNum, float amount, int playerNum) {
			PlayerUI[playerNum].RechargeCharge(chargeNum, amount);
		}

		public void UseBeamCharge(int chargeNum, int playerNum) {
			PlayerUI[playerNum].UseCharge(chargeNum);
		}

		public void AddAoE(bool add, int playerNum, int amount) {
			for (int i = 0; i < amount; i++) {
				PlayerUI[playerNum].AddAoE(add);
			}
		}

		public void RechargeAoE(int aoeNum, float amount, int playerNum) {
			PlayerUI[playerNum].RechargeAoE(aoeNum, amount);
		}

		public void UseAoE(int aoeNum, int playerNum) {
			PlayerUI[playerNum].UseAoE(aoeNum);
		}

		public void RemoveAllAoE(int playerNum) {
			PlayerUI[playerNum].RemoveAllAoE();
		}
		#endregion

		#region LoadingUI
		/// <summary>
		/// While on, the Loading state makes Update skip all input. The index picks the spinner
		/// flags, and any index other than 0, 1 or 2 leaves the spinner as it was. Turning loading
		/// off always sets None, whatever the state was before loading.
		/// </summary>
		public void EnableLoading(bool on, int index = 0) {
			if (on) {
				currentState = UIState.Loading;

				_LoadingUI.SetMap();

				switch (index) {
					case 0:
						_LoadingUI.SetSpinnerLocation(true, false);
						break;
					case 1:
						_LoadingUI.SetSpinnerLocation(false, false);
						break;
					case 2:
						_LoadingUI.SetSpinnerLocation(false, true);
						break;
				}

				_LoadingCanvas.alpha = 1;
			}
			else {
				_LoadingCanvas.alpha = 0;
				currentState = UIState.None;
			}
		}

		#endregion

		#region MenuUI

		/// <summary>
		/// Hides the HUD, title and logo canvases behind a fully opaque background, then hands the
		/// rest of the title sequence to MenuRoutine.
		/// </summary>
		public void EnableMainMenu() {
			// Disable unwanted UI
			MainUI.alpha = 0;
			_TitleCanvas.alpha = 0;
			_ControllerCanvas.alpha = 0;
			_EarlyAccessCanvas.alpha = 0;
			Background.alpha = 1;

			StartCoroutine(MenuRoutine());
		}

		/// <summary>
		/// Steps: wait 1 s, fade the logo in, hold it, fade it out, play the intro with the main
		/// camera off, start hub audio, hide players, wait 2 s, then fade the title in over a
		/// background going from black to clear. Input is only accepted at the end, by selecting
		/// the start button.
		/// </summary>
		IEnumerator MenuRoutine() {
			currentState = UIState.Title;

			yield return new WaitForSeconds(1);

			bool skip_logo = false;
			// Alpha rises by 2 per second, so the fade takes about 0.5 s. Interact from either
			// player or Submit from player 0 ends it early and sets skip_logo so the hold is
			// skipped too.
			while (_ControllerCanvas.alpha < 1) {
				_ControllerCanvas.alpha += Time.deltaTime * 2;

				if (Game_InputManager.instance.CheckUIActionInput(UIActions.Interact, 0) || Game_InputManager.instance.CheckUIActionInput(UIActions.Interact, 1) || Game_InputManager.instance.CheckUIActionInput(UIActions.Submit, 0)) {
					skip_logo = true;
					break;
				}

				yield return null;
			}

			// The hold counts unscaled time, so it still runs out if Time.timeScale is 0. It lasts
			// up to 3 s unless a skip input arrives.
			var timer_s = 3.0f;
			while (timer_s > 0.0f) {
				timer_s -= Time.unscaledDeltaTime;

				if (skip_logo || Game_InputManager.instance.CheckUIActionInput(UIActions.Interact, 0) || Game_InputManager.instance.CheckUIActionInput(UIActions.Interact, 1) || Game_InputManager.instance.CheckUIActionInput(UIActions.Submit, 0)) {
					break;
				}

				yield return null;
			}

			// The fade-out cannot be skipped. It always runs to zero alpha at 2 per second.
			while (_ControllerCanvas.alpha > 0) {
				_ControllerCanvas.alpha -= Time.deltaTime * 2;
				yield return null;
			}

			// The main camera is off while the intro runs, and the coroutine waits on
			// StartIntroCutscene before switching back.
			mainCam.enabled = false;
			_GameIntroManager.gameObject.SetActive(true);
			yield return _GameIntroManager.StartIntroCutscene();
			mainCam.enabled = true;
			_GameIntroManager.gameObject.SetActive(false);

			inMainMenu = true;
			backgroundImage = Background.GetComponent<Image>();

			// Start background music for the title screen
			AudioHQ.instance.Play_MX_Milera_Recluse();
			AudioHQ.instance.Play_SX_Hub_Ambient();

			// Hide the players in the main menu
			for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
				PlayersManagementSystem.instance.GetPlayerController(i).DisappearImmediate();
			}

			OverlayMapManager.instance.ForceOff();

			yield return new WaitForSeconds(2);

			while (_TitleCanvas.alpha < 1) {
				// The blend factor is 1 minus the title alpha. At alpha 0 the background is black;
				// at 0.25 it is 75% of the way to black; at 1 it would be clear.
				backgroundImage.color = Color.Lerp(Color.clear, Color.black, (1 - _TitleCanvas.alpha) / 1); // Reverse linear blend from clear to black
				_TitleCanvas.alpha += Time.deltaTime * 2;
				yield return null;
			}

			// The loop stops once alpha reaches 1, before a frame with factor 0 is drawn, so the
			// clear color is set here.
			backgroundImage.color = Color.clear;

			atTitle = true;
			CanvasSwap(_TitleCanvas, true);
			CanvasSwap(Background, true);
			isInGameplay = false;
			EventSystem.current.SetSelectedGameObject(_TitleStartButton);
		}

		/// <summary>
		/// Acts once per title visit because inMainMenu is cleared first. A completed tutorial
		/// starts the hub through StartNormal, and otherwise the tutorial scene is loaded. The
		/// start button is deactivated so it cannot fire again.
		/// </summary>
		public void TutorialCheck() {
			if (inMainMenu) {
				inMainMenu = false;
				if (PlayerDataManager.instance.Data.TutorialCompleted) {
					StartCoroutine(StartNormal());
				}
				else {
					GoToTutorial();
				}

				_TitleStartButton.SetActive(false);
				EventSystem.current.SetSelectedGameObject(null);
			}
		}

		/// <summary>
		/// The loading screen and Loading state are set before the synchronous scene load, so
		/// Update ignores input during the switch.
		/// </summary>
		public void GoToTutorial() {
			Background.alpha = 0;
			CanvasSwap(_TitleCanvas, false);
			CanvasSwap(Background, false);
			EnableLoading(true);
			SceneManager.LoadScene("_DungeonTut");
		}

		/// <summary>
		/// Cross-fades the title out and the HUD in at 2 per second. It then restores the map,
		/// waits 1 s, teleports and shows every player, recalls the camera, and after 0.5 s hands
		/// control back. atTitle stays true until the very end.
		/// </summary>
		IEnumerator StartNormal() {
			CameraController.Get.ExitShopMode(true);

			while (_TitleCanvas.alpha > 0) {
				_TitleCanvas.alpha -= Time.deltaTime * 2;
				MainUI.alpha += Time.deltaTime * 2;
				yield return null;
			}

			// The loop ends on the title alpha alone, so the HUD alpha is forced to 1 here.
			MainUI.alpha = 1;

			OverlayMapManager.instance.ForceOn();

			yield return new WaitForSeconds(1);

			Background.alpha = 0;

			// Teleport the player in
			for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
				PlayersManagementSystem.instance.GetPlayerController(i).TeleportInEffect();
				PlayersManagementSystem.instance.GetPlayerController(i).Appear();
			}

			CameraController.Get.Recall();

			yield return new WaitForSeconds(0.5f);

			PlayersManagementSystem.instance.EnableAllPlayersMovement();

			CanvasSwap(_TitleCanvas, false);
			CanvasSwap(Background, false);
			isInGameplay = true;
			EventSystem.current.SetSelectedGameObject(null);

			currentState = UIState.None;

			atTitle = false;
		}
		#endregion

		#region Boss

		public void ShowEnemyHealth(float max, float current) {
			_EnemyHealthUI.SetHealth(max, current);
		}

		public void UpgradeBoss() {
			_EnemyHealthUI.GetComponent<Animation>().Play();
		}
		#endregion

		#region RuneUI
		/// <summary>
		/// Toggles rather than only returning: from None it enters the Rune state and leaves
		/// gameplay, and from any other state it goes back to None and gameplay. If the map was up,
		/// Show is called again.
		/// </summary>
		public void ReturnFromRuneUI() {
			if (currentState == UIState.None) {
				currentState = UIState.Rune;
				isInGameplay = false;
			}
			else {
				currentState = UIState.None;
				isInGameplay = true;
			}

			if (miniMapUp) {
				OverlayMapManager.instance.Show();
			}
		}
		#endregion

		#region SaveSystem

		public void ShowPlayerRespawnPrompt(int playerNum, bool on) {
			PlayerUI[playerNum].RespawnPrompt(on);
		}
		#endregion

		#region Hub
		/// <summary>
		/// Switches the pause menu to its hub layout, shows boss currency instead of run currency,
		/// and rebuilds the selectable snapshot for the remapper.
		/// </summary>
		public void InHub() {
			StartingPauseButton = StartingHubPauseButton;
			// Because && binds tighter than ||, this is false only when a TutorialManager exists
			// and the tutorial is completed. In every other case the back-to-hub button is hidden
			// and Continue, Options and Quit are linked directly so navigation skips it.
			if (TutorialManager.Get && !PlayerDataManager.instance.Data.TutorialCompleted || !TutorialManager.Get) {
				BackToHubButtonHub.SetActive(false);
				HubContinueButton.navigation = new Navigation() {
					mode = Navigation.Mode.Explicit,
					selectOnDown = HubOptionsButton
				};
				HubOptionsButton.navigation = new Navigation() {
					mode = Navigation.Mode.Explicit,
					selectOnUp = HubContinueButton,
					selectOnDown = HubQuitButton
				};
			}
			// The fast-travel reminder is shown only when no TutorialManager is present.
			if (TutorialManager.Get) {
				CanvasSwap(FastTravelReminder, false);
			}
			else {
				CanvasSwap(FastTravelReminder, true);
			}
			inHub = true;
			PlayerUI[0].CurrencyHolder.gameObject.SetActive(false);
			PlayerUI[0].UpdateBossCurrency(PlayerDataManager.instance.Data.BossCurrency);
			DungeonPauseUI.alpha = 0;
			DungeonPauseUI.interactable = false;
			DungeonPauseUI.blocksRaycasts = false;
			HubPauseUI.alpha = 1;
			HubPauseUI.interactable = true;
			HubPauseUI.blocksRaycasts = true;
			_TitleUI.ShowTitle(false);
			// Taken again on every hub or dungeon entry, so the list matches the objects of the
			// scene just loaded.
			GetAllSelectables();
		}

		/// <summary>
		/// The dungeon counterpart of InHub. It also repoints BackToHubButton to the dungeon copy,
		/// which InHub never sets back.
		/// </summary>
		public void InDungeon() {
			StartingPauseButton = StartingDungeonPauseButton;
			BackToHubButton = BackToHubButtonDungeon;
			inHub = false;
			PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);
			HubPauseUI.alpha = 0;
			HubPauseUI.interactable = false;
			HubPauseUI.blocksRaycasts = false;
			DungeonPauseUI.alpha = 1;
			DungeonPauseUI.interactable = true;
			DungeonPauseUI.blocksRaycasts = true;
			CanvasSwap(FastTravelReminder, false);
			GetAllSelectables();
		}
		#endregion
		#region MiniMap

		// Used to show or hide the maps while in boss rooms
		// If on is true then a boss fight doesn't exist so we can show the map
		// If on is false then we turn the map off
		// miniMapUp pretains the state registered when we hit boss room so we remember the
		// map state for after the boss fight
		public void MapShow(bool on) {
			// Besides hiding the map, inCombat blocks the map button in Update and the map restore
			// in PauseGame and the swap screens.
			if (!on) {
				inCombat = true;
				if (miniMapUp) {
					OverlayMapManager.instance.ForceOff();
				}
			}
			else {
				if (miniMapUp) {
					OverlayMapManager.instance.ForceOn();
				}

				inCombat = false;
			}
		}

		#endregion

		#region Teleport
		/// <summary>
		/// Enum.Parse throws for a name that matches no member. The current location's exit objects
		/// are toggled first. Then the destination's music and entry cutscene are chosen, and the
		/// fade is started with that cutscene. For example, going from ArmorShop to "Inn" applies
		/// the armor shop's going-out data, then uses the inn's music and going-in controller.
		/// </summary>
		public void HubTeleportTo(string tplocName) {
			HubTPLocation tplocToTP = (HubTPLocation)System.Enum.Parse(typeof(HubTPLocation), tplocName);
			// An empty array, so leaving from Hub, which has no going-out data here, makes the
			// loop below run zero times.
			Cutscene.ActivateObjects[] activateData = new Cutscene.ActivateObjects[0];

			switch (curPlayerLocation) {
				case HubTPLocation.Hub:
					break;
				case HubTPLocation.ArmorShop:
					activateData = armorShopTpData.goingOutCutsceneController.GetActivateData();
					break;
				case HubTPLocation.DyeShop:
					activateData = dyeShopTPData.goingOutCutsceneController.GetActivateData();
					break;
				case HubTPLocation.LoreShop:
					activateData = loreShopTPData.goingOutCutsceneController.GetActivateData();
					break;
				case HubTPLocation.WeaponShop:
					activateData = weaponShopTPData.goingOutCutsceneController.GetActivateData();
					break;
				case HubTPLocation.Inn:
					activateData = innTPData.goingOutCutsceneController.GetActivateData();
					break;
			}

			// Within each entry, activation happens before deactivation, and null arrays are
			// skipped.
			for (int i = 0; i < activateData.Length; i++) {
				if (activateData[i].objToActivate != null) {
					for (int j = 0; j < activateData[i].objToActivate.Length; j++) {
						activateData[i].objToActivate[j].SetActive(true);
					}
				}

				if (activateData[i].objToDeactivate != null) {
					for (int j = 0; j < activateData[i].objToDeactivate.Length; j++) {
						activateData[i].objToDeactivate[j].SetActive(false);
					}
				}
			}

			// TP OUTSIDE CUTSCENE 
			Cutscene.CutsceneController cutscene = null;

			// All six members are covered, so cutscene is set for any parsed name.
			switch (tplocToTP) {
				case HubTPLocation.Hub:
					AudioHQ.instance.Play_MX_Milera_Recluse();
					cutscene = portalTpData.goinInCutsceneController;
					break;
				case HubTPLocation.ArmorShop:
					AudioHQ.instance.Play_MX_Milera_Garrel();
					cutscene = armorShopTpData.goinInCutsceneController;
					break;
				case HubTPLocation.DyeShop:
					AudioHQ.instance.Play_MX_Milera_Laurence();
					cutscene = dyeShopTPData.goinInCutsceneController;
					break;
				case HubTPLocation.LoreShop:
					AudioHQ.instance.Play_MX_Milera_Fredric();
					cutscene = loreShopTPData.goinInCutsceneController;
					break;
				case HubTPLocation.WeaponShop:
					AudioHQ.instance.Play_MX_Milera_Vernon();
					cutscene = weaponShopTPData.goinInCutsceneController;
					break;
				case HubTPLocation.Inn:
					AudioHQ.instance.Play_MX_Milera_Frank();
					cutscene = innTPData.goinInCutsceneController;
					break;
			}

			// BEGIN TP
			inCutscene = true;
			curPlayerLocation = tplocToTP;

			cutscene.OverrideCurEvent(3);
			CameraController.Get.disableTracking = true;
			CameraController.Get.ResetCamVelocity();
			_CameraFade.Fade(true, 0.25f, cutscene, true);
			CanvasSwap(_HubTeleporterUI, false);
			currentState = UIState.None;
			Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
			Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);
			Input.ResetInputAxes();
			EventSystem.current.SetSelectedGameObject(null);
			PlayersManagementSystem.instance.EnableAllPlayersMovement();
		}
		#endregion

		#region DungeonClearUI
		/// <summary>
		/// Freezes the players behind the dungeon-clear screen. Update closes it on Submit once
		/// allowContinueDungeonClearUI is set.
		/// </summary>
		public void DungeonCleared() {
			CanvasSwap(DungeonClearCanvas, true);
			currentState = UIState.DungeonClear;
			_DungeonClearUI.GetDungeonInfo();
			PlayersManagementSystem.instance.DisableAllPlayersMovement();
		}
		#endregion
		#region WeaponSwap
		/// <summary>
		/// Opens the swap screen against this player's current weapon. lastselect is cleared so
		/// Update does not restore a stale pause-menu selection into the swap screen.
		/// </summary>
		public void ShowWeaponSwap(WeaponCreationManager.Weapon swap, WeaponSwapObj obj, int playerNum, HubWeaponSwap hubObj = null) {
			WeaponSwap.Show(PlayerItemManager.GameData.CurWeapon[playerNum], swap, obj, hubObj, playerNum);
			instance.lastselect = null;
			currentState = UIState.WeaponSwap;
			isInGameplay = false;
			AudioHQ.instance.Play_SX_UI_Menu_Select();

			// In combat the map is already forced off by MapShow, so it is only hidden here
			// outside combat.
			if (!inCombat && miniMapUp) {
				OverlayMapManager.instance.ForceOff();
			}
		}

		public void ReturnFromWeaponSwap() {
			currentState = UIState.None;
			isInGameplay = true;

			if (miniMapUp) {
				OverlayMapManager.instance.Show();
			}
		}
		#endregion

		#region TrinketSwap
		/// <summary>
		/// Reuses the WeaponSwap state, so Update treats the trinket screen the same as the weapon
		/// screen.
		/// </summary>
		public void ShowTrinketSwap(PlayerItems.TrinketBonus swap, TrinketSwapObj obj, int playerNum) {
			TrinketSwap.Show(PlayerItemManager.GameData.EquippedTrinket[playerNum], swap, obj);
			instance.lastselect = null;
			currentState = UIState.WeaponSwap;
			isInGameplay = false;

			if (!inCombat && miniMapUp) {
				OverlayMapManager.instance.ForceOff();
			}
		}

		public void ReturnFromTrinketSwap() {
			currentState = UIState.None;
			isInGameplay = true;

			if (miniMapUp) {
				OverlayMapManager.instance.Show();
			}
		}
		#endregion
		#region DialogueUI
		/// <summary>
		/// Player 2's icon is always a gamepad icon (Xbox or the other pad). Player 1's follows the
		/// active control type: a gamepad icon for a controller, or the mouse-mode icon for
		/// keyboard. Any other control type leaves the sprite unchanged. The icon lives on the
		/// prompt's first child Image.
		/// </summary>
		public void ShowPlayerButton(bool on, int playerNum) {
			if (playerNum == 1) {
				// Update the button type based on the current controller
				if (ControlsManager.Get.curControllerInput == ControlsManager.ControllerInput.Xbox) {
					_PlayerControlButton[playerNum].transform.GetChild(0).GetComponent<Image>().sprite = _PlayerControlButtonControllerIcon;
				}
				else {
					_PlayerControlButton[playerNum].transform.GetChild(0).GetComponent<Image>().sprite = _PlayerControlButtonControllerPS4Icon;
				}
			}
			else {
				if (InputData.ControlsType == InputData.ControlType.Controller) {
					if (ControlsManager.Get.curControllerInput == ControlsManager.ControllerInput.Xbox) {
						_PlayerControlButton[playerNum].transform.GetChild(0).GetComponent<Image>().sprite = _PlayerControlButtonControllerIcon;
					}
					else {
						_PlayerControlButton[playerNum].transform.GetChild(0).GetComponent<Image>().sprite = _PlayerControlButtonControllerPS4Icon;
					}
				}
				else if (InputData.ControlsType == InputData.ControlType.Keyboard) {
					_PlayerControlButton[playerNum].transform.GetChild(0).GetComponent<Image>().sprite = _PlayerControlButtonControllerMouseModeIcon;
				}
			}

			// Show the button
			if (on) {
				_PlayerControlButton[playerNum].alpha = 1;
			}
			else {
				_PlayerControlButton[playerNum].alpha = 0;
			}
		}

		/// <summary>
		/// Changes only alpha, which is what DialogueUp reads. The fast-travel reminder is hidden
		/// during dialogue and brought back only in the hub.
		/// </summary>
		public void ShowDialogueUI(bool on) {
			if (on) {
				_DialogueUI.alpha = 1;
				FastTravelReminder.alpha = 0;
			}
			else {
				_DialogueUI.alpha = 0;
				FastTravelReminder.alpha = inHub ? 1 : 0;
			}
		}
		#endregion
		#region PauseUI&OptionsUI

		/// <summary>
		/// Does nothing after the end game, while player 0 is in a shop, or on the title screen.
		/// Pausing sets Time.timeScale to 0, so anything driven by scaled time stalls until
		/// unpause, including WaitForSeconds and SmoothCanvasSwapRoutine.
		/// </summary>
		public void PauseGame(bool pause, int playerNum = 0) {
			if (isEndGame || PlayersManagementSystem.instance.GetPlayerController(0).isInShop || currentState == UIState.Title)
				return;


			// Unpause and go back to menu navigation
			if (!pause) {
				CanvasSwap(PauseUI, false);

				MainUI.alpha = 1;
				isInGameplay = true;
				EventSystem.current.SetSelectedGameObject(null);
				Time.timeScale = 1;

				if (AudioHQ.instance) {
					AudioHQ.instance.ResumeAllAudio();
				}

				currentState = UIState.None;
				paused = false;

				// The map is brought back only if it was up before and no boss fight has hidden
				// it.
				if (!inCombat && miniMapUp) {
					OverlayMapManager.instance.ForceOn();
				}
			}
			// Pause and move to pause menu
			else {
				CanvasSwap(PauseUI, true);
				MainUI.alpha = 0;
				// The buffs and rune panels are filled for the player who pressed pause, as passed
				// from Update.
				PlayerBuffs.Open(playerNum);
				RuneUI.Setup(playerNum);

				if (AudioHQ.instance) {
					AudioHQ.instance.PauseAllAudio();
				}

				Time.timeScale = 0;
				ControllerRumble.Get.StopRumbles();

				isInGameplay = false;

				EventSystem.current.SetSelectedGameObject(StartingPauseButton);

				currentState = UIState.Paused;
				paused = true;

				if (!inCombat && miniMapUp) {
					OverlayMapManager.instance.ForceOff();
				}
			}
		}

		/// <summary>
		/// Clears miniMapUp after the final Show call, so later menus will not try to restore the
		/// map. Control then passes to EndGameManager if it exists, or else to Continue, which
		/// restarts because isEndGame is already true.
		/// </summary>
		public void EndGame(bool win) {
			_CutsceneBars.Hide();
			isEndGame = true;

			if (miniMapUp) {
				OverlayMapManager.instance.Show();
			}

			miniMapUp = false;

			_EnemyHealthUI._Canvas.alpha = 0;
			_EnemyHealthUI.GetComponent<Animation>().Stop();
			currentState = UIState.EndGame;

			PlayerUIHolder.alpha = 0;
			PlayerUI[0].CurrencyHolder.gameObject.SetActive(false);
			PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);

			// global:: is needed because this method's own name, EndGame, would otherwise hide the
			// namespace of the same name.
			if (global::EndGame.EndGameManager.instance) {
				global::EndGame.EndGameManager.instance.Go(win);
			}
			else {
				Continue();
			}
		}

		/// <summary>
		/// Before the end game this toggles pause. After it, it restarts. Submit is cleared in both
		/// cases so the same press is not handled twice.
		/// </summary>
		public void Continue() {
			if (!isEndGame) {
				PauseGame(!paused);
			}
			else {
				Restart();
			}

			Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
		}

		/// <summary>
		/// Static settings survive LoadScene, so Time.timeScale (possibly 0 from the pause) and the
		/// static run data are reset here before build-index 0 is loaded. Saving happens first
		/// unless disableSave is set.
		/// </summary>
		public void Restart(bool disableSave = false) {
			EnableLoading(true);

			if (AudioHQ.instance) {
				AudioHQ.instance.Stop_MX();
				AudioHQ.instance.UnloadSoundbanks();
				// Audio is resumed after the soundbanks are unloaded, so a paused audio state is
				// not carried into the next scene.
				AudioHQ.instance.ResumeAllAudio();
			}

			if (PlayerManager.ChallengeShrineActivated) {
				PlayerManager.ChallengeShrineActivated = false;
			}

			Time.timeScale = 1;

			if (!disableSave) {
				PlayerDataManager.instance.Data.SaveData();
			}

			PlayerDataManager._CurrentDifficulty = PlayerDataManager.DifficultyTypes.Easy;
			PlayerDataManager.bossesThisRun = new List<BossLair.BossType>();
			PlayerDataManager.bossNamesThisRun.Clear();
			PlayerManager.HasTakenDamageDuringARun = false;
			SceneManager.LoadScene(0);
		}

		/// <summary>
		/// Opens the confirmation with focus on No, keeps the game paused, and starts the one-frame
		/// wait so the press that opened it is not read as an answer.
		/// </summary>
		public void BackToHub() {
			CanvasSwap(AreYouSureUI, true);
			EventSystem.current.SetSelectedGameObject(AreYouSureNoButton);
			paused = true;
			optionsWait = true;
			areYouSureUp = true;
			Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
			Game_InputManager.skippingUIInput[0] = true;
			Game_InputManager.skippingUIInput[1] = true;
		}

		/// <summary>
		/// Closes the confirmation and returns focus to the layout's back-to-hub button, again with
		/// a one-frame wait.
		/// </summary>
		public void DenyConfirmationScreen() {
			CanvasSwap(AreYouSureUI, false);
			EventSystem.current.SetSelectedGameObject(BackToHubButton);
			paused = true;
			optionsWait = true;
			areYouSureUp = false;
			Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
			Game_InputManager.skippingUIInput[0] = true;
			Game_InputManager.skippingUIInput[1] = true;
		}

		/// <summary>
		/// Hides whichever screen it was opened from, the pause menu or the title, depending on
		/// atTitle. Setting the Options state lets Update's Cancel branch handle backing out.
		/// </summary>
		public void Options() {
			AudioHQ.instance.Play_SX_UI_Menu_Select();

			CanvasSwap(OptionsUI, true);
			CanvasSwap(OptionsButtonHolder, true);

			if (!atTitle) {
				CanvasSwap(PauseUI, false);
			}
			else {
				CanvasSwap(_TitleCanvas, false);
			}

			EventSystem.current.SetSelectedGameObject(StartingOptionsButton);

			currentState = UIState.Options;
			paused = true;
			optionsWait = true;
		}

		/// <summary>
		/// If the reset prompt is open, only that prompt closes, and the method returns before the
		/// one-frame wait is set. Otherwise it returns to the pause menu or the title.
		/// </summary>
		public void LeaveOptions() {
			Game_InputManager.instance.ResetUIActionInput(UIActions.Submit, 0);
			Game_InputManager.instance.ResetUIActionInput(UIActions.Cancel, 0);

			if (_OptionsManager.resetPromptUp) {
				_OptionsManager.DenyResetData();
				return;
			}
			else {
				AudioHQ.instance.Play_SX_UI_Menu_Back();
				if (!instance.atTitle) {
					CanvasSwap(OptionsUI, false);
					CanvasSwap(PauseUI, true);

					// Only InDungeon sets the dungeon pause canvas to full alpha, so this tells
					// which layout's options button to focus.
					if (DungeonPauseUI.alpha == 1) {
						EventSystem.current.SetSelectedGameObject(OptionsButtonDungeon);
					}
					else {
						EventSystem.current.SetSelectedGameObject(OptionsButton);
					}

					currentState = UIState.Paused;
					paused = true;
				}
				else {
					CanvasSwap(OptionsUI, false);
					CanvasSwap(_TitleCanvas, true);
					EventSystem.current.SetSelectedGameObject(_TitleStartButton);
					currentState = UIState.Title;
					paused = false;
				}
			}

			optionsWait = true;
			Game_InputManager.skippingUIInput[0] = true;
			Game_InputManager.skippingUIInput[1] = true;
		}

		public void ExitGame() {
			Application.Quit();
		}

		public void OptionsWait() {
			optionsWait = true;
		}
		#endregion
		#region CanvasChange

		// Swap canvas group and make it interactable and blocks raycasts
		public void CanvasSwap(CanvasGroup c, bool on) {
			// Hiding is done only through alpha, interactable and blocksRaycasts. The GameObject
			// stays active, so GetAllSelectables still finds hidden selectables.
			if (on) {
				c.alpha = 1;
				c.interactable = true;
				c.blocksRaycasts = true;
			}
			else {
				c.alpha = 0;
				c.interactable = false;
				c.blocksRaycasts = false;
			}
		}

		/// <summary>
		/// Fades over duration seconds of scaled time. interactable and blocksRaycasts change only
		/// at the end. With a duration of 0.5 and on set, alpha is about 0.5 after 0.25 s and is
		/// then forced to 1. A duration of zero or less applies the end state at once.
		/// </summary>
		public void SmoothCanvasSwap(CanvasGroup c, bool on, float duration) {
			StartCoroutine(SmoothCanvasSwapRoutine(c, on, duration));
		}

		IEnumerator SmoothCanvasSwapRoutine(CanvasGroup c, bool on, float duration) {
			float timeSoFar = 0;
			while (timeSoFar < duration) {
				if (on) {
					c.alpha = timeSoFar / duration;
				}
				else {
					c.alpha = 1 - (timeSoFar / duration);
				}
				// Scaled delta time is 0 while paused, so a fade started during pause does not
				// advance until unpause.
				timeSoFar += Time.deltaTime;
				yield return null;
			}

			if (on) {
				c.alpha = 1;
				c.interactable = true;
				c.blocksRaycasts = true;
			}
			else {
				c.alpha = 0;
				c.interactable = false;
				c.blocksRaycasts = false;
			}
		}

		// Swap canvas group and make it interactable and blocks raycasts
		public void CanvasOn(CanvasGroup c) {
			CanvasSwap(c, true);
		}

		// Swap canvas group and make it not interactable or blocks raycasts
		public void CanvasOff(CanvasGroup c) {
			CanvasSwap(c, false);
		}
		#endregion

		/// <summary>
		/// Clears focus, but in any menu state Update restores lastselect on the next frame.
		/// </summary>
		public void SwitchEventTarget_Null() {
			EventSystem.current.SetSelectedGameObject(null);
		}

		#endregion

		/// <summary>
		/// Pairs a selectable with the navigation it had when the snapshot was taken, which
		/// RemapperClosed writes back.
		/// </summary>
		struct SelectableUI {
			public Selectable selectable;
			public Navigation nav;
		}
	}
}
