/*
 * Runs a shader-distorted portal: it picks which destination door and preview texture to show,
 * waits for a touching player to press interact, plays a ripple on the material and then sends the
 * party on. Awake caches the renderer's material and its starting distortion. SetUp chooses the
 * door from the current track, difficulty, boss type and the coast or mountain flags. Update
 * watches the per-player flags set by OnTriggerEnter and OnTriggerExit. EnterPortal starts
 * RippleDie, which after the ripple loads another scene, ends the run, plays the seal sequence in
 * GoToTombsSeal, reloads one difficulty higher or teleports players into the boss lair. ToCoast
 * and ToMountains must be called before SetUp, and RippleDie reads those flags again when the
 * difficulty advances.
 */
using UnityEngine;
using System.Collections;
using DungeonData;
using UI;
using LannoDor;
using PlayerItems;
using ParticlePlayground;
using PlayerData;


public class DistortPortal : MonoBehaviour
{
    /// <summary>
    /// Distortion the ripple starts from when a player enters; RippleDie eases it back to the
    /// material's initial value over rippleDuration seconds.
    /// </summary>
    public float enterPortalRippleAmt = 0.2f;
    public float rippleDuration = 1;
    /// <summary>
    /// When true the portal leads onward to the next area or the end of the run; when false it
    /// leads into the current dungeon's boss lair.
    /// </summary>
    public bool loadNextLevel = true;

    /// <summary>
    /// Peak distortion reached halfway through OverChargeAnim, which spends
    /// overchargePortalDuration seconds in total, half rising and half falling.
    /// </summary>
    public float overchargePortalRippleAmt = 2;
    public float overchargePortalDuration = 4;

    /// <summary>
    /// playerPos is the spot the interacting player walks to, and its forward axis sets a facing
    /// point one unit ahead; camPos is the camera anchor handed to ShopMode.
    /// </summary>
    public Transform playerPos;
    public Transform camPos;
    /// <summary>
    /// Hub and seal portals skip the rise animation in Awake and always show the grasslands door in
    /// SetUp.
    /// </summary>
    public bool isHubTeleporter;
    public bool isTombsSealTeleporter;

    public Animation portalAnimation;
    public PlaygroundParticlesC upDirtParticles;
    public PlaygroundParticlesC upRockParticles;
    public GameObject ArrowObj;
    public GameObject cliffBlocker;

    /// <summary>
    /// Seconds after Start before UseTimer sets allowUse; in the hub scene Start sets it at once.
    /// </summary>
    float allowUseDelay = 2;

    bool allowUse = false;


    /// <summary>
    /// One door object per destination; each SetUp path activates one door, paired with the
    /// same-named texture in the list below.
    /// </summary>
    [Header("Portal Doors")]
    public GameObject forestGrasslandsPortal;
    public GameObject wormBossPortal;
    public GameObject dragonForestPortal;
    public GameObject forestPortal;
    public GameObject spawnerBossPortal;
    public GameObject forestGolemPortal;
    public GameObject darkForestPortal;
    public GameObject builderBossPortal;
    public GameObject plantBossPortal;
    public GameObject ruinsPortal;
    public GameObject dieBossPortal;
    public GameObject ruinedSpawnerPortal;
    public GameObject dunesPortal;
    public GameObject golemPortal;
    public GameObject dunesBuilderPortal;
    public GameObject mangrovesPortal;
    public GameObject turtlePortal;
    public GameObject snakeBossPortal;
    public GameObject cavesPortal;
    public GameObject krakenPortal;
    public GameObject foundryBossPortal;
    public GameObject tundraPortal;
    public GameObject iceDragonPortal;
    public GameObject tundraSpawnerPortal;
    public GameObject mountainPortal;
    public GameObject iceWormPortal;
    public GameObject iceGolemPortal;
    public GameObject keepPortal;
    public GameObject keepBuilderPortal;
    public GameObject keepDicePortal;
    public GameObject tombsPortal;
    public GameObject SpiderGatPortal;
    public GameObject mechaWormPortal;
    public GameObject EndRunPortal;

    /// <summary>
    /// Preview textures written into the material's _environmentPic slot together with the matching
    /// door.
    /// </summary>
    [Header("Portal Pictures")]
    public Texture forestGrasslandsPicture;
    public Texture wormBossPicture;
    public Texture dragonForestPicture;
    public Texture forestPicture;
    public Texture spawnerBossPicture;
    public Texture forestGolemPicture;
    public Texture darkForestPicture;
    public Texture builderBossPicture;
    public Texture plantBossPicture;
    public Texture ruinsPicture;
    public Texture dieBossPicture;
    public Texture ruinedSpawnerPicture;
    public Texture dunesPicture;
    public Texture golemPicture;
    public Texture dunesBuilderPicture;
    public Texture mangrovesPicture;
    public Texture turtlePicture;
    public Texture snakeBossPicture;
    public Texture cavesPicture;
    public Texture krakenPicture;
    public Texture foundryBossPicture;
    public Texture tundraPicture;
    public Texture iceDragonPicture;
    public Texture tundraSpawnerPicture;
    public Texture mountainPicture;
    public Texture iceWormPicture;
    public Texture iceGolemPicture;
    public Texture keepPicture;
    public Texture keepBuilderPicture;
    public Texture keepDicePicture;
    public Texture tombsPicture;
    public Texture SpiderGatPicture;
    public Texture mechaWormPicture;
    public Texture EndRunPicture;

    /// <summary>
    /// Route effects that SetUp switches off, along with the back wall collider, while the coast or
    /// mountain route is still locked.
    /// </summary>
    [SerializeField] GameObject toCoastParticles;
    [SerializeField] GameObject toCoastLightBeams;
    [SerializeField] GameObject toMountainParticles;
    [SerializeField] GameObject toMountainLightBeams;
    
    public BoxCollider backWallCollider;

    /// <summary>
    /// One flag per player slot, true while that player is inside the trigger; playerNum indexes it
    /// directly, so only player numbers 0 and 1 fit.
    /// </summary>
    bool[] touchingPlayers = new bool[2];
    /// <summary>
    /// Route flags set from outside through ToCoast and ToMountains; they steer SetUp at Medium and
    /// Hard difficulty and switch the track in RippleDie.
    /// </summary>
    bool toCoast = false;
    bool toMountains = false;
    public void ToCoast() { toCoast = true; }
    public void ToMountains() { toMountains = true; }
    /// <summary>
    /// mat comes from Renderer.material, so distortion and texture changes affect this renderer
    /// only; initRippleLevel is its distortion at Awake, the resting value every animation returns
    /// to.
    /// </summary>
    Material mat;
    float curRippleLevel = 0;
    float initRippleLevel = 0;
    /// <summary>
    /// Handle of the running RippleDie coroutine, kept so a second entry can stop the first before
    /// starting again.
    /// </summary>
    IEnumerator rippleDie;
    bool playerInteracting;
    void Awake()
    {
        mat = GetComponent<Renderer>().material;
        curRippleLevel = mat.GetFloat("_distortionAmt");
        initRippleLevel = curRippleLevel;
        // Ordinary dungeon portals start with the grasslands door hidden and rise out of the
        // ground; the rise itself waits a frame in StartParticles.
        if (!isHubTeleporter && !isTombsSealTeleporter)
        {
            forestGrasslandsPortal.SetActive(false);
            StartCoroutine(StartParticles());
        }
        // The seal portal always shows the end-of-run door.
        if (isTombsSealTeleporter)
            EndRunPortal.SetActive(true);

    }

    void Start()
    {
        // Build index 0 is handled as the hub. Use is allowed immediately, and the tutorial arrow
        // shows only while CompletedPortalTut is still 0 and the main tutorial is already
        // completed.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0)
        {
            if (ArrowObj && PlayerPrefs.GetInt("CompletedPortalTut", 0) == 0 && PlayerData.PlayerDataManager.instance.Data.TutorialCompleted)
                ArrowObj.SetActive(true);
            else if (ArrowObj)
                ArrowObj.SetActive(false);
            allowUse = true;

        }

        // Also started in the hub, where allowUse is already true, so the delay only matters in
        // other scenes.
        StartCoroutine(UseTimer());
    }

    IEnumerator StartParticles()
    {
        // Waits until the end of the first frame before playing PortalUp and turning on both
        // particle emitters.
        yield return new WaitForEndOfFrame();
        portalAnimation.Play("PortalUp");
        upDirtParticles.emit = true;
        upRockParticles.emit = true;
    }

    IEnumerator UseTimer()
    {
        yield return new WaitForSeconds(allowUseDelay);
        allowUse = true;
    }


    /// <summary>
    /// num 0 shows the dunes picture; any other value shows the tundra picture.
    /// </summary>
    public void OverChargePortal(int num)
    {
        StartCoroutine(OverChargeAnim(num == 0 ? dunesPicture : tundraPicture));
    }

    /// <summary>
    /// With the defaults, timeUp is 4 / 2 = 2 seconds. Distortion climbs from initRippleLevel to 2
    /// over 2 seconds, the texture swaps at the peak, and then it falls back over another 2
    /// seconds.
    /// </summary>
    IEnumerator OverChargeAnim(Texture newImage)
    {
        float timeUp = overchargePortalDuration / 2;
        float timeSoFar = 0;

        while (timeSoFar < timeUp)
        {
            mat.SetFloat("_distortionAmt", Mathf.Lerp(initRippleLevel, overchargePortalRippleAmt, timeSoFar / timeUp));
            timeSoFar += Time.deltaTime;
            yield return null;
        }

        // The texture changes only once the rising half has finished.
        mat.SetTexture("_environmentPic", newImage);

        timeSoFar = 0;

        while (timeSoFar < timeUp)
        {
            mat.SetFloat("_distortionAmt", Mathf.Lerp(overchargePortalRippleAmt, initRippleLevel, timeSoFar / timeUp));
            timeSoFar += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Hub and seal portals show the grasslands door and return at once. Other portals branch on
    /// track and then on difficulty. With loadNextLevel the door leads to the next area; otherwise
    /// BossLair.instance.curBoss picks one of two boss doors, so a BossLair must exist when a boss
    /// portal is set up. Track and difficulty pairs with no case activate no door and leave the
    /// texture unchanged.
    /// </summary>
    public void SetUp()
    {
        if (!isHubTeleporter && !isTombsSealTeleporter)
            forestGrasslandsPortal.SetActive(false);
        else { forestGrasslandsPortal.SetActive(true); mat.SetTexture("_environmentPic", forestGrasslandsPicture); return; }

        if(PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Forest)
        {
            switch (PlayerData.PlayerDataManager._CurrentDifficulty)
            {
                case PlayerDataManager.DifficultyTypes.Easy:
                    // Easy on the forest track: the onward door goes to the forest; a worm boss
                    // gives the worm door, and any other boss gives dragon forest.
                    if (loadNextLevel) { forestPortal.SetActive(true); mat.SetTexture("_environmentPic", forestPicture); }
                    else if (BossLair.instance.curBoss == BossLair.BossType.Worm) { wormBossPortal.SetActive(true); mat.SetTexture("_environmentPic", wormBossPicture); }
                    else { dragonForestPortal.SetActive(true); mat.SetTexture("_environmentPic", dragonForestPicture); }
                    break;
                case PlayerDataManager.DifficultyTypes.Medium:
                    if (loadNextLevel)
                    {
                        // toCoast selects the dunes door. If the coastal track is still locked,
                        // the whole portal is made invisible and unusable: its renderer, its own
                        // collider, the coast effects and the back wall collider are all switched
                        // off.
                        if (toCoast)
                        {
                            dunesPortal.SetActive(true);
                            mat.SetTexture("_environmentPic", dunesPicture);
                            if (!PlayerData.PlayerDataManager.instance.Data.CoastalTrackUnlocked)
                            {
                                GetComponent<Renderer>().enabled = false;
                                GetComponent<BoxCollider>().enabled = false;
                                toCoastLightBeams.SetActive(false);
                                toCoastParticles.SetActive(false);
                                backWallCollider.enabled = false;
                            }
                        }
                        else { darkForestPortal.SetActive(true); mat.SetTexture("_environmentPic", darkForestPicture); }
                    }
                    
                    else if (BossLair.instance.curBoss == BossLair.BossType.Spawner) { spawnerBossPortal.SetActive(true); mat.SetTexture("_environmentPic", spawnerBossPicture); }
                    else { forestGolemPortal.SetActive(true); mat.SetTexture("_environmentPic", forestGolemPicture); }
                    break;
                case PlayerDataManager.DifficultyTypes.Hard:
                    if (loadNextLevel)
                    {
                        // Same pattern for the mountain route at Hard difficulty, gated on
                        // MountainTrackUnlocked instead.
                        if (toMountains)
                        {
                            tundraPortal.SetActive(true);
                            mat.SetTexture("_environmentPic", tundraPicture);
                            if (!PlayerData.PlayerDataManager.instance.Data.MountainTrackUnlocked)
                            {
                                GetComponent<Renderer>().enabled = false;
                                GetComponent<BoxCollider>().enabled = false;
                                toMountainLightBeams.SetActive(false);
                                toMountainParticles.SetActive(false);
                                backWallCollider.enabled = false;
                            }
                        }
                        else { ruinsPortal.SetActive(true); mat.SetTexture("_environmentPic", ruinsPicture); }
                    }
                        
                    else if (BossLair.instance.curBoss == BossLair.BossType.Builder) { builderBossPortal.SetActive(true); mat.SetTexture("_environmentPic", builderBossPicture); }
                    else { plantBossPortal.SetActive(true); mat.SetTexture("_environmentPic", plantBossPicture); }
                    break;
                case PlayerDataManager.DifficultyTypes.Insane:
                    // Forest Insane leads onward to the end-run door; RippleDie sends this case to
                    // the tombs seal.
                    if (loadNextLevel)  { EndRunPortal.SetActive(true); mat.SetTexture("_environmentPic", EndRunPicture); }
                    else if (BossLair.instance.curBoss == BossLair.BossType.Die) { dieBossPortal.SetActive(true); mat.SetTexture("_environmentPic", dieBossPicture); }
                    else { ruinedSpawnerPortal.SetActive(true); mat.SetTexture("_environmentPic", ruinedSpawnerPicture); }
                    break;
                case PlayerDataManager.DifficultyTypes.Satanic:
                    if (loadNextLevel) { EndRunPortal.SetActive(true); mat.SetTexture("_environmentPic", EndRunPicture); }
                    else if (BossLair.instance.curBoss == BossLair.BossType.Machine) { SpiderGatPortal.SetActive(true); mat.SetTexture("_environmentPic", SpiderGatPicture); }
                    else { mechaWormPortal.SetActive(true); mat.SetTexture("_environmentPic", mechaWormPicture); }
                    break;
                // Any other forest difficulty falls back to the grasslands door.
                default:
                    forestGrasslandsPortal.SetActive(true);
                    mat.SetTexture("_environmentPic", forestGrasslandsPicture);
                    break;
            }
        }
        else if(PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Coastal)
        {
            switch (PlayerData.PlayerDataManager._CurrentDifficulty)
            {
                // The coastal track has cases only for Hard, Insane and Satanic; Satanic's onward
                // door is the end-run door.
                case PlayerDataManager.DifficultyTypes.Hard:
                    if (loadNextLevel) { mangrovesPortal.SetActive(true); mat.SetTexture("_environmentPic", mangrovesPicture); }
                    else if (BossLair.instance.curBoss == BossLair.BossType.Golem) { golemPortal.SetActive(true); mat.SetTexture("_environmentPic", golemPicture); }
                    else { dunesBuilderPortal.SetActive(true); mat.SetTexture("_environmentPic", dunesBuilderPicture); }
                    break;
                case PlayerDataManager.DifficultyTypes.Insane:
                    if (loadNextLevel) { cavesPortal.SetActive(true); mat.SetTexture("_environmentPic", cavesPicture); }
                    else if (BossLair.instance.curBoss == BossLair.BossType.Dragon) { turtlePortal.SetActive(true); mat.SetTexture("_environmentPic", turtlePicture); }
                    else { snakeBossPortal.SetActive(true); mat.SetTexture("_environmentPic", snakeBossPicture); }
                    break;
                case PlayerDataManager.DifficultyTypes.Satanic:
                    if (loadNextLevel) { EndRunPortal.SetActive(true); mat.SetTexture("_environmentPic", EndRunPicture); }
                    else if (BossLair.instance.curBoss == BossLair.BossType.Tentacle) { krakenPortal.SetActive(true); mat.SetTexture("_environmentPic", krakenPicture); }
                    else { foundryBossPortal.SetActive(true); mat.SetTexture("_environmentPic", foundryBossPicture); }
                    break;
            }
        }
        else if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Mountain)
        {
            switch (PlayerData.PlayerDataManager._CurrentDifficulty)
            {
                // The mountain track has cases only for Insane, Satanic and Demonic; Demonic's
                // onward door is the end-run door.
                case PlayerDataManager.DifficultyTypes.Insane:
                    if (loadNextLevel) { mountainPortal.SetActive(true); mat.SetTexture("_environmentPic", mountainPicture); }
                    else if (BossLair.instance.curBoss == BossLair.BossType.Dragon) { iceDragonPortal.SetActive(true); mat.SetTexture("_environmentPic", iceDragonPicture); }
                    else { tundraSpawnerPortal.SetActive(true); mat.SetTexture("_environmentPic", tundraSpawnerPicture); }
                    break;
                case PlayerDataManager.DifficultyTypes.Satanic:
                    if (loadNextLevel) { keepPortal.SetActive(true); mat.SetTexture("_environmentPic", keepPicture); }
                    else if (BossLair.instance.curBoss == BossLair.BossType.Worm) { iceWormPortal.SetActive(true); mat.SetTexture("_environmentPic", iceWormPicture); }
                    else { iceGolemPortal.SetActive(true); mat.SetTexture("_environmentPic", iceGolemPicture); }
                    break;
                case PlayerDataManager.DifficultyTypes.Demonic:
                    if (loadNextLevel) { EndRunPortal.SetActive(true); mat.SetTexture("_environmentPic", EndRunPicture); }
                    else if (BossLair.instance.curBoss == BossLair.BossType.Builder) { keepBuilderPortal.SetActive(true); mat.SetTexture("_environmentPic", keepBuilderPicture); }
                    else { keepDicePortal.SetActive(true); mat.SetTexture("_environmentPic", keepDicePicture); }
                    break;
            }
        }
    }
    
    void Update()
    {
        // Checks at most two player slots, or fewer when playerCount is smaller; with playerCount
        // 1 only slot 0 is read. A slot is skipped until allowUse is set, while a dialogue is up
        // outside the tutorial, or while that player is not touching or is attacking. It is also
        // skipped while any UI state other than None is active.
        for (int i = 0; i < touchingPlayers.Length && i < PlayersManagementSystem.instance.playerCount; i++)
        {
            if (allowUse == false || (UI_Manager.instance.DialogueUp && !TutorialManager.Get) || !touchingPlayers[i] || PlayersManagementSystem.instance.GetPlayerController(i).GetIsAttacking() || UI.UI_Manager.instance.currentState != UI.UI_Manager.UIState.None) continue;

            // Interact counts only while the cutscene bars are hidden and the camera is still. The
            // action input is reset after use, and Input.ResetInputAxes clears axes so the same
            // press is not read again next frame.
            if (!UI_Manager.instance._CutsceneBars.isShowing && !CameraController.Get.movingCamera && Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
            {
                UI_Manager.instance.ShowPlayerButton(false, i);
                playerInteracting = true;
                PlayersManagementSystem.instance.GetPlayerController(i).WalkToPosition(playerPos.position, string.Empty, 0, playerPos.position + playerPos.transform.forward);
                PlayersManagementSystem.instance.DisableAllPlayersMovement();
                LannoDor.Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Interact, i);
                Input.ResetInputAxes();
                // EnterPortal shows the cutscene bars, and in the hub it also leaves UIState None;
                // both make later frames skip this block, so one press starts one entry.
                EnterPortal(i);
            }
        }

        
    }

    /// <summary>
    /// Marks the entering player as touching and shows that player's interact prompt; the collider
    /// must carry a PlayerController whose playerNum is 0 or 1.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
            UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
        }
    }

    /// <summary>
    /// For boss portals (loadNextLevel false) in a dungeon with a boss entry room, that room's fade
    /// starts. Without LocalDungeonData, as in the hub, the UI moves to ObjectSelect. The UI
    /// selection, overlay map and x-ray are then cleared and the cutscene bars shown.
    /// </summary>
    void EnterPortal(int playerNum)
    {
        if (DungeonData.LocalDungeonData.instance && DungeonData.LocalDungeonData.instance.bossPortalEntryRoom && !loadNextLevel)
        {
            DungeonData.LocalDungeonData.instance.bossPortalEntryRoom.StartFade();
        }

        else if (!DungeonData.LocalDungeonData.instance)
        {
            UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;
        }

        UI_Manager.instance.lastselect = null;
        UI_Manager.instance._CutsceneBars.Show();
        OverlayMap.OverlayMapManager.instance.ForceOff();
        PlayersManagementSystem.instance.TurnOffXray(true);
        // In the hub, player data is saved and the portal tutorial is marked done before leaving.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0)
        {
            PlayerData.PlayerDataManager.instance.Data.SaveData();

            if (ArrowObj)
                ArrowObj.SetActive(false);
            if (PlayerPrefs.GetInt("CompletedPortalTut", 0) == 0)
                PlayerPrefs.SetInt("CompletedPortalTut", 1);
        }
        

        // Stopping any earlier RippleDie keeps a single ripple and a single transition running.
        if (rippleDie != null) {
            StopCoroutine(rippleDie);
        }
        rippleDie = RippleDie(playerNum);
        StartCoroutine(rippleDie);
		PlayersManagementSystem.instance.DisableAllPlayersMovement();
		PlayersManagementSystem.instance.GetPlayerController(playerNum).WalkToPosition(playerPos.position, string.Empty, 0, playerPos.position + playerPos.transform.forward);

        // Onward portals outside the tutorial move the camera to camPos through ShopMode; in the
        // tutorial, TutDone is called instead.
        if (loadNextLevel && TutorialManager.Get == null)
        {
			CameraController.Get.ShopMode(camPos, transform);
        } else if (TutorialManager.Get) {
            TutorialManager.Get.TutDone();
        }
    }

    /// <summary>
    /// Hides the prompt and clears the touching flag, with the same playerNum index rule as
    /// OnTriggerEnter.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
            touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
        }
    }

    /// <summary>
    /// With the defaults, distortion jumps to 0.2 and eases back to initRippleLevel over 1 second,
    /// then every player stops walking and a destination branch runs. Scenes 0 and 2 load scene 1,
    /// the seal portal calls EndGameVictory, onward portals go to the seal or to the next
    /// difficulty, and boss portals teleport into the lair.
    /// </summary>
    IEnumerator RippleDie(int playerNum)
    {
        if (AudioHQ.instance) {
            AudioHQ.instance.Play_SX_Portal_Activate(gameObject);
        }
        
        curRippleLevel = enterPortalRippleAmt;
        float timeSoFar = 0;
        while (timeSoFar < rippleDuration)
        {
            mat.SetFloat("_distortionAmt", Mathf.Lerp(curRippleLevel, initRippleLevel, timeSoFar / rippleDuration));
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        
        for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
            PlayersManagementSystem.instance.GetPlayerController(i).StopWalkingToPos();
        }

        // Leaving the hub stops music and unloads sound banks before the scene change, sets
        // FromHub, records analytics and saves stats.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0)
        {
            if (AudioHQ.instance) {
                AudioHQ.instance.Stop_MX();
                AudioHQ.instance.UnloadSoundbanks();
            }

            UI_Manager.instance.EnableLoading(true, 1);
            PlayersManagementSystem.instance.DisableAllPlayersMovement();
            PlayerData.PlayerDataManager.FromHub = true;
            PlayerData.PlayerDataManager.instance.Analytics.HubEnd();
            PlayerData.PlayerDataManager.instance.Analytics.RunBasedSetup();
            PlayersManagementSystem.instance.SaveStats();
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 2)
        {
            if (AudioHQ.instance) {
                AudioHQ.instance.Stop_MX();
                AudioHQ.instance.UnloadSoundbanks();
            }
            PlayerData.PlayerDataManager.instance.Data.TutorialCompleted = true;
            UI_Manager.instance.EnableLoading(true, 1);
            PlayersManagementSystem.instance.DisableAllPlayersMovement();
            PlayerData.PlayerDataManager.FromHub = true;
            PlayerData.PlayerDataManager.instance.Analytics.Portal();
            PlayerData.PlayerDataManager.instance.Analytics.RunBasedSetup();
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
        else if(isTombsSealTeleporter)
        {
            PlayersManagementSystem.instance.EndGameVictory();
        }
        else if (loadNextLevel)
        {
            if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Forest && PlayerData.PlayerDataManager._CurrentDifficulty == PlayerData.PlayerDataManager.DifficultyTypes.Insane)
            {
                yield return GoToTombsSeal(PlayerData.PlayerDataManager._CurrentTrack, playerNum);
                // Forest unlocks the coastal track once and shows the new-portal notice; the
                // coastal branch does the same for the mountain track, and the mountain branch
                // unlocks the tombs without a notice.
                if (!PlayerData.PlayerDataManager.instance.Data.CoastalTrackUnlocked)
                {
                    PlayerData.PlayerDataManager.instance.Data.CoastalTrackUnlocked = true;
                    EndGame.EndGameManager.instance.NewPortalNotification.SetActive(true);
                }
            }
            else if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Coastal && PlayerData.PlayerDataManager._CurrentDifficulty == PlayerData.PlayerDataManager.DifficultyTypes.Satanic)
            {
                yield return GoToTombsSeal(PlayerData.PlayerDataManager._CurrentTrack, playerNum);

                if (!PlayerData.PlayerDataManager.instance.Data.MountainTrackUnlocked)
                {
                    PlayerData.PlayerDataManager.instance.Data.MountainTrackUnlocked = true;
                    EndGame.EndGameManager.instance.NewPortalNotification.SetActive(true);
                }
            }
            else if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Mountain && PlayerData.PlayerDataManager._CurrentDifficulty == PlayerData.PlayerDataManager.DifficultyTypes.Demonic)
            {
                yield return GoToTombsSeal(PlayerData.PlayerDataManager._CurrentTrack, playerNum);

                if (!PlayerData.PlayerDataManager.instance.Data.TombsUnlocked)
                {
                    PlayerData.PlayerDataManager.instance.Data.TombsUnlocked = true;
                }
            }
            else
            {
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Stop_MX();
                    AudioHQ.instance.UnloadSoundbanks();
                }

                PlayersManagementSystem.instance.TurnOffXray(true);
                PlayersManagementSystem.instance.DisableAllPlayersMovement();
                PlayerData.PlayerDataManager.instance.Analytics.DungeonEnd(true);


                // A route flag replaces the track before the difficulty step; if both flags are
                // set, Mountain wins because it is applied second.
                if (toCoast || toMountains)
                {
                    if (toCoast) PlayerData.PlayerDataManager._CurrentTrack = PlayerData.PlayerDataManager.TrackTypes.Coastal;
                    if (toMountains) PlayerData.PlayerDataManager._CurrentTrack = PlayerData.PlayerDataManager.TrackTypes.Mountain;
                }

                // Difficulty moves to the next enum value by adding one to its integer, then the
                // active scene is reloaded by name. A Forest Medium portal with toCoast set, for
                // example, reloads on the Coastal track at the value after Medium.
                PlayerData.PlayerDataManager._CurrentDifficulty = (PlayerData.PlayerDataManager.DifficultyTypes)(int)PlayerData.PlayerDataManager._CurrentDifficulty + 1;
                UI_Manager.instance.EnableLoading(true, 1);
                PlayersManagementSystem.instance.SaveStats();
                UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            }
        }
        else 
        {
            // Boss portal: each player is moved to the lair teleport's x and z but keeps their own
            // height, faces the teleport's forward axis and plays the teleport-in effect.
            GameObject destination = BossSpawnManager.instance.GetDebugBossLairTeleport().gameObject;

            PlayersManagementSystem.instance.ResetCooldowns();
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
                PlayersManagementSystem.instance.GetPlayerController(i).transform.position = new Vector3(destination.transform.position.x, PlayersManagementSystem.instance.GetPlayerController(i).transform.position.y, destination.transform.position.z);
                // In co-op, player 0 shifts 0.5 to the left along the camera's right axis and the
                // other player 0.5 to the right, so the pair lands one unit apart.
                if (PlayerData.PlayerDataManager.coopMode)
                    PlayersManagementSystem.instance.GetPlayerController(i).transform.position += (i == 0 ? -0.5f : 0.5f) * CameraController.Get.transform.right;
                PlayersManagementSystem.instance.GetPlayerController(i).transform.forward = destination.transform.forward;
                PlayersManagementSystem.instance.GetPlayerController(i).TeleportInEffect();
            }
            
            // After the move, the camera is recalled, x-ray turned off, weapon trails
            // reinitialised and walking stopped. The UI state returns to None so Update can accept
            // input again, and then the boss is spawned.
            CameraController.Get.Recall();
            PlayersManagementSystem.instance.TurnOffXray(true);
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
                PlayersManagementSystem.instance.GetPlayerController(i).characterEventTrigger.swordsmanWeaponTrail.Reinit();
                PlayersManagementSystem.instance.GetPlayerController(i).StopWalkingToPos();
            }
            
            UI_Manager.instance.ShowPlayerButton(false, playerNum);
            UI_Manager.instance.currentState = UI_Manager.UIState.None;
            BossSpawnManager.instance.SpawnBoss();
        }
    }

    /// <summary>
    /// Hides every player and moves them to this track's seal spot with combat off, using the same
    /// co-op offset as the boss lair branch. It darkens the scene, disables lair bosses, and sets
    /// camera distance 20 and fixed zoom ratios before awaiting EnterSeal. Afterwards players
    /// reappear with the teleport effect, movement is re-enabled and the camera recalled.
    /// </summary>
    IEnumerator GoToTombsSeal(PlayerDataManager.TrackTypes track, int playerNum)
    {
        UI_Manager.instance.ShowPlayerButton(false, playerNum);
        CameraController.Get.ExitShopNoTransition();
        EnvironmentManager.instance.LightsOff();
        RenderSettings.ambientLight = Color.black;
        Transform destination = TombsSealEvents.instance.GetTPSpot(track);
        PlayersManagementSystem.instance.ResetCooldowns();
        for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
            PlayersManagementSystem.instance.GetPlayerController(i).StopWalkingToPos();
            PlayersManagementSystem.instance.GetPlayerController(i).DisappearImmediate();
            PlayersManagementSystem.instance.GetPlayerController(i).transform.position = destination.transform.position;
            PlayersManagementSystem.instance.GetPlayerController(i).TurnCombatOff();
            
            if (PlayerData.PlayerDataManager.coopMode)
                PlayersManagementSystem.instance.GetPlayerController(i).transform.position += (i == 0 ? -0.5f : 0.5f) * CameraController.Get.transform.right;
            PlayersManagementSystem.instance.GetPlayerController(i).transform.forward = destination.transform.forward;
        }
        
        // Skipped when no BossLair instance exists.
        if (BossLair.instance) BossLair.instance.DisableBosses(false);
        EnvironmentManager.instance.EndGameLights();

        CameraController.Get.ResetCamVelocity();
        CameraController.Get.distanceFromTarget = 20;
        CameraController.Get.zoomRatios = new Vector2(-0.35f, 0.4635f);
        yield return TombsSealEvents.instance.EnterSeal(track);

        for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
            PlayersManagementSystem.instance.GetPlayerController(i).TeleportInEffect();
            PlayersManagementSystem.instance.GetPlayerController(i).Appear();
            PlayersManagementSystem.instance.GetPlayerController(i).characterEventTrigger.swordsmanWeaponTrail.Reinit();
        }
        PlayersManagementSystem.instance.EnableAllPlayersMovement();
        CameraController.Get.Recall();
        PlayersManagementSystem.instance.TurnOffXray(true);
    }
}
