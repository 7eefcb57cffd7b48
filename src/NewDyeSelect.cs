/*
 * Runs a dye station where one player at a time recolours the three colour slots of their equipped
 * armour. Trigger colliders record which players stand nearby. Update opens the station on
 * Interact, then each frame reads the EventSystem selection to track three levels (category
 * column, bottle row, dye grid), turns the model and handles Cancel. Pending colours are stored as
 * the names of the three bottle buttons' parents, where an empty name means keep the colour
 * already worn. ChangeColor writes these names and SetColors turns them into an EquipArmorPiece
 * call.
 */
using PlayerData;
using PlayerItems;
using LannoDor;
using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NewDyeSelect : MonoBehaviour
{
    /// <summary>
    /// Awake forces this to false. When true, CheckUnlocks tints every matched dye as available.
    /// </summary>
    public bool OVERRIDEUNLOCKS;

    [Header("References")]
    [Space]
    public CanvasGroup mainCanvas;
    /// <summary>
    /// Index 0 stands for all five pieces at once, and index n above 0 stands for categoryOrder[n -
    /// 1]. Connector is indexed the same way.
    /// </summary>
    public GameObject[] CategoryButtons;
    /// <summary>
    /// The three bottle slot buttons. The index matched here becomes curBottleCategory: 0 is
    /// primary, 1 is secondary, anything else is tertiary.
    /// </summary>
    public GameObject[] DyeCategoryButtons;
    /// <summary>
    /// Child 0 is the reset button that restores prefab defaults. Each later child is a dye whose
    /// GameObject name must equal a master dye colour name, and its sibling index minus one picks
    /// its bottle sprite.
    /// </summary>
    public GridLayoutGroup dyeGrid;
    public Transform playerPos;
    public Transform camPos;
    public Image primaryBottle, secondaryBottle, tertiaryBottle;
    public GameObject[] Connector;
    public Transform Selector;
    public Transform rotator;
    public GameObject newArrowObj;
    public GameObject playerLight;

    /// <summary>
    /// Indexed by the integer value of ArmorColors.ColorsToSet, so its order must follow that enum.
    /// Index 35 is also used whenever a bottle is cleared.
    /// </summary>
    [SerializeField] private Sprite[] bottleRefs;
    [Header("CategoryData")]
    [SerializeField] private PlayerItems.PlayerArmorType[] categoryOrder;
    private PlayerController playerInteracting;
    /// <summary>
    /// inCategory and inGrid say which level the selection is at. When both are false, the
    /// selection is in the category column.
    /// </summary>
    private bool inCategory;
    private bool inGrid;
    private int curCategory;
    private int curBottleCategory;
    /// <summary>
    /// One flag per playerNum, set by the trigger callbacks. It has two slots, and Update is
    /// bounded to match.
    /// </summary>
    private bool[] touchingPlayers = new bool[2];
    private GameObject objSelectedLastFrame;

    void Awake()
    {
        OVERRIDEUNLOCKS = false;
        // The station canvas starts hidden, and PlayerEnter fades it in.
        UI_Manager.instance.CanvasSwap(mainCanvas, false);
        CheckUnlocks();
    }

    void Start()
    {
        // The arrow shows only while the dye tutorial is still open and the general tutorial has
        // been completed.
        if (!UI_Manager.instance._StationTutorialManager.AlreadyCompleted(StationTutorialManager.Station.Dye, this.gameObject) && PlayerDataManager.instance.Data.TutorialCompleted)
        { if (newArrowObj) newArrowObj.SetActive(true); }
        else
        { if (newArrowObj) newArrowObj.SetActive(false); }
    }

    /// <summary>
    /// Starts at 1 because child 0 is the reset button, which has no dye entry. Each child is
    /// compared by name against every master dye, and a child with no match keeps its tint. Black
    /// is the locked marker that ChangeColor checks.
    /// </summary>
    void CheckUnlocks()
    {
        for (int i = 1; i < dyeGrid.transform.childCount; i++)
        {
            for (int j = 0; j < PlayerItemManager.GameData.MASTER_ARMORDYE_LIST.Count; j++)
            {
                if (PlayerItemManager.GameData.MASTER_ARMORDYE_LIST[j].Color.Name.ToString().Equals(dyeGrid.transform.GetChild(i).name))
                {
                    if (PlayerItemManager.GameData.MASTER_ARMORDYE_LIST[j].IsUnlocked || OVERRIDEUNLOCKS)
                    { dyeGrid.transform.GetChild(i).GetChild(0).GetComponent<Image>().color = Color.white; }
                    else
                    { dyeGrid.transform.GetChild(i).GetChild(0).GetComponent<Image>().color = Color.black; }
                }
            }
        }
    }

    IEnumerator UpdateEquippedBottles()
    {
        // Waiting for end of frame lets this refresh run after the frame's UI callbacks, so the
        // bottles show the colours the piece now wears.
        yield return new WaitForEndOfFrame();
        // PlayerLeave may have cleared the player during the wait.
        if (!playerInteracting) { yield break; }
        Connector[curCategory].SetActive(true);
        // Category 0 covers pieces that may differ in colour, so its bottles keep whatever the
        // player set.
        if (curCategory != 0)
        {
            // The reset button is tinted white so that ChangeColor accepts it in a single-piece
            // category.
            dyeGrid.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
            PlayerArmorPiece equippedArmor = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].HeadPiece;
            // HeadPiece stays as the fallback for an armour type with no case.
            switch (categoryOrder[curCategory - 1])
            {
                case PlayerArmorType.Head:
                    equippedArmor = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].HeadPiece; break;
                case PlayerArmorType.Shoulders:
                    equippedArmor = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ShouldersPiece; break;
                case PlayerArmorType.Chest:
                    equippedArmor = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ChestPiece; break;
                case PlayerArmorType.Arms:
                    equippedArmor = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ArmsPiece; break;
                case PlayerArmorType.Legs:
                    equippedArmor = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].LegsPiece; break;
                default:
                    break;
            }
            // Writing the worn colour names into the bottles means SetColors re-applies those same
            // colours for slots the player leaves alone.
            primaryBottle.transform.parent.name = equippedArmor.Colors[playerInteracting.playerNum]._Colors[0].ToString();
            primaryBottle.sprite = bottleRefs[(int)equippedArmor.Colors[playerInteracting.playerNum]._Colors[0]];
            secondaryBottle.transform.parent.name = equippedArmor.Colors[playerInteracting.playerNum]._Colors[1].ToString();
            secondaryBottle.sprite = bottleRefs[(int)equippedArmor.Colors[playerInteracting.playerNum]._Colors[1]];
            tertiaryBottle.transform.parent.name = equippedArmor.Colors[playerInteracting.playerNum]._Colors[2].ToString();
            tertiaryBottle.sprite = bottleRefs[(int)equippedArmor.Colors[playerInteracting.playerNum]._Colors[2]];
        }
    }

    /// <summary>
    /// Index 0 and 1 pick primary and secondary. Any other value picks tertiary.
    /// </summary>
    void MoveSelector()
    {
        if (curBottleCategory == 0)
        { Selector.transform.parent = primaryBottle.transform.parent; }
        else if (curBottleCategory == 1)
        { Selector.transform.parent = secondaryBottle.transform.parent; }
        else
        { Selector.transform.parent = tertiaryBottle.transform.parent; }
        // As first sibling it is drawn before the bottle image, so it sits behind it. A zero local
        // position centres it on the button.
        Selector.transform.SetAsFirstSibling();
        Selector.transform.localPosition = Vector3.zero;
    }

    public virtual void Update()
    {
        // Bounded by both the flag array and the live player count.
        for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
        {
            // An open dialogue stops all station handling for this frame.
            if (UI_Manager.instance.DialogueUp) { break; }
            if (touchingPlayers[i] || playerInteracting)
            {
                // These states pause the station without closing it, so an open session carries on
                // once they end.
                if (UI_Manager.instance._StationTutorialManager.isActivated || UI_Manager.instance.currentState == UI_Manager.UIState.Rune || UI_Manager.instance.currentState == UI_Manager.UIState.Paused
                    || UI_Manager.instance.currentState == UI_Manager.UIState.Options || UI_Manager.instance.currentState == UI_Manager.UIState.WeaponSwap || UI_Manager.instance.currentState == UI_Manager.UIState.GuideBook) { continue; }

                if (playerInteracting)
                {
                    UpdateCanvas();
                    RotateObject();
                    // Navigation waits while the camera is moving.
                    if (!CameraController.Get.movingCamera)
                    { ButtonInput(); }
                }
                else if (!CameraController.Get.movingCamera)
                {
                    // Any nearby player can open the station with their own Interact, and that
                    // player becomes playerInteracting.
                    if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
                    { PlayerEnter(i); }
                }
            }
        }
    }

    void UpdateCanvas()
    {
        // The selection is checked against the category buttons first, then the bottle buttons.
        // Anything else is treated as a grid button.
        bool validNextObj = false;
        inCategory = false;
        for (int i = 0; i < CategoryButtons.Length; i++)
        {
            if (EventSystem.current.currentSelectedGameObject == CategoryButtons[i])
            {
                validNextObj = true;
                if (curCategory != i)
                {
                    Connector[curCategory].SetActive(false);
                    // Switching to the all-pieces category clears the bottles, since they held the
                    // colours of the single piece just left.
                    if (i == 0)
                    {
                        primaryBottle.transform.parent.name = string.Empty;
                        primaryBottle.sprite = bottleRefs[35];
                        secondaryBottle.transform.parent.name = string.Empty;
                        secondaryBottle.sprite = bottleRefs[35];
                        tertiaryBottle.transform.parent.name = string.Empty;
                        tertiaryBottle.sprite = bottleRefs[35];
                    }
                }
                inGrid = false;
                curCategory = i;
                break;
            }
        }
        if (!validNextObj)
        {
            inCategory = true;
            bool valid = false;
            for (int i = 0; i < DyeCategoryButtons.Length; i++)
            {
                if (EventSystem.current.currentSelectedGameObject == DyeCategoryButtons[i])
                {
                    valid = true;
                    // Moving from the grid onto a bottle snaps the selection back to the bottle
                    // being edited, so the edited slot does not change that way.
                    if (inGrid)
                    { EventSystem.current.SetSelectedGameObject(DyeCategoryButtons[curBottleCategory]); }
                    else if (curBottleCategory != i)
                    {
                        curBottleCategory = i;
                        MoveSelector();
                    }
                    inGrid = false;
                    break;
                }
            }
            // Neither list matched, so the selection is taken to be in the dye grid.
            if (!valid) { inCategory = false; inGrid = true; }
        }
        // Started on every call, which means once per UpdateCanvas call for as long as the station
        // is open.
        StartCoroutine(UpdateEquippedBottles());
    }

    public virtual void RotateObject()
    {
        // Keyboard Z or C and the same axis from both players' controllers are summed into x, and
        // values inside ±0.3 are zeroed. For example, holding Z gives x = -1, and rotating about
        // -up by -3 degrees turns the player and rotator 3 degrees about world up per call. Z
        // together with a full opposite stick sums to 0 and turns nothing.
        float x = 0, y = 0, z = 0;
        if (Input.GetKey(KeyCode.Z)) { x = -1f; }
        else if (Input.GetKey(KeyCode.C)) { x = 1f; }

        x += Game_InputManager.instance.GetPlayer(1).GetAxis(7);
        y += Game_InputManager.instance.GetPlayer(1).GetAxis(6);
        z += Game_InputManager.instance.GetPlayer(1).GetAxis(4);

        x += Game_InputManager.instance.GetPlayer(0).GetAxis(7);
        y += Game_InputManager.instance.GetPlayer(0).GetAxis(6);
        z += Game_InputManager.instance.GetPlayer(0).GetAxis(4);

        if (x < 0.3f && x > -0.3f) { x = 0; }
        if (y < 0.3f && y > -0.3f) { y = 0; }
        if (z < 0.3f && z > -0.3f) { z = 0; }

        playerInteracting.transform.Rotate(Vector3.up * -1, x * 3, Space.World);
        rotator.Rotate(Vector3.up * -1, x * 3, Space.World);
        // The audio parameter follows the turn rate, so a still model sends 0.
        AudioHQ.instance.SetRTPC("dye_rotation_speed", Mathf.Abs(x));
    }

    void ButtonInput()
    {
        // Only player 0's Cancel is read here, whichever player opened the station.
        if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, 0))
        {       
            // Cancel steps back one level. From the grid it returns to the current bottle, from
            // the bottle row to the current category button with primary reselected, and from the
            // category column it leaves the station.
            if (inGrid)
            {
                if (curBottleCategory == 0)
                { EventSystem.current.SetSelectedGameObject(primaryBottle.transform.parent.gameObject); }
                else if (curBottleCategory == 1)
                { EventSystem.current.SetSelectedGameObject(secondaryBottle.transform.parent.gameObject); }
                else
                { EventSystem.current.SetSelectedGameObject(tertiaryBottle.transform.parent.gameObject); }
                inGrid = false;
                AudioHQ.instance.Play_SX_UI_Menu_Back();
            }
            else if (inCategory)
            {
                EventSystem.current.SetSelectedGameObject(CategoryButtons[curCategory]);
                curBottleCategory = 0;
                MoveSelector();
                inCategory = false;
                AudioHQ.instance.Play_SX_UI_Menu_Back();
            }
            else
            {
                PlayerLeave();
                AudioHQ.instance.Play_SX_UI_Menu_Back();
            }
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
        }
    }

    public void PlayerEnter(int playerNum)
    {
        playerLight.SetActive(true);
        AudioHQ.instance.Play_SX_UI_Patch_Note();
        AudioHQ.instance.Play_SX_UI_Menu_Select();
        AudioHQ.instance.Play_SX_UI_Dye_Rotate(this.gameObject);

        // Until the dye tutorial is completed, Interact only starts the tutorial and freezes
        // movement. The station opens on a later Interact, since Update skips while the tutorial
        // is active.
        if (!UI_Manager.instance._StationTutorialManager.AlreadyCompleted(StationTutorialManager.Station.Dye, this.gameObject))
        {
            if (newArrowObj) newArrowObj.SetActive(false);
            UI_Manager.instance._StationTutorialManager.Activate(StationTutorialManager.Station.Dye, playerNum);
            UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;

            UI_Manager.instance.ShowPlayerButton(false, playerNum);
            ResetAInput();
            PlayersManagementSystem.instance.DisableAllPlayersMovement();
            return;
        }

        // The previous category's connector is hidden before curCategory is reset.
        // UpdateEquippedBottles then lights connector 0.
        Connector[curCategory].SetActive(false);
        curCategory = 0;
        curBottleCategory = 0;
        MoveSelector();
        inGrid = inCategory = false;
        // Unlocks are read again on every entry, so dyes gained since Awake show as available.
        CheckUnlocks();
        // Bottles start empty, so every slot keeps the colour already worn until a dye is picked.
        primaryBottle.transform.parent.name = string.Empty;
        primaryBottle.sprite = bottleRefs[35];
        secondaryBottle.transform.parent.name = string.Empty;
        secondaryBottle.sprite = bottleRefs[35];
        tertiaryBottle.transform.parent.name = string.Empty;
        tertiaryBottle.sprite = bottleRefs[35];
        UI_Manager.instance.SmoothCanvasSwap(mainCanvas, true, 0.5f);
        UI_Manager.instance.PlayerUIHolder.alpha = 0;
        UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);
        UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;

        UI_Manager.instance.ShowPlayerButton(false, playerNum);
        playerInteracting = (PlayersManagementSystem.instance.GetPlayerController(playerNum));
        PlayersManagementSystem.instance.DisableAllPlayersMovement();
        playerInteracting.WalkToPosition(playerPos.position, string.Empty, 0, playerPos.position + playerPos.transform.forward, false, default(Vector3), null, false);
        CameraController.Get.ShopMode(camPos, transform);

        // Submit is cleared so the press that opened the station is not also read as a Submit on
        // the selected button.
        ResetAInput();
        EventSystem.current.SetSelectedGameObject(CategoryButtons[curCategory]);
        StartCoroutine(UpdateEquippedBottles());
    }

    public void PlayerLeave()
    {
        playerLight.SetActive(false);
        AudioHQ.instance.Stop_SX_UI_Dye_Rotate(this.gameObject);
        AudioHQ.instance.Play_SX_UI_Patch_Note();
        UI_Manager.instance.SmoothCanvasSwap(mainCanvas, false, 0.25f);
        UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(true);
        UI_Manager.instance.PlayerUIHolder.alpha = 1;
        CameraController.Get.ExitShopMode(false);
        // Cancel is cleared so the press that closed the station is not read again.
        ResetBInput();
        PlayersManagementSystem.instance.EnableAllPlayersMovement();
        if (playerInteracting)
        { UI_Manager.instance.ShowPlayerButton(true, playerInteracting.playerNum); }
        playerInteracting.isSelectingWeapon = false;
        UI_Manager.instance.currentState = UI_Manager.UIState.None;

        // Clearing the selection and playerInteracting ends the session, and Update then waits for
        // a new Interact.
        EventSystem.current.SetSelectedGameObject(null);
        playerInteracting = null;
    }

    /// <summary>
    /// ResetAInput and ResetBInput each clear Unity's legacy input axes plus one UI action, Submit
    /// or Cancel, for player 0 only.
    /// </summary>
    public void ResetAInput()
    {
        Input.ResetInputAxes();
        Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
    }

    public void ResetBInput()
    {
        Input.ResetInputAxes();
        Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
    }

    public void ChangeColor(GameObject button)
    {
        // A black icon marks a locked dye (see CheckUnlocks), so pressing it does nothing.
        if (button.transform.GetChild(0).GetComponent<Image>().color != Color.black)
        {
            AudioHQ.instance.Play_SX_UI_Dye_Select();
            // In a single-piece category, the reset button loads the current bottle with the
            // default colour from the equipped piece's prefab, and the final else branch then
            // equips it.
            if (button.transform.GetSiblingIndex() == 0 && curCategory != 0)
            {
                string keycode = string.Empty;
                switch (categoryOrder[curCategory - 1])
                {
                    case PlayerArmorType.Head:
                        keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].HeadPiece.Keycode; break;
                    case PlayerArmorType.Shoulders:
                        keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ShouldersPiece.Keycode; break;
                    case PlayerArmorType.Chest:
                        keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ChestPiece.Keycode; break;
                    case PlayerArmorType.Arms:
                        keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ArmsPiece.Keycode; break;
                    case PlayerArmorType.Legs:
                        keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].LegsPiece.Keycode; break;
                    default:
                        break;
                }
                // The prefab is looked up by the worn piece's keycode, so the defaults come from
                // that piece's ArmorColorSetPiece.
                GameObject equippedArmor = PlayerItemManager.instance.GetArmorPrefab(keycode, categoryOrder[curCategory - 1]);
                ArmorColors.ArmorColorSetPiece equippedColors = equippedArmor.GetComponent<ArmorColors.ArmorColorSetPiece>();
                if (curBottleCategory == 0)
                {
                    primaryBottle.transform.parent.name = equippedColors.PrimaryColor.ToString();
                    primaryBottle.sprite = bottleRefs[(int)equippedColors.PrimaryColor];
                }
                else if (curBottleCategory == 1)
                {
                    secondaryBottle.transform.parent.name = equippedColors.SecondaryColor.ToString();
                    secondaryBottle.sprite = bottleRefs[(int)equippedColors.SecondaryColor];
                }
                else
                {
                    tertiaryBottle.transform.parent.name = equippedColors.TertiaryColor.ToString();
                    tertiaryBottle.sprite = bottleRefs[(int)equippedColors.TertiaryColor];
                }
            }
            else if (button.transform.GetSiblingIndex() > 0)
            {
                // Sibling index minus one is the sprite index, so a button at sibling index 4
                // shows bottleRefs[3]. The button's name becomes the pending colour.
                if (curBottleCategory == 0)
                {
                    primaryBottle.transform.parent.name = button.name;
                    primaryBottle.sprite = bottleRefs[button.transform.GetSiblingIndex() - 1];
                }
                else if (curBottleCategory == 1)
                {
                    secondaryBottle.transform.parent.name = button.name;
                    secondaryBottle.sprite = bottleRefs[button.transform.GetSiblingIndex() - 1];
                }
                else
                {
                    tertiaryBottle.transform.parent.name = button.name;
                    tertiaryBottle.sprite = bottleRefs[button.transform.GetSiblingIndex() - 1];
                }
            }
            // In category 0, a dye pick is applied to all five piece types, each using all three
            // bottles.
            if (curCategory == 0 && button.transform.GetSiblingIndex() != 0)
            {
                SetColors(PlayerArmorType.Head);
                SetColors(PlayerArmorType.Shoulders);
                SetColors(PlayerArmorType.Chest);
                SetColors(PlayerArmorType.Arms);
                SetColors(PlayerArmorType.Legs);
            }
            else if (curCategory == 0 && button.transform.GetSiblingIndex() == 0)
            {
                // The reset button in category 0 gives each piece its own prefab default. The
                // current bottle is loaded with that piece's default and applied before moving to
                // the next piece, while the other two bottles apply as they stand.
                string keycode = string.Empty;
                // Starts at 1 because category button 0 has no categoryOrder entry. Button i reads
                // categoryOrder[i - 1].
                for (int i = 1; i < CategoryButtons.Length; i++)
                {
                    switch (categoryOrder[i - 1])
                    {
                        case PlayerArmorType.Head:
                            keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].HeadPiece.Keycode; break;
                        case PlayerArmorType.Shoulders:
                            keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ShouldersPiece.Keycode; break;
                        case PlayerArmorType.Chest:
                            keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ChestPiece.Keycode; break;
                        case PlayerArmorType.Arms:
                            keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ArmsPiece.Keycode; break;
                        case PlayerArmorType.Legs:
                            keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].LegsPiece.Keycode; break;
                        default:
                            break;
                    }
                    GameObject equippedArmor = PlayerItemManager.instance.GetArmorPrefab(keycode, categoryOrder[i - 1]);
                    ArmorColors.ArmorColorSetPiece equippedColors = equippedArmor.GetComponent<ArmorColors.ArmorColorSetPiece>();
                    if (curBottleCategory == 0)
                    {
                        primaryBottle.transform.parent.name = equippedColors.PrimaryColor.ToString();
                        primaryBottle.sprite = bottleRefs[(int)equippedColors.PrimaryColor];
                    }
                    else if (curBottleCategory == 1)
                    {
                        secondaryBottle.transform.parent.name = equippedColors.SecondaryColor.ToString();
                        secondaryBottle.sprite = bottleRefs[(int)equippedColors.SecondaryColor];
                    }
                    else
                    {
                        tertiaryBottle.transform.parent.name = equippedColors.TertiaryColor.ToString();
                        tertiaryBottle.sprite = bottleRefs[(int)equippedColors.TertiaryColor];
                    }
                    SetColors(categoryOrder[i - 1]);
                }
                // Afterwards the current bottle is emptied, since no single default fits every
                // piece.
                if (curBottleCategory == 0)
                {
                    primaryBottle.transform.parent.name = string.Empty;
                    primaryBottle.sprite = bottleRefs[35];
                }
                else if (curBottleCategory == 1)
                {
                    secondaryBottle.transform.parent.name = string.Empty;
                    secondaryBottle.sprite = bottleRefs[35];
                }
                else
                {
                    tertiaryBottle.transform.parent.name = string.Empty;
                    tertiaryBottle.sprite = bottleRefs[35];
                }
            }
            else
            {
                // Single-piece category, so only the piece at categoryOrder[curCategory - 1] is
                // re-equipped.
                SetColors(categoryOrder[curCategory - 1]);
            }
        }
    }

    /// <summary>
    /// Re-equips the worn piece of armorType under its own keycode, with the three colours taken
    /// from the bottles.
    /// </summary>
    void SetColors(PlayerArmorType armorType)
    {
        string keycode = string.Empty;
        // Head is the fallback when armorType has no case.
        PlayerArmorPiece equippedPiece = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].HeadPiece;
        switch (armorType)
        {
            case PlayerArmorType.Head:
                keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].HeadPiece.Keycode;
                equippedPiece = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].HeadPiece;
                break;
            case PlayerArmorType.Shoulders:
                keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ShouldersPiece.Keycode;
                equippedPiece = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ShouldersPiece;
                break;
            case PlayerArmorType.Chest:
                keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ChestPiece.Keycode;
                equippedPiece = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ChestPiece;
                break;
            case PlayerArmorType.Arms:
                keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ArmsPiece.Keycode;
                equippedPiece = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].ArmsPiece;
                break;
            case PlayerArmorType.Legs:
                keycode = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].LegsPiece.Keycode;
                equippedPiece = PlayerItemManager.EquippedArmorSet[playerInteracting.playerNum].LegsPiece;
                break;
            default:
                break;
        }
        ArmorColors.ColorsToSet primaryTemp, secondaryTemp, tertiaryTemp;
        // An empty bottle name keeps the piece's current colour for that slot. Otherwise the name
        // is parsed as a ColorsToSet member, and Enum.Parse throws for any name that is not one.
        if (primaryBottle.transform.parent.name.Length == 0)
        { primaryTemp = equippedPiece.Colors[playerInteracting.playerNum]._Colors[0]; }
        else
        { primaryTemp = (ArmorColors.ColorsToSet)System.Enum.Parse(typeof(ArmorColors.ColorsToSet), primaryBottle.transform.parent.name); }
        if (secondaryBottle.transform.parent.name.Length == 0)
        { secondaryTemp = equippedPiece.Colors[playerInteracting.playerNum]._Colors[1]; }
        else
        { secondaryTemp = (ArmorColors.ColorsToSet)System.Enum.Parse(typeof(ArmorColors.ColorsToSet), secondaryBottle.transform.parent.name); }
        if (tertiaryBottle.transform.parent.name.Length == 0)
        { tertiaryTemp = equippedPiece.Colors[playerInteracting.playerNum]._Colors[2]; }
        else
        { tertiaryTemp = (ArmorColors.ColorsToSet)System.Enum.Parse(typeof(ArmorColors.ColorsToSet), tertiaryBottle.transform.parent.name); }
        PlayerItemManager.EquipArmorPiece(keycode, armorType, primaryTemp, secondaryTemp, tertiaryTemp, playerInteracting.playerNum);
    }

    /// <summary>
    /// Called from a category button. It enters the bottle row at primary, and UpdateCanvas picks
    /// up the bottle selection on its next pass.
    /// </summary>
    public void ChooseCategory()
    {
        curBottleCategory = 0;
        MoveSelector();
        EventSystem.current.SetSelectedGameObject(primaryBottle.transform.parent.gameObject);
        inCategory = true;
        AudioHQ.instance.Play_SX_UI_Menu_Move();
    }

    /// <summary>
    /// Called from a bottle button. It moves the selection into the dye grid at the reset button.
    /// </summary>
    public void ChooseColorNumber(GameObject button)
    {
        EventSystem.current.SetSelectedGameObject(dyeGrid.transform.GetChild(0).gameObject);
        inGrid = true;
        AudioHQ.instance.Play_SX_UI_Menu_Move();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // playerNum must be 0 or 1 to index the two-slot array.
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
            UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            // Leaving only hides the prompt and clears the flag, so a station that is already open
            // stays open.
            UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
        }
    }
}
