/*
 * Places a follow camera at its target plus an offset and keeps it there every LateUpdate. The
 * offset comes from zoomRatios scaled by distanceFromTarget, plus a look-ahead vector driven by
 * player 0's stick and a drag-behind vector driven by the target's own movement. Shake coroutines
 * write shakeX/shakeY, which are added along the camera's right and up axes wherever the position
 * is applied. Scripted moves (shop tweens, pans, the boss intro) set movingCamera or
 * disableTracking so UpdateCamPos stops early, and they move the transform themselves until those
 * flags are cleared again. Battle mode retargets onto the current room's center; coop retargets
 * onto a BetweenPos object.
 */
using System.Collections;
using UnityEngine;
using PlayerData;
using UnityStandardAssets.ImageEffects;
using LannoDor;

public class CameraController : MonoBehaviour
{
    private static CameraController _system;

    /// <summary>
    /// Lazy scene lookup: the first access, or any access after the instance is destroyed, searches
    /// the scene for a CameraController. It returns null if there is none.
    /// </summary>
    public static CameraController Get { 
        get { 
            if(_system == null){
                _system = FindObjectOfType<CameraController>();
            }
            return _system;
        } 
    }
    
    private const float ARMORY_FOCAL_AP = 6.25f;
    private const float DEFAULT_FOCAL_AP = 10.96f;

    /// <summary>
    /// x is used for both the x and z of the offset and y for its height, and the result is scaled
    /// by distanceFromTarget. Awake replaces x with -0.38, so at distance 1 the offset is (-0.38,
    /// 0.4518, -0.38).
    /// </summary>
    public Vector2 zoomRatios = new Vector2(-0.5273f, 0.4518f);
    /// <summary>
    /// The multiplier on zoomRatios. DollyCamera and DollyZoom animate it, and BossMode overwrites
    /// it.
    /// </summary>
    public float distanceFromTarget = 1f;

    /// <summary>
    /// Upper bound on the length of curLookAheadPos while the stick is held. lookAheadSpeed is the
    /// growth per frame at about 59 fps.
    /// </summary>
    public float lookAheadDist = 1.12f;
    public float lookAheadSpeed = 0.05f;
    /// <summary>
    /// Once input stops, drag-behind offsets longer than this are clamped, unless a look-ahead is
    /// still easing back. dragCatchUpSpeed is the fraction of the offset removed per frame at about
    /// 59 fps.
    /// </summary>
    public float dragBehindDist = 0.75f;
    public float dragCatchUpSpeed = 0.25f;

    /// <summary>
    /// Rebuilt at the top of every UpdateCamPos, so this initial value is overwritten on the first
    /// LateUpdate.
    /// </summary>
    private Vector3 posFromTarget = new Vector3(-12.5f, 11f, -12.5f);
    /// <summary>
    /// Radial dead zone on the combined stick magnitude, not on each axis separately.
    /// </summary>
    private float deadZone = 0.4f;

    [SerializeField]
    [Header("Camera Shake")]
    ShakeVars shakeVars;

    [SerializeField]
    [Header("Boss Cam Values")]
    private BossCamDimensions[] bossCamDimensions;

    /// <summary>
    /// Duration, noise speed and magnitude for each shake kind, read by Shake. The win duration
    /// also sets the rumble length in Update.
    /// </summary>
    [System.Serializable]
    private class ShakeVars { 
        public float winShakeDuration = 5f;
        public float winShakeSpeed = 250f;
        public float winShakeMagnitude = 0.5f;
        public float roomShakeDuration = 0.5f;
        public float roomShakeSpeed = 5f;
        public float roomShakeMagnitude = 0.5f;
        public float swordShakeDuration = 0.1f;
        public float swordShakeSpeed = 10f;
        public float swordShakeMagnitude = 0.2f;
    }

    /// <summary>
    /// Per-boss camera settings applied by BossMode. Only the first entry whose bossType matches is
    /// used.
    /// </summary>
    [System.Serializable]
    private class BossCamDimensions {
        public BossLair.BossType bossType;
        public float xRot;
        public float fov;
        public float zoomX;
        public float zoomY;
        public float camDist;
    }

    [Header("Default")]
    public GameObject curTarget;
    public float defaultZoomAmount = 1f;

    public GameObject playerTarget;

    [Header("Dolly")]
    public float bossDollyDistance = 40f;
    [Header("Dolly")]
    public float bossCamDollyDuration = 0.5f;
    public float inBattleDollyDuration = 1f;
    public float inBattleDollyFOV = 20f;
    /// <summary>
    /// When true, UpdateCamPos goes through BattleMode, which needs a LocalDungeonData instance
    /// with a current room.
    /// </summary>
    public bool battleCamMode;
    public AnimationCurve panTargetCurve;
    /// <summary>
    /// Awake replaces this with (40, 45, 0). It is the rotation restored by ExitShopNoTransition
    /// and by ExitShopMode(true).
    /// </summary>
    private Vector3 defaultRot = new Vector3(30f, 45f, 0f);
    public bool disableTracking = false;

    [Header("Coop")]
    public float maxCoopDistance = 10f;

    [Header("UI")]
    public Animator labelAnim;

    public GameObject _HealthFlySpot;
    public GameObject _LootFlySpot;
    public Vector3 _SpotOriginalPos;
    public GameObject _ChargeFlySpot;
    public Animation recallAnim;
    public VignetteAndChromaticAberration vignette;

    /// <summary>
    /// One-frame requests consumed by Update. If several are set in the same frame, win beats room,
    /// and room beats sword.
    /// </summary>
    [HideInInspector]
    public bool roomShake;
    [HideInInspector]
    public bool swordShake;
    [HideInInspector]
    public bool winShake;
    [HideInInspector]
    public bool disableShake;
    /// <summary>
    /// True while a win shake is running. ShakeCam ignores every request until Shake clears it at
    /// the end.
    /// </summary>
    private bool winningShake;

    [Header("Shop")]
    public float zoomIntoShopDuration;
    public float betweenItemZoomDuration;
    /// <summary>
    /// Either this or disableTracking makes UpdateCamPos return before moving the camera. The tween
    /// coroutines clear it when they finish.
    /// </summary>
    [HideInInspector]
    public bool movingCamera = false;
    /// <summary>
    /// If this is already set when Awake runs, the camera keeps the rotation it was placed with
    /// instead of defaultRot.
    /// </summary>
    [HideInInspector]
    public bool initialLoad = false;
    /// <summary>
    /// The rotation captured on entering the shop, plus the shop spot and focal point saved so
    /// ExitInnerShopMode can tween back to them.
    /// </summary>
    private Quaternion preShopRot;
    private Quaternion curShopRot;
    private Vector3 curShopPos;
    private Transform curShopFocalPoint;

    public AnimationCurve coopForwardDirCurve;
    public AnimationCurve coopPlayer1FavorCurve;
    public AnimationCurve coopZoomCurve;
    [HideInInspector]
    public bool dollyingCamera;

    /// <summary>
    /// Frustum height at distanceFromTarget, computed once in Awake from the camera's field of view
    /// as it was before Awake changes it.
    /// </summary>
    private float screenHeight;
    /// <summary>
    /// A handle so BattleMode can stop a running dolly when entering or leaving battle.
    /// </summary>
    private IEnumerator dollyCamera;
    private IEnumerator tweenFOV;
    private Vector3 lastPosTarget;

    /// <summary>
    /// Camera position before shake. The shake offset is added on top each time the transform is
    /// written.
    /// </summary>
    private Vector3 cameraPos;
    private Vector3 moveTowardsPos;

    private bool isShaking;

    private bool isInBattle;

    /// <summary>
    /// Shake offsets in world units along the camera's right and up axes. They keep their last
    /// value after a coroutine ends.
    /// </summary>
    private float shakeX, shakeY;

    private Vector3 playerMovementDisplacement;

    private Camera cam;

    [HideInInspector]
    private BetweenPos betweenPos;

    private float horizontalInput;
    private float verticalInput;

    /// <summary>
    /// The offset added to posFromTarget. Stick input pushes it forward, and the target's movement
    /// pulls it behind.
    /// </summary>
    private Vector3 curLookAheadPos = Vector3.zero;
    /// <summary>
    /// The target position from the previous tracked frame. The difference from the current
    /// position is the per-frame movement used for drag-behind.
    /// </summary>
    private Vector3 targetPositionLastFrame;

    private string curPlatform;

    /// <summary>
    /// Created once and reused: an empty object moved to each uncleared room's center and used as
    /// the battle target.
    /// </summary>
    GameObject curRoomObj;

    /// <summary>
    /// Set while the stick moves and kept until the offset has shrunk to dragBehindDist. This lets
    /// a 1.12 look-ahead ease back smoothly instead of snapping down to 0.75 when the stick is
    /// released.
    /// </summary>
    private bool lookingAhead = false;

    public Camera GetCam(){
        return cam;
    }

    /// <summary>
    /// Keeps BossIntro holding on the boss until EndBossIntro clears it.
    /// </summary>
    private bool introing = false;

    /// <summary>
    /// Needs PlayersManagementSystem.instance and ControlsManager.Get to exist already. Both
    /// last-frame positions are seeded with the target's position so the first frame sees no
    /// drag-behind movement.
    /// </summary>
    void Awake()
    {
        cam = GetComponent<Camera>();
        if(PlayerDataManager.coopMode == false){
            curTarget = PlayersManagementSystem.instance.GetPlayerController(0).gameObject;
            playerTarget = curTarget;
        } else {
            EnableCoop();
        }
        targetPositionLastFrame = curTarget.transform.position;
        lastPosTarget = curTarget.transform.position;
        cameraPos = transform.position;

        // Runs before the field of view is forced to 45, so it uses the inspector value. For
        // example, a FOV of 60 at distance 1 gives 2·tan(30°) ≈ 1.155.
        screenHeight = distanceFromTarget * (2.0f * Mathf.Tan(0.5f * cam.fieldOfView * Mathf.Deg2Rad));

        defaultRot = new Vector3(40f, 45f, 0f);
        cam.fieldOfView = 45;
        zoomRatios.x = -0.38f;

        if(!initialLoad){
            transform.eulerAngles = defaultRot;
        }

        curPlatform = ControlsManager.Get.curPlatform.ToString();
    }

    /// <summary>
    /// Reuses any BetweenPos already in the scene, or creates one that tracks players 0 and 1.
    /// Either way that object becomes both curTarget and playerTarget, so later retargeting returns
    /// to the midpoint object rather than a single player.
    /// </summary>
    public void EnableCoop(){
        betweenPos = FindObjectOfType<BetweenPos>();
        if(betweenPos == null){
            curTarget = new GameObject();
            betweenPos = curTarget.AddComponent<BetweenPos>();
            betweenPos.target1 = PlayersManagementSystem.instance.GetPlayerController(0);
            betweenPos.target2 = PlayersManagementSystem.instance.GetPlayerController(1);
            curTarget.name = "BetweenPosCoop";
            betweenPos.mainCam = this;
        }
        curTarget = betweenPos.gameObject;
        playerTarget = curTarget;
    }

    /// <summary>
    /// Vignette intensity is 3 inside a dungeon (a LocalDungeonData instance exists) and 0
    /// everywhere else.
    /// </summary>
    void Start()
    {
        if (DungeonData.LocalDungeonData.instance)
        {
            vignette.intensity = 3f;
        }
        else
        {
            vignette.intensity = 0f;
        }
    }

    /// <summary>
    /// Runs after Update, so the camera uses this frame's final target position.
    /// </summary>
    void LateUpdate()
    {
        UpdateCamPos();
    }

    void UpdateCamPos()
    {
        // The offset is rebuilt before the early return, so during tweens
        // GetOffsetPositionFromPoint and the exit tweens use the current zoom, without any
        // look-ahead.
        posFromTarget = new Vector3(zoomRatios.x, zoomRatios.y, zoomRatios.x) * distanceFromTarget;

        if (disableTracking || movingCamera)
        {
            return;
        }

        GetStickInput();

        //look ahead
        if (horizontalInput != 0 || verticalInput != 0)
        {
            // The step is scaled to 59 fps, so at speed 0.05 and full stick the offset grows by
            // about 0.05 per frame along the flattened input direction until it reaches
            // lookAheadDist.
            curLookAheadPos += GetMoveOrientationForward() * lookAheadSpeed * Time.deltaTime * 59f;
            if(curLookAheadPos.magnitude > lookAheadDist){
                curLookAheadPos = curLookAheadPos.normalized * lookAheadDist;
            }
            lookingAhead = true;
        }
        else
        {
            //drag behind
            curLookAheadPos += (targetPositionLastFrame - curTarget.transform.position);

            if (curLookAheadPos.magnitude <= dragBehindDist)
            {
                lookingAhead = false;
            }
            else if (curLookAheadPos.magnitude > dragBehindDist && !lookingAhead)
            {
                curLookAheadPos = curLookAheadPos.normalized * dragBehindDist;
            }
            // Shrinks the offset by a fixed fraction of its own length. At 0.25 and 59 fps, 0.75
            // becomes about 0.5625 in one frame, which gives an exponential ease back to the
            // target.
            curLookAheadPos = Vector3.MoveTowards(curLookAheadPos, Vector3.zero, curLookAheadPos.magnitude * dragCatchUpSpeed * Time.deltaTime * 59f);
        }

        posFromTarget += curLookAheadPos;

        if (battleCamMode) {
            BattleMode();
        } else {
            cameraPos = curTarget.transform.position + posFromTarget;
        }

        // With disableShake set, any running shake still updates shakeX/shakeY, but its offset is
        // multiplied by zero here.
        transform.position = cameraPos + (transform.right * shakeX + transform.up * shakeY) * (disableShake ? 0 : 1);

        // Recorded only on tracked frames. Code that moves the camera elsewhere resets it through
        // ResetDragCam, so the next delta does not jump.
        targetPositionLastFrame = curTarget.transform.position;
    }


    /// <summary>
    /// Each branch clears the other flags before ShakeCam. StartCoroutine runs Shake up to its
    /// first yield straight away, so Shake reads the request flag before its own flag is cleared
    /// afterwards. Clearing it first would make Shake fall back to its defaults of 0.5, 1 and 0.1.
    /// Sword shakes add no rumble.
    /// </summary>
    void Update()
    {
        if (winShake)
        {
            roomShake = false;
            swordShake = false;
            ShakeCam();
            winShake = false;
            ControllerRumble.Get.AddRumble(shakeVars.winShakeDuration, new Vector2(0.5f, 0.5f), 1.5f);
        }
        else if (roomShake)
        {
            swordShake = false;
            winShake = false;
            ShakeCam();
            roomShake = false;
            ControllerRumble.Get.AddRumble(shakeVars.roomShakeDuration, new Vector2(1f, 1f), 0.5f);
        }
        else if (swordShake)
        {
            roomShake = false;
            winShake = false;
            ShakeCam();
            swordShake = false;
        }
    }

    /// <summary>
    /// Reads player 0's stick only, even in coop. The dead zone is radial: (0.3, 0.2) has magnitude
    /// 0.36, below 0.4, so it becomes zero. Values above the threshold pass through unscaled.
    /// </summary>
    private void GetStickInput()
    {

        Vector2 inputDir = new Vector2(Game_InputManager.instance.GetPlayer(0).GetAxis(7), Game_InputManager.instance.GetPlayer(0).GetAxis(6));
        Vector2 inputDirNorm = inputDir;
        if (inputDir.magnitude < deadZone)
        {
            inputDirNorm = Vector2.zero;
        }
        horizontalInput = inputDirNorm.x;
        verticalInput = inputDirNorm.y;
    }

    /// <summary>
    /// Flattens the camera's forward and right axes onto the ground plane and renormalises them, so
    /// the 40° tilt does not shorten movement along forward. At yaw 45 the forward axis becomes
    /// about (0.707, 0, 0.707).
    /// </summary>
    private Vector3 GetMoveOrientationForward()
    {

       
        Vector3 forward = new Vector3(0f, 0f, 1f);
        Vector3 right = new Vector3(1f, 0f, 0f);
        forward = transform.forward;
        right = transform.right;

        forward.y = 0f;
        right.y = 0f;

        forward = Vector3.Normalize(forward);
        right = Vector3.Normalize(right);

        return horizontalInput * right + verticalInput * forward;
    }

    public void ResetCamVelocity(){
        curLookAheadPos = Vector3.zero;
        targetPositionLastFrame = curTarget.transform.position;
        lastPosTarget = curTarget.transform.position;
    }

    /// <summary>
    /// Clears the look-ahead, then applies the first matching boss entry. If nothing matches, only
    /// the reset happens. The immediate UpdateCamPos moves the camera during this call, unless
    /// tracking is off.
    /// </summary>
    public void BossMode(BossLair.BossType bType)
    {
        curLookAheadPos = Vector3.zero;
        targetPositionLastFrame = curTarget.transform.position;
        lastPosTarget = curTarget.transform.position;

        for (int i = 0; i < bossCamDimensions.Length; i++) {
            if (bossCamDimensions[i].bossType == bType) {
                transform.eulerAngles = new Vector3(bossCamDimensions[i].xRot, 45f, 0f);
                cam.fieldOfView = bossCamDimensions[i].fov;
                zoomRatios.x = bossCamDimensions[i].zoomX;
                zoomRatios.y = bossCamDimensions[i].zoomY;
                distanceFromTarget = bossCamDimensions[i].camDist;
                break;
            }
        }

        UpdateCamPos();
    }

    public void NormalMode()
    {
    }

    /// <summary>
    /// Switches target only on a change of state. On entering an uncleared room, curRoomObj is
    /// placed at that room's center once. When the room is cleared, the target returns to
    /// playerTarget. Stick look-ahead still applies on top of the room center.
    /// </summary>
    private void BattleMode()
    {
        if (DungeonData.LocalDungeonData.instance.CurrentRoom.isCleared)
        {
            if (isInBattle)
            {
                if(dollyCamera != null)
                    StopCoroutine(dollyCamera);

                //EXIT BATTLE MODE
                curTarget = playerTarget;

                isInBattle = false;
            }

            cameraPos = curTarget.transform.position + posFromTarget;
        }
        else {
            if (!isInBattle)
            {
                if (dollyCamera != null)
                    StopCoroutine(dollyCamera);

                if (curRoomObj == null) {
                    curRoomObj = new GameObject();
                }
                curRoomObj.transform.position = DungeonData.LocalDungeonData.instance.CurrentRoom.Center;
                curTarget = curRoomObj;

                curTarget.transform.position = DungeonData.LocalDungeonData.instance.CurrentRoom.Center;

                isInBattle = true;
            }
            cameraPos = curTarget.transform.position + posFromTarget;
        }

    }

    /// <summary>
    /// Ignored while a win shake runs. Stopping by name only stops coroutines started by that name,
    /// so only a previous Shake is replaced; ShakeSpecific runs in parallel and writes the same
    /// offsets.
    /// </summary>
    public void ShakeCam()
    {
        if (winningShake)
        {
            return;
        }
        if (winShake)
        {
            winningShake = true;
        }
        StopCoroutine("Shake");
        StartCoroutine("Shake");
    }

    /// <summary>
    /// The animation clip depends on whether a dungeon is loaded. It also clears the look-ahead and
    /// adds a short strong shake.
    /// </summary>
    public void Recall()
    {
        if (DungeonData.LocalDungeonData.instance)
        {
            recallAnim.Play("TeleportCamEffectDungeon");
        }
        else
        {
            recallAnim.Play("TeleportCamEffectHub");
        }
        ResetDragCam();
        StartCoroutine(ShakeSpecific(0.3f, 1, 0.25f));
    }

    /// <summary>
    /// Clears the look-ahead and, when a target exists, resyncs its last position so the next
    /// tracked frame adds no drag-behind jump.
    /// </summary>
    void ResetDragCam()
    {
        curLookAheadPos = Vector3.zero;

        if (curTarget)
        {
            targetPositionLastFrame = curTarget.transform.position;
        }
    }

    public void ChangeFocalPoint(Transform t)
    {
    }

    public void ChangeFocalAperture(float t)
    {
    }

    /// <summary>
    /// Interpolates linearly, then sets the exact value at the end. For example, going from 1 to 40
    /// over 0.5 s gives 20.5 at 0.25 s. A duration of 0 or less sets it at once.
    /// </summary>
    IEnumerator DollyCamera(float distance, float duration)
    {
        float timeSoFar = 0f;
        float oldZoom = distanceFromTarget;

        while (timeSoFar < duration)
        {
            distanceFromTarget = oldZoom + (distance - oldZoom) * (timeSoFar / duration);

            timeSoFar += Time.deltaTime;

            yield return null;
        }

        distanceFromTarget = distance;

        dollyingCamera = false;
    }

    IEnumerator TweenFOV(float fov, float duration)
    {
        float timeSoFar = 0f;
        float oldFOV = cam.fieldOfView;

        while(timeSoFar < duration)
        {
            cam.fieldOfView = oldFOV + (fov - oldFOV) * (timeSoFar / duration);
            timeSoFar += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Interpolates the frame height rather than the distance, and solves distance = height /
    /// (2·tan(fov/2)) for each FOV. For example, a height of 1.155 at FOV 30 needs a distance of
    /// about 2.155.
    /// </summary>
    IEnumerator DollyZoom(float fov, float duration, float height)
    {
        float timeSoFar = 0f;
        float oldFOV = cam.fieldOfView;
        float oldHeight = distanceFromTarget * (2.0f * Mathf.Tan(0.5f * cam.fieldOfView * Mathf.Deg2Rad));
        float newHeight = 0f;


        while (timeSoFar < duration)
        {
            cam.fieldOfView = oldFOV + (fov - oldFOV) * (timeSoFar / duration);

            newHeight = oldHeight + (height - oldHeight) * (timeSoFar / duration);
            distanceFromTarget = newHeight / (2.0f * Mathf.Tan(0.5f * cam.fieldOfView * Mathf.Deg2Rad));

            timeSoFar += Time.deltaTime;

            yield return null;
        }
    }

    
    /// <summary>
    /// Linear falloff by the distance player 0's manager reports. With a falloff of 10 and dist 4,
    /// magnitude is multiplied by 0.6. At or beyond 10 no shake starts.
    /// </summary>
    public void ShakeScreenFalloff(float shakeDuration, float shakeSpeed, float shakeMagnitude, float dist)
    {
        if(dist < PlayersManagementSystem.instance.GetPlayerManager(0).shakeFalloffDist) {
            shakeMagnitude *= (PlayersManagementSystem.instance.GetPlayerManager(0).shakeFalloffDist - dist)/ PlayersManagementSystem.instance.GetPlayerManager(0).shakeFalloffDist;
        } else {
            shakeMagnitude = 0;
        }
        if (shakeMagnitude != 0) {
            StartCoroutine(ShakeSpecific(shakeDuration, shakeSpeed, shakeMagnitude));
        }
    }

    public void PlaceRecall() {
        StartCoroutine(ShakeSpecific(0.1f, 10f, 0.2f));
    }

    // generic =======================================================================
    IEnumerator ShakeSpecific(float shakeDuration, float shakeSpeed, float shakeMagnitude)
    {
        float elapsed = 0.0f;
        float randomStart = Random.Range(-1000.0f, 1000.0f);
        while (elapsed < shakeDuration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / shakeDuration;
            float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float alpha = randomStart + shakeSpeed * percentComplete;
            shakeX = Util.Noise.GetNoise(alpha, 0f, 0f) * 2.0f - 1.0f;
            shakeY = Util.Noise.GetNoise(0f, alpha, 0f) * 2.0f - 1.0f;
            shakeX *= shakeMagnitude * damper;
            shakeY *= shakeMagnitude * damper;

            yield return null;
        }
    }

    public void ShakeOverDuration(float shakeDuration, float shakeSpeed, float shakeMagnitude, float damperOffDuration)
    {
        StartCoroutine(ShakeOverDurationRoutine(shakeDuration, shakeSpeed, shakeMagnitude, damperOffDuration));
    }

    /// <summary>
    /// The first phase draws a fresh random noise sample each frame, giving uncorrelated
    /// full-strength jitter. The second phase is a smooth noise tail damped like ShakeSpecific,
    /// ending at zero.
    /// </summary>
    IEnumerator ShakeOverDurationRoutine(float shakeDuration, float shakeSpeed, float shakeMagnitude, float damperOffDuration) {
        float elapsed = 0.0f;
        while (elapsed < shakeDuration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / shakeDuration;

            // map noise to [-1, 1]
            float alpha = Random.Range(-1000.0f, 1000.0f) + shakeSpeed;
            shakeX = Util.Noise.GetNoise(alpha, 0f, 0f) * 2.0f - 1.0f;
            shakeY = Util.Noise.GetNoise(0f, alpha, 0f) * 2.0f - 1.0f;
            shakeX *= shakeMagnitude;
            shakeY *= shakeMagnitude;
            yield return null;
        }
        elapsed = 0f;
        float randomStart = Random.Range(-1000.0f, 1000.0f);
        while (elapsed < damperOffDuration) {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / damperOffDuration;
            float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float alpha = randomStart + shakeSpeed * percentComplete;
            shakeX = Util.Noise.GetNoise(alpha, 0f, 0f) * 2.0f - 1.0f;
            shakeY = Util.Noise.GetNoise(0f, alpha, 0f) * 2.0f - 1.0f;
            shakeX *= shakeMagnitude * damper;
            shakeY *= shakeMagnitude * damper;

            yield return null;
        }
    }

    public void ShakeOverCurves(float shakeDuration, AnimationCurve xCurve, AnimationCurve yCurve) {
        StartCoroutine(ShakeOverCurvesRoutine(shakeDuration, xCurve, yCurve));
    }

    /// <summary>
    /// Curve values are used directly as offsets, with no magnitude, evaluated over normalised time
    /// from 0 to about 1.
    /// </summary>
    IEnumerator ShakeOverCurvesRoutine(float shakeDuration, AnimationCurve xCurve, AnimationCurve yCurve) {
        float timeSoFar = 0f;
        while(timeSoFar < shakeDuration) {
            timeSoFar += Time.deltaTime;
            shakeX = xCurve.Evaluate(timeSoFar/shakeDuration);
            shakeY = yCurve.Evaluate(timeSoFar/shakeDuration);
            yield return null;
        }
    }

    /// <summary>
    /// Falls back to 0.5 s, speed 1 and magnitude 0.1 when no flag is set. The final lines snap the
    /// transform to the unshaken position and unlock ShakeCam.
    /// </summary>
    IEnumerator Shake()
    {

        float elapsed = 0.0f;
        float randomStart = Random.Range(-1000.0f, 1000.0f);

        float shakeDuration = 0.5f;
        float shakeSpeed = 1;
        float shakeMagnitude = 0.1f;
        if (swordShake)
        {
            shakeDuration = shakeVars.swordShakeDuration;
            shakeSpeed = shakeVars.swordShakeSpeed;
            shakeMagnitude = shakeVars.swordShakeMagnitude;
        }
        else if (roomShake)
        {
            shakeDuration = shakeVars.roomShakeDuration;
            shakeSpeed = shakeVars.roomShakeSpeed;
            shakeMagnitude = shakeVars.roomShakeMagnitude;
        }
        else if (winShake)
        {
            shakeDuration = shakeVars.winShakeDuration;
            shakeSpeed = shakeVars.winShakeSpeed;
            shakeMagnitude = shakeVars.winShakeMagnitude;
        }


        while (elapsed < shakeDuration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / shakeDuration;
            float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float alpha = randomStart + shakeSpeed * percentComplete;
            shakeX = Util.Noise.GetNoise(alpha, 0f, 0f) * 2.0f - 1.0f;
            shakeY = Util.Noise.GetNoise(0f, alpha, 0f) * 2.0f - 1.0f;
            shakeX *= shakeMagnitude * damper;
            shakeY *= shakeMagnitude * damper;

            yield return null;
        }
        transform.position = cameraPos;
        winningShake = false;
    }

    #region Camera Modes

    /// <summary>
    /// Disables tracking until an exiting tween or ExitShopNoTransition turns it back on. Saves the
    /// pre-shop rotation and the shop spot for the later exit calls.
    /// </summary>
    public void ShopMode(Transform location, Transform focalPoint)
    {
        disableTracking = true;
        preShopRot = transform.rotation;
        curShopPos = location.position;
        curShopRot = location.rotation;
        curShopFocalPoint = focalPoint;
        movingCamera = true; 
        ResetDragCam();
        StartCoroutine(TweenCamera(location.position, location.rotation, false, focalPoint, zoomIntoShopDuration));
    }

    /// <summary>
    /// The zero position is ignored because the exiting tween aims at the live follow position.
    /// With resetRot, it returns to defaultRot instead of the saved rotation.
    /// </summary>
    public void ExitShopMode(bool resetRot = false)
    {
        movingCamera = true; 
        ResetDragCam();

        if (resetRot)
        {
            preShopRot = Quaternion.Euler(defaultRot);
        }

        StartCoroutine(TweenCamera(Vector3.zero, preShopRot, true, curTarget.transform, zoomIntoShopDuration));
    }

    /// <summary>
    /// Snaps back instantly: restores the follow position state and default rotation, and clears
    /// every player's isInShop flag.
    /// </summary>
    public void ExitShopNoTransition()
    {
        cameraPos = curTarget.transform.position + posFromTarget;
        lastPosTarget = curTarget.transform.position;

        disableTracking = false;
        for(int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
            PlayersManagementSystem.instance.GetPlayerController(i).isInShop = false;
        }
        movingCamera = false;
        transform.eulerAngles = defaultRot;
    }

    /// <summary>
    /// Returns from a close-up to the saved shop spot, keeping tracking off, and hides the label.
    /// </summary>
    public void ExitInnerShopMode()
    {
        movingCamera = true;
        StartCoroutine(TweenCamera(curShopPos, curShopRot, false, curShopFocalPoint, zoomIntoShopDuration));
        labelAnim.SetBool("ShowLabel", false);
        ChangeFocalAperture(DEFAULT_FOCAL_AP);
    }

    public void Tween(Vector3 pos, Quaternion rot, bool exiting, Transform focalPoint, float duration)
    {
        movingCamera = true;
        ResetDragCam();
        StartCoroutine(TweenCamera(pos, rot, exiting, focalPoint, duration));
    }

    public void CurveTween(Vector3 pos, Quaternion rot, bool exiting, Transform focalPoint, float duration, AnimationCurve curve)
    {
        movingCamera = true;
        ResetDragCam();
        StartCoroutine(TweenCameraOverCurve(pos, rot, exiting, focalPoint, duration, curve));
    }

    public void TweenLook(Vector3 pos, Vector3 lookPos, Transform focalPoint, float duration)
    {
        
        movingCamera = true; 
        ResetDragCam();
        StartCoroutine(TweenCamLook(pos, lookPos, focalPoint, duration));
    }

    /// <summary>
    /// Leaves tracking as it is. If tracking is on, the next LateUpdate moves the camera back to
    /// the follow position and keeps only the new rotation.
    /// </summary>
    public void HardSetPosition(Vector3 pos, Vector3 lookAtTarget)
    {
        ResetDragCam();
        transform.position = pos;
        cameraPos = transform.position;
        transform.LookAt(lookAtTarget);
    }

    /// <summary>
    /// When exiting, the goal is recomputed every frame to follow a moving target. Vector3.Slerp
    /// treats the positions as vectors from the world origin, so the path curves rather than
    /// running straight. The final snap makes sure the exact pose is reached.
    /// </summary>
    IEnumerator TweenCamera(Vector3 pos, Quaternion rot, bool exiting, Transform focalPoint, float duration)
    {
        if (exiting)
        {
            pos = curTarget.transform.position + posFromTarget;
        }

        float timeElapsed = 0f;

        Vector3 oldPos = transform.position;
        Quaternion oldRot = transform.rotation;

        while(timeElapsed < duration)
        {
            if(exiting)
            {
                pos = curTarget.transform.position + posFromTarget;
            }

            transform.position = Vector3.Slerp(oldPos, pos, timeElapsed / duration);
            transform.rotation = Quaternion.Slerp(oldRot, rot, timeElapsed / duration);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        transform.rotation = rot;
        transform.position = pos;
        if (exiting)
        {
            cameraPos = transform.position;
            lastPosTarget = curTarget.transform.position;
            disableTracking = false;
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
                PlayersManagementSystem.instance.GetPlayerController(i).isInShop = false;
            }
        }

        ResetDragCam();
        movingCamera = false;
    }


    /// <summary>
    /// Like TweenCamera, but the curve value is added to the height along the way. The final snap
    /// to pos removes that lift.
    /// </summary>
    IEnumerator TweenCameraOverCurve(Vector3 pos, Quaternion rot, bool exiting, Transform focalPoint, float duration, AnimationCurve curve)
    {
        if (exiting)
        {
            pos = curTarget.transform.position + posFromTarget;
        }

        float timeElapsed = 0f;

        Vector3 oldPos = transform.position;
        Quaternion oldRot = transform.rotation;

        while (timeElapsed < duration)
        {
            if (exiting)
            {
                pos = curTarget.transform.position + posFromTarget;
            }


            Vector3 tmpPos = Vector3.Slerp(oldPos, pos, timeElapsed / duration);
            tmpPos.y += curve.Evaluate(timeElapsed / duration);

            transform.position = tmpPos;
            transform.rotation = Quaternion.Slerp(oldRot, rot, timeElapsed / duration);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        transform.rotation = rot;
        transform.position = pos;
        if (exiting)
        {
            cameraPos = transform.position;
            lastPosTarget = curTarget.transform.position;
            disableTracking = false;
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++) {
                PlayersManagementSystem.instance.GetPlayerController(i).isInShop = false;
            }
        }

        ResetDragCam();
        movingCamera = false;
    }

    /// <summary>
    /// Rotation comes from LookAt every frame. The loop ends short of the exact position, and
    /// whatever position it reached becomes cameraPos.
    /// </summary>
    IEnumerator TweenCamLook(Vector3 pos, Vector3 lookPos, Transform focalPoint, float duration)
    {
        float timeElapsed = 0f;

        Vector3 oldPos = transform.position;

        while (timeElapsed < duration)
        {
            transform.position = Vector3.Slerp(oldPos, pos, timeElapsed / duration);
            transform.LookAt(lookPos);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        cameraPos = transform.position;

        ResetDragCam();
        movingCamera = false;
    }


    #endregion


    #region Boss Intro

    /// <summary>
    /// Returns an IEnumerator, so the caller must start or yield it. The start point is read live
    /// from the previous target's transform, and curTarget switches to t at once. Tracking is off
    /// during the pan because this loop writes the position itself, shake included. Afterwards
    /// tracking is restored only if enableTrackingAfter is true.
    /// </summary>
    public IEnumerator PanTarget(Transform t, float duration, bool enableTrackingAfter)
    {

        Transform startingPos = curTarget.transform;
        curTarget = t.gameObject;

        float timeSoFar = 0;
        disableTracking = true;
        while (timeSoFar < duration)
        {
            cameraPos = Vector3.Lerp(startingPos.position, curTarget.transform.position, panTargetCurve.Evaluate(timeSoFar/duration)) + posFromTarget;
            transform.position = cameraPos + (transform.right * shakeX + transform.up * shakeY) * (disableShake ? 0 : 1);
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        cameraPos = curTarget.transform.position + posFromTarget;
        transform.position = cameraPos + (transform.right * shakeX + transform.up * shakeY) * (disableShake ? 0 : 1);
        targetPositionLastFrame = curTarget.transform.position;
        disableTracking = !enableTrackingAfter;
    }

    /// <summary>
    /// Pans to the boss with tracking left off, then holds on the boss each frame until
    /// EndBossIntro. It then starts a separate one-second pan back to playerTarget that turns
    /// tracking back on.
    /// </summary>
    public IEnumerator BossIntro(Transform t, float duration)
    {
        introing = true;
        yield return PanTarget(t, duration, false);

        while (introing)
        {
            cameraPos = curTarget.transform.position + posFromTarget;
            transform.position = cameraPos + (transform.right * shakeX + transform.up * shakeY) * (disableShake ? 0 : 1);
            targetPositionLastFrame = curTarget.transform.position;
            yield return null;
        }

        StartCoroutine(Get.PanTarget(playerTarget.gameObject.transform, 1f, true));
    }

    public void EndBossIntro()
    {
        introing = false;
    }

    #endregion

    /// <summary>
    /// Uses the posFromTarget from the last LateUpdate, including any look-ahead when tracking was
    /// active.
    /// </summary>
    public Vector3 GetOffsetPositionFromPoint(Vector3 point)
    {
        return point + posFromTarget;
    }
}
