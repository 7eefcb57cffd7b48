/*
 * Runs an armor-selection station. Trigger callbacks flag which players stand in range, and Update
 * polls each player: an Interact press calls PlayerEnter, which opens a canvas of category tabs,
 * each with a grid of armor buttons. While playerInteracting is set, each frame refreshes the info
 * panel, rotates the player model and handles Cancel. The browsing state is the EventSystem's
 * selected object plus curCategory. Lock state is stored in the color of each grid button's first
 * child image, which UpdateInfo and ChangeArmorPiece read back. PlayerLeave restores the UI,
 * camera and movement and recomputes armor bonuses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LannoDor;
using UI;
using ArmorColors;
using PlayerItems;
using PlayerData;

public class NewArmorSelect : MonoBehaviour
{
    /// <summary>
    /// When true, CheckUnlocks shows every grid button as unlocked; Awake sets it back to false, so
    /// an inspector value does not last into play.
    /// </summary>
    public bool OVERRIDEUNLOCKS = false;

    [Space]
    [Header("References")]
    public CanvasGroup mainCanvas;
    /// <summary>
    /// CategoryButtons, CategoryParents, CategoryGrids and categoryOrder are parallel by category
    /// index: entry i is a tab button, its canvas group, its grid and its armor type. CheckUnlocks
    /// loops over CategoryParents.Length and indexes the other arrays with the same i, so they need
    /// at least that many entries.
    /// </summary>
    public GameObject[] CategoryButtons;
    public CanvasGroup[] CategoryParents;
    /// <summary>
    /// Each grid child's name must equal an armor piece Keycode, and its first child must carry an
    /// Image whose color marks the lock state.
    /// </summary>
    public Transform[] CategoryGrids;
    public Text infoText;
    /// <summary>
    /// Children are named after the grid buttons, plus one named "Unkown" that is shown for locked
    /// pieces.
    /// </summary>
    public Transform LoreText;
    public Image infoImage;
    /// <summary>
    /// Two images that are enabled only while a grid item, not a tab, is selected.
    /// </summary>
    public Image[] Bars;
    public Transform playerPos;
    public Transform camPos;
    public GameObject newArrowObj;
    /// <summary>
    /// Turned by the same angle as the player in RotateObject.
    /// </summary>
    public Transform rotator;
    public GameObject playerLight;
    
    [Header("CategoryData")]
    [SerializeField] PlayerArmorType[] categoryOrder = default;

    /// <summary>
    /// Non-null while a player uses the station, which switches Update from waiting for Interact to
    /// running the menu.
    /// </summary>
    PlayerController playerInteracting;

    int curCategory;
    /// <summary>
    /// Indexed by PlayerController.playerNum, so player numbers must be 0 or 1.
    /// </summary>
    bool[] touchingPlayers = new bool[2];

    void Awake() 
    {
        OVERRIDEUNLOCKS = false;
        UI_Manager.instance.CanvasSwap(mainCanvas, false);
        CheckUnlocks();
    }

    void Start()
    {
        // The arrow appears only when the general tutorial is finished but the armor station
        // tutorial is not.
        if(!UI_Manager.instance._StationTutorialManager.AlreadyCompleted(StationTutorialManager.Station.Armor, this.gameObject) && PlayerDataManager.instance.Data.TutorialCompleted)
        {
            if(newArrowObj)
                newArrowObj.SetActive(true);
        }
        else 
        {
            if(newArrowObj)
                newArrowObj.SetActive(false);
        }
    }

    /// <summary>
    /// For every grid child, scans the whole master list for the entry with the same category type
    /// and Keycode. A match paints the icon white if unlocked or black if locked. A child with no
    /// match keeps its previous color.
    /// </summary>
    void CheckUnlocks()
    {
        for(int i = 0; i < CategoryParents.Length; i++)
        {
            for(int j = 0; j < CategoryGrids[i].transform.childCount; j++)
            {
                for(int k = 0; k < PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST.Count; k++)
                {
                    if(PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST[k].Type == categoryOrder[i] &&
                    PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST[k].Keycode == CategoryGrids[i].GetChild(j).name)
                    {
                        if(PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST[k].IsUnlocked || OVERRIDEUNLOCKS)
                            CategoryGrids[i].transform.GetChild(j).GetChild(0).GetComponent<Image>().color = Color.white;
                        else
                            CategoryGrids[i].transform.GetChild(j).GetChild(0).GetComponent<Image>().color = Color.black;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame so that a selection change made this frame is seen, then
    /// exits if the player has left in the meantime.
    /// </summary>
    IEnumerator UpdateInfo()
    {
        yield return new WaitForEndOfFrame();

        if(!playerInteracting)
            yield break;

        infoImage.enabled = false;
        infoText.text = string.Empty;
        Bars[0].enabled = false;
        Bars[1].enabled = false;

        // Stays true when the selection is not a tab button, meaning a grid item is selected.
        bool inCat = true;

        for(int i = 0; i < CategoryButtons.Length; i++)
        {
            if(EventSystem.current.currentSelectedGameObject == CategoryButtons[i])
            {
                inCat = false;
                
                for(int j = 0; j < LoreText.childCount; j++)
                    LoreText.GetChild(j).gameObject.SetActive(false);

                break;
            }
        }

        if(inCat)
        {
            infoImage.enabled = true;
            // Copies the sprite and the lock color from the selected item's first child, so black
            // here means locked.
            infoImage.sprite = EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Image>().sprite;
            infoImage.color = EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Image>().color;

            if(infoImage.color == Color.black)
            {
                infoText.text = "???";

                for(int i = 0; i < LoreText.childCount; i++)
                {
                    if(LoreText.GetChild(i).name == "Unkown")
                        LoreText.GetChild(i).gameObject.SetActive(true);
                    else
                        LoreText.GetChild(i).gameObject.SetActive(false);
                }
            }
            else
            {
                // For example, with curCategory 2, the text is the item name followed by
                // descriptor 2.
                infoText.text = EventSystem.current.currentSelectedGameObject.name + " " + 
                PlayerItemManager.PlayerArmorDescriptors[curCategory];


                for(int i = 0; i < LoreText.childCount; i++)
                {
                    if(LoreText.GetChild(i).name == EventSystem.current.currentSelectedGameObject.name)
                        LoreText.GetChild(i).gameObject.SetActive(true);
                    else
                        LoreText.GetChild(i).gameObject.SetActive(false);
                }
            }


            Bars[0].enabled = true;
            Bars[1].enabled = true;
        }
         
    }

    /// <summary>
    /// Loops over at most two players, limited by playerCount. A player is skipped while dialogue,
    /// the station tutorial or a blocking UI state is up, or when that player isn't touching and
    /// nobody is interacting.
    /// </summary>
    public virtual void Update()
    {
        for(int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
        {
            if(UI_Manager.instance.DialogueUp || 
            (!touchingPlayers[i] && !playerInteracting) || UI_Manager.instance._StationTutorialManager.isActivated || 
            UI_Manager.instance.currentState == UI_Manager.UIState.Rune ||
            UI_Manager.instance.currentState == UI_Manager.UIState.WeaponSwap || 
            UI_Manager.instance.currentState == UI_Manager.UIState.Paused || UI_Manager.instance.currentState == UI_Manager.UIState.Options
            || UI_Manager.instance.currentState == UI_Manager.UIState.GuideBook)
                continue;
            
            // With two players, this branch can run once for each player that is not skipped in
            // the same frame.
            if(playerInteracting)
            {
                UpdateCanvas();
                RotateObject();
                if(!CameraController.Get.movingCamera)
                    ButtonInput();
            }
            else
            {
                // Entry is refused while the camera is still moving, so a press during a camera
                // transition is ignored.
                if(!CameraController.Get.movingCamera && Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
                {
                    PlayerEnter(i);
                }
            }
        }
    }

    /// <summary>
    /// Sets curCategory when a tab is selected, starts an info refresh, and swaps canvases on a
    /// change. For example, moving from tab 0 to tab 2 hides CategoryParents[0] and shows
    /// CategoryParents[2].
    /// </summary>
    void UpdateCanvas()
    {
        if(!playerInteracting)
            return;
        
        bool isMovingInCategory = true;
        
        int curCat = curCategory;

        for(int i = 0; i < CategoryButtons.Length; i++)
        {
            if(EventSystem.current.currentSelectedGameObject == CategoryButtons[i])
            {   
                isMovingInCategory = false;
                curCategory = i;
                break;
            }
        }

        StartCoroutine(UpdateInfo());

        // Inside a grid, curCategory keeps its last tab, and no canvas swap happens.
        if(isMovingInCategory)
            return;

        if(curCat != curCategory)
        {
            UI_Manager.instance.CanvasSwap(CategoryParents[curCat], false);
            UI_Manager.instance.CanvasSwap(CategoryParents[curCategory], true);
        }
            
    }

    /// <summary>
    /// Reads Cancel from input slot 0. In a grid, it returns the selection to the current tab. On a
    /// tab, it closes the station.
    /// </summary>
    void ButtonInput()
    {
        if(Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, 0))
        {
            bool switchCategory = true;

            for(int i = 0; i < CategoryButtons.Length; i++)
            {
                if(EventSystem.current.currentSelectedGameObject == CategoryButtons[i])
                {
                    switchCategory = false;
                    break;
                }
            }

            
            if(switchCategory)
            {
                
                EventSystem.current.SetSelectedGameObject(CategoryButtons[curCategory]);
                StartCoroutine(UpdateInfo());
            }
            else
            {
                PlayerLeave();
            }

            // Clearing the action stops the same press from being read again next frame.
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
        }     
    }

    /// <summary>
    /// If the armor tutorial isn't done, this starts the tutorial, locks movement and returns
    /// without opening the menu. A later Interact after the tutorial is completed opens it.
    /// </summary>
    public void PlayerEnter(int playerNum)
    {
        playerLight.SetActive(true);
        AudioHQ.instance.Play_SX_UI_Dye_Rotate(this.gameObject);
        AudioHQ.instance.Play_SX_UI_Patch_Note();
        if(!UI_Manager.instance._StationTutorialManager.AlreadyCompleted(StationTutorialManager.Station.Armor, this.gameObject))
        {
            if(newArrowObj)
                newArrowObj.SetActive(false);

            UI_Manager.instance._StationTutorialManager.Activate(StationTutorialManager.Station.Armor, playerNum);

            UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;
            UI_Manager.instance.ShowPlayerButton(false, playerNum);
            ResetAInput();
            PlayersManagementSystem.instance.DisableAllPlayersMovement();

            return;
        }

        // Hides every category, then shows category 0, matching curCategory = 0 set below.
        for(int i = 0; i < CategoryParents.Length; i++)
        {
            UI_Manager.instance.CanvasSwap(CategoryParents[i], false);
        }

        UI_Manager.instance.CanvasSwap(CategoryParents[0], true);

        // Repaints the lock colors because unlocks may have changed since Awake.
        CheckUnlocks();
        infoImage.enabled = false;
        infoText.text = string.Empty;
        Bars[0].enabled = false;
        Bars[1].enabled = false;

        UI_Manager.instance.SmoothCanvasSwap(mainCanvas, true, 0.5f);
        UI_Manager.instance.PlayerUIHolder.alpha = 0f;
        UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);

        UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;
        UI_Manager.instance.ShowPlayerButton(false, playerNum);

        playerInteracting = PlayersManagementSystem.instance.GetPlayerController(playerNum);

        PlayersManagementSystem.instance.DisableAllPlayersMovement();
        // Walks the player to playerPos, facing one unit along its forward direction.
        PlayersManagementSystem.instance.GetPlayerController(playerNum).WalkToPosition(playerPos.position, string.Empty, 0.0f, playerPos.position + playerPos.transform.forward, false);
        CameraController.Get.ShopMode(camPos, transform);
        // Clears Submit so the Interact press does not also activate the tab selected below.
        ResetAInput();

        curCategory = 0;
        EventSystem.current.SetSelectedGameObject(CategoryButtons[curCategory]);
    }

    /// <summary>
    /// Adds the Z/C keys and axis 7 of both input players. Each sum under 0.3 in magnitude is
    /// zeroed. For example, 0.2 gives no turn and 0.5 turns 1.5 degrees per frame. The turn is not
    /// scaled by frame time.
    /// </summary>
    public virtual void RotateObject()
    {
        float rotVal = 0.0f;
        float rotVal2 = 0.0f;
        float rotVal3 = 0.0f;

        if(Input.GetKey(KeyCode.Z))
            rotVal = -1.0f;
        else if(Input.GetKey(KeyCode.C))
            rotVal = 1.0f;

        rotVal += Game_InputManager.instance.GetPlayer(1).GetAxis(7);
        rotVal2 += Game_InputManager.instance.GetPlayer(1).GetAxis(6);
        rotVal3 += Game_InputManager.instance.GetPlayer(1).GetAxis(4);

        rotVal += Game_InputManager.instance.GetPlayer(0).GetAxis(7);
        rotVal2 += Game_InputManager.instance.GetPlayer(0).GetAxis(6);
        rotVal3 += Game_InputManager.instance.GetPlayer(0).GetAxis(4);

        if(rotVal < 0.3f && rotVal > -0.3f)
            rotVal = 0.0f;
        if(rotVal2 < 0.3f && rotVal2 > -0.3f)
            rotVal2 = 0.0f;
        if(rotVal3 < 0.3f && rotVal3 > -0.3f)
            rotVal3 = 0.0f;

        playerInteracting.transform.Rotate(Vector3.up * -1, rotVal * 3, Space.World);
        rotator.Rotate(Vector3.up * -1, rotVal * 3, Space.World);


        // Sets the audio parameter to the post-deadzone speed, which is 0 when not turning.
        AudioHQ.instance.SetRTPC("dye_rotation_speed", Mathf.Abs(rotVal));
    }

    /// <summary>
    /// Bonus stats are reset before CheckArmorBonus so that the bonuses are rebuilt from the armor
    /// now equipped.
    /// </summary>
    public void PlayerLeave()
    {
        AudioHQ.instance.Play_SX_UI_Dye_Rotate(this.gameObject);
        AudioHQ.instance.Play_SX_UI_Patch_Note();
        playerLight.SetActive(false);

        UI_Manager.instance.SmoothCanvasSwap(mainCanvas, false, 0.25f);
        UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(true);
        UI_Manager.instance.PlayerUIHolder.alpha = 1f;
        CameraController.Get.ExitShopMode(false);
        ResetBInput();
        PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum).BonusStatReset(); 
        PlayerItemManager.CheckArmorBonus(playerInteracting.playerNum, true);
        PlayersManagementSystem.instance.EnableAllPlayersMovement();

        if(playerInteracting)
        {
           UI_Manager.instance.ShowPlayerButton(true, playerInteracting.playerNum);
        }
        playerInteracting.isSelectingWeapon = false;

        UI_Manager.instance.currentState = UI_Manager.UIState.None;
        // Clearing the selection and playerInteracting returns Update to waiting for Interact.
        EventSystem.current.SetSelectedGameObject(null);
        playerInteracting = null;
    }

    public void ResetAInput()
    {
        Input.ResetInputAxes();
        Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Submit, 0);
    }

    public void ResetBInput()
    {
        Input.ResetInputAxes();
        Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Cancel, 0);
    }

    /// <summary>
    /// Moves the selection into the current category's grid at its first button, so each grid needs
    /// at least one child.
    /// </summary>
    public void ChooseCategory()
    {
        EventSystem.current.SetSelectedGameObject(CategoryGrids[curCategory].GetChild(0).gameObject);
        StartCoroutine(UpdateInfo());
    }

    public void ChangeArmorPiece(GameObject button)
    {
        // Black marks a locked piece, so a press on it equips nothing.
        if(button.transform.GetChild(0).GetComponent<Image>().color != Color.black)
        {
            GameObject prefab = PlayerItemManager.instance.GetArmorPrefab(button.name, categoryOrder[curCategory]);

            ArmorColorSetPiece colors = prefab.GetComponent<ArmorColorSetPiece>();

            // Uses the prefab's own color set when it has an ArmorColorSetPiece; otherwise it
            // calls the overload without colors.
            if(colors)
            {
                PlayerItemManager.EquipArmorPiece(button.name, categoryOrder[curCategory], 
                colors.PrimaryColor, colors.SecondaryColor, colors.TertiaryColor, playerInteracting.playerNum);
            }
            else
            {
                PlayerItemManager.EquipArmorPiece(button.name, categoryOrder[curCategory], playerInteracting.playerNum);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            // Only colliders tagged "Player" count, and each must carry a PlayerController.
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
            UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
        }
    }

}
