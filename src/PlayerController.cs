/*
 * Drives one player each frame from its input: Update exits early when dead, walking under script,
 * or without an input manager, handles the dungeon teleporter, then runs movement, the room check
 * and the actions. The combo, dash, recall, knock-back and scripted walk each run as a coroutine,
 * and a set of private flags (isAttacking, isDashing, isRecalling, isAiming, isWalkingToPos) is
 * how they block one another. TurnCombatOff is the common way to stop any attack in progress; a
 * dash that interrupts an attack, a scripted walk, hiding and death all call it.
 */
using System;
using System.Collections;
using UnityEngine;
using LannoDor;
using Animations;

//Moves one player from its input (through CharController's movement) and runs its sword combo, dash, ability shot and recall.
public class PlayerController : CharController
{
    public enum WeaponType
    {
        Sythe
    }

    //Rewired action ids of the move stick
    const int MoveHorizontalAction = 7;
    const int MoveVerticalAction = 6;
    /// <summary>
    /// Stick tilt below this magnitude counts as no input, both for walking and for turning while
    /// attacking.
    /// </summary>
    const float deadZone = 0.2f;

    [HideInInspector]
    public int playerNum;

    [HeaderAttribute("References")]
    public Animator PlayerAnimator;
    public CanvasGroup ButtonUI;
    public SkinnedMeshRenderer _SkinnedMeshRenderer;
    public GameObject playerModel;
    public GameObject playerSwordParent;
    public GameObject playerSwordParentLeft;
    public PlayerAbilityManager abilityManager;
    public BeamShot beamShot;
    public CharacterEventTrigger characterEventTrigger;
    public SwordHitDetector swordHitDetector;
    public Dash_Fire_Attack dashFireAttack;
    public GameObject bulletLine;
    public float bulletLineLifetime = 0.5f;
    public GameObject teleportInEffect;
    public GameObject recallMarker;
    public AudioSource slashAudio;

    [HeaderAttribute("Attack")]
    public int maxCombo = 3;
    public float swingWindup = 0.08f;
    public float swingDuration = 0.15f;
    public float comboWindow = 0.25f;
    public float attackDashSpeed = 0.05f;

    [HeaderAttribute("Dash")]
    public float dashSpeed = 0.35f;
    public float dashDuration = 0.15f;
    public float dashCooldown = 1f;
    [HideInInspector]
    public int DashCounter;
    [HideInInspector]
    public bool KSDashActivated;

    [HeaderAttribute("Ability")]
    public float gunCoolDown = 0.5f;
    public float gunPushBackDuration = 0.25f;
    public float gunPushBackSpeed = 0.05f;
    [HideInInspector]
    public float AoeCoolDown;
    [HideInInspector]
    public IEnumerator attackTimer;
    [HideInInspector]
    public bool isUsingContinuousLaser;

    [HeaderAttribute("Recall")]
    public float recallCastTime = 0.4f;

    /// <summary>
    /// isInShop stops Update before movement and actions; WalkToPosition sets it, and
    /// StopWalkingToPos and EnableMovement(true) clear it.
    /// </summary>
    [HideInInspector]
    public bool isInShop, inBossRoom, isSelectingWeapon, mouseMode, isSlowZoned, isTouchingDungeonTeleporter;
    [HideInInspector]
    public float SlowAnimSpeed;

    private bool canMove = true;
    private bool isAttacking, isDashing, isJumping, isRecalling, isAiming, isWalkingToPos;
    /// <summary>
    /// canDash is false from a dash's start until its cooldown ends; canShoot is held false by
    /// GunCooldownTimer.
    /// </summary>
    private bool canDash = true, canShoot = true;
    private bool attackDashing, comboQueued;
    private float curAttackDashSpeed;
    private int comboStep;
    private bool hasRecallPoint;
    private Vector3 recallPoint;
    private GameObject recallMarkerObj;
    private GameObject lastHitEnemy;
    private DungeonTeleporter touchedTeleporter;
    /// <summary>
    /// Kept so a running coroutine can be stopped later; each is nulled when its routine ends or is
    /// stopped.
    /// </summary>
    private IEnumerator comboRoutine, dashCooldownRoutine, walkRoutine;

    void Awake()
    {
        if (!PlayerAnimator)
        {
            PlayerAnimator = GetComponentInChildren<Animator>();
        }
        // Read once, from the PlayerPrefs key MouseMode, where 1 means on.
        mouseMode = PlayerPrefs.GetInt("MouseMode", 0) == 1;
    }

    void Start()
    {
        //playerNum is given by PlayerManager on Awake
        if (characterEventTrigger)
        {
            characterEventTrigger.playerNum = playerNum;
        }
        if (abilityManager)
        {
            // p is given before Setup runs.
            abilityManager.p = this;
            abilityManager.Setup(playerNum);
        }
    }

    void Update()
    {
        // While dead or walking under script, nothing in the frame runs, not even the teleporter
        // interaction.
        if (!isAlive || isWalkingToPos || Game_InputManager.instance == null)
        {
            return;
        }

        // Checked before the canMove test, so a player on a teleporter can use it even while
        // movement is disabled or in a shop.
        if (isTouchingDungeonTeleporter && Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, playerNum))
        {
            // Consuming the press first stops it from also counting in later frames or in
            // ActionInput.
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Interact, playerNum);
            isTouchingDungeonTeleporter = false;
            touchedTeleporter.Teleport();
            return;
        }

        if (!canMove || isSelectingWeapon || isInShop)
        {
            return;
        }

        MoveInput();
        RoomCheck();
        ActionInput();
    }

    //Crossing into another room of the floor starts that room: its doors lock and its enemies spawn
    void RoomCheck()
    {
        DungeonData.LocalDungeonData floor = DungeonData.LocalDungeonData.instance;
        if (!floor || !floor.DungeonBuildComplete || floor.CurrentRoom == null)
        {
            return;
        }
        // Only x and z are compared, against half the room's size: in a room 20 wide, a player
        // 10.5 from the centre on x has left it and PlayerMoveRoom is called. Which room is
        // entered is left to the floor.
        Vector3 d = transform.position - floor.CurrentRoom.Center;
        if (Mathf.Abs(d.x) > floor.CurrentRoom.Size.x / 2f || Mathf.Abs(d.z) > floor.CurrentRoom.Size.z / 2f)
        {
            floor.PlayerMoveRoom(playerNum);
        }
    }

    #region Input
    void MoveInput()
    {
        Rewired.Player input = Game_InputManager.instance.GetPlayer(playerNum);
        Vector2 stick = new Vector2(input.GetAxis(MoveHorizontalAction), input.GetAxis(MoveVerticalAction));

        // During a dash or recall the stick is read but ignored; those routines own the motion.
        if (isDashing || isRecalling)
        {
            return;
        }
        // While attacking, aiming or firing the continuous laser the stick only turns the player;
        // an attack dash started by AttackDashStart still moves it each frame.
        if (isAttacking || isAiming || isUsingContinuousLaser)
        {
            //turn while attacking or aiming, don't walk
            if (stick.magnitude > deadZone)
            {
                ChangeDirection(StickDirection(stick));
            }
            if (attackDashing)
            {
                DashMove(curAttackDashSpeed);
            }
            return;
        }

        if (stick.magnitude > deadZone)
        {
            Move(StickDirection(stick));
            PlayerAnimator.SetBool("isRunning", true);
        }
        else
        {
            PlayerAnimator.SetBool("isRunning", false);
        }
    }

    //One of the eight move directions, by the stick's angle
    MoveDirection StickDirection(Vector2 stick)
    {
        // Atan2 gives -180 to 180 degrees; dividing by 45 and rounding picks the nearest of eight
        // directions, and +8 then %8 folds negative sectors: (0.7, 0.7) is 45 degrees, sector 1,
        // UpRight; (0, -1) is -90, sector -2, then 6, Down; (-1, 0) is 180, sector 4, Left.
        float angle = Mathf.Atan2(stick.y, stick.x) * Mathf.Rad2Deg;
        int sector = (Mathf.RoundToInt(angle / 45f) + 8) % 8;
        switch (sector)
        {
            case 0: return MoveDirection.Right;
            case 1: return MoveDirection.UpRight;
            case 2: return MoveDirection.Up;
            case 3: return MoveDirection.UpLeft;
            case 4: return MoveDirection.Left;
            case 5: return MoveDirection.DownLeft;
            case 6: return MoveDirection.Down;
            default: return MoveDirection.DownRight;
        }
    }

    void ActionInput()
    {
        Game_InputManager input = Game_InputManager.instance;

        // Each press is reset once read, so it triggers one dash, swing or recall.
        if (input.CheckGameActionInput(InputData.GameActions.Dash, playerNum))
        {
            input.ResetGameActionInput(InputData.GameActions.Dash, playerNum);
            Dash();
        }

        if (input.CheckGameActionInput(InputData.GameActions.Melee, playerNum))
        {
            input.ResetGameActionInput(InputData.GameActions.Melee, playerNum);
            Attack();
        }

        if (input.CheckGameActionInput(InputData.GameActions.Recall, playerNum))
        {
            input.ResetGameActionInput(InputData.GameActions.Recall, playerNum);
            StartRecall();
        }

        //Ability: aim while the button is held, fire on release
        bool abilityHeld = input.CheckGameActionInput(InputData.GameActions.Slam, playerNum);
        // The Slam action is checked but never reset, so it reads as held. If the ability can't be
        // used when the button goes down, aiming starts on the first later frame it can while the
        // button is still held.
        if (abilityHeld && !isAiming && CanUseAbility())
        {
            isAiming = true;
            abilityManager.AimAbility(true);
        }
        else if (!abilityHeld && isAiming)
        {
            isAiming = false;
            // On release the ability fires only if still usable, for example not on cooldown or
            // mid-dash; otherwise the aim is cancelled with no shot.
            if (CanUseAbility())
            {
                abilityManager.FireAbility();
            }
            else
            {
                abilityManager.AimAbility(false);
            }
        }
    }

    bool CanUseAbility()
    {
        // All of these must hold, including the canUseBeam flag on this player's PlayerManager.
        return abilityManager && canShoot && !isDashing && !isRecalling && !isUsingContinuousLaser
            && PlayersManagementSystem.instance.GetPlayerManager(playerNum).canUseBeam;
    }
    #endregion

    #region Melee
    void Attack()
    {
        if (isDashing || isRecalling || isAiming || isUsingContinuousLaser)
        {
            return;
        }
        // A press during a combo only queues the next swing; once comboStep reaches maxCombo
        // further presses are dropped.
        if (isAttacking)
        {
            //queue the next swing of the combo
            if (comboStep < maxCombo)
            {
                comboQueued = true;
            }
            return;
        }

        comboRoutine = Combo();
        StartCoroutine(comboRoutine);
    }

    //The swings of one combo; each swing raises the same events its animation clip raises (hit window on, off, slash movement)
    IEnumerator Combo()
    {
        // Runs swings until no press is queued in time. Each swing fires its trigger, waits
        // swingWindup, opens the hit window and the attack dash for swingDuration, closes both,
        // then waits up to comboWindow for a queued press. With the defaults a swing takes 0.08 +
        // 0.15 s and the next press must come within 0.25 s after that.
        isAttacking = true;
        comboStep = 0;
        do
        {
            comboStep++;
            // Cleared at the start of each swing, so a press during this swing's windup or hit
            // window already queues the next one.
            comboQueued = false;
            PlayerAnimator.SetBool("isRunning", false);
            // The trigger name follows the step, Attack1 to Attack3 with maxCombo 3, so the
            // animator needs one trigger for each step up to maxCombo.
            PlayerAnimator.SetTrigger("Attack" + comboStep);

            yield return new WaitForSeconds(swingWindup);
            AttackDashStart(attackDashSpeed);
            characterEventTrigger.On();

            yield return new WaitForSeconds(swingDuration);
            characterEventTrigger.Off();
            AttackDashEnd();

            float t = 0;
            // The wait ends as soon as a press is queued, so quick presses chain without sitting
            // out the full window.
            while (t < comboWindow && !comboQueued)
            {
                t += Time.deltaTime;
                yield return null;
            }
        }
        while (comboQueued && comboStep < maxCombo && isAlive);

        // Nulled before ComboOver so a later TurnCombatOff won't try to stop a routine that has
        // finished.
        comboRoutine = null;
        ComboOver();
    }

    public void SlashSound()
    {
        if (slashAudio)
        {
            slashAudio.Play();
        }
    }

    public void EndSlash()
    {
        // Stops only the attack dash motion; the swing and its hit window go on.
        attackDashing = false;
    }

    public void ComboOver()
    {
        isAttacking = false;
        comboQueued = false;
        comboStep = 0;
    }

    public void AttackDashStart(float speed)
    {
        // MoveInput passes this speed to DashMove on every frame while attackDashing is set.
        curAttackDashSpeed = speed;
        attackDashing = true;
    }

    public void AttackDashEnd()
    {
        attackDashing = false;
    }

    //Ends any swing, aim or timed attack at once
    public void TurnCombatOff()
    {
        if (comboRoutine != null)
        {
            StopCoroutine(comboRoutine);
            comboRoutine = null;
        }
        // The hit window is closed only while the sword detector is active.
        if (swordHitDetector && swordHitDetector.gameObject.activeSelf && characterEventTrigger)
        {
            characterEventTrigger.Off();
        }
        if (isAiming && abilityManager)
        {
            abilityManager.AimAbility(false);
        }
        isAiming = false;
        attackDashing = false;
        // A timed attack stopped here never calls its onEnd.
        ForceEndAttackTimer();
        ComboOver();
    }

    public void UltimateOver()
    {
        // Clears only isAttacking; the combo step and any queued press are kept.
        isAttacking = false;
    }

    public GameObject GetLastHitEnemy()
    {
        return lastHitEnemy;
    }

    public void SetLastHitEnemy(GameObject enemy)
    {
        lastHitEnemy = enemy;
    }
    #endregion

    #region Ability
    //Counts as attacking for 'time', then calls onEnd
    public IEnumerator AttackTimer(float time, Action onEnd)
    {
        // isAttacking blocks melee, recall and walking while the timer runs. Callers must store
        // the enumerator in attackTimer before starting it, or ForceEndAttackTimer can't stop it.
        isAttacking = true;
        yield return new WaitForSeconds(time);
        isAttacking = false;
        // Cleared before onEnd so onEnd may start a new timer in this field.
        attackTimer = null;
        if (onEnd != null)
        {
            onEnd();
        }
    }

    public void ForceEndAttackTimer()
    {
        if (attackTimer != null)
        {
            StopCoroutine(attackTimer);
            attackTimer = null;
        }
        isAttacking = false;
    }

    public IEnumerator GunCooldownTimer(float time)
    {
        // CanUseAbility fails for as long as canShoot is false.
        canShoot = false;
        yield return new WaitForSeconds(time);
        canShoot = true;
    }

    //The shot pushes the player back, easing out
    public IEnumerator LazerKnockBack()
    {
        float t = 0;
        while (t < gunPushBackDuration)
        {
            // The push falls linearly from full to zero: halfway through the default 0.25 s each
            // frame moves 0.05 × 0.5 = 0.025 units back. Each step passes through CheckCollision
            // before it is applied, and since the motion is per frame the total distance grows
            // with frame rate.
            float ease = 1f - t / gunPushBackDuration;
            transform.position += CheckCollision(-transform.forward * gunPushBackSpeed * ease);
            t += Time.deltaTime;
            yield return null;
        }
    }

    public void Shoot(float damageRatio)
    {
        if (!bulletLine)
        {
            return;
        }
        // Spawned 0.6 units up the player's up axis, facing the player's way; Setup runs before
        // Spawned.
        GameObject line = Instantiate(bulletLine, transform.position + (transform.up * 0.6f), transform.rotation);
        PlayerBulletLine bullet = line.GetComponent<PlayerBulletLine>();
        bullet.Setup(playerNum, damageRatio);
        bullet.Spawned(bulletLineLifetime);
    }
    #endregion

    #region Dash
    void Dash()
    {
        if (!canDash || isDashing || isRecalling || isUsingContinuousLaser)
        {
            return;
        }
        // A dash cancels any swing, timed attack or aim in progress.
        if (isAttacking || isAiming)
        {
            TurnCombatOff();
        }
        StartCoroutine(DashRoutine());
    }

    IEnumerator DashRoutine()
    {
        isDashing = true;
        canDash = false;
        PlayerAnimator.SetTrigger("Dash");

        //Fire dash trinket: every third dash leaves fire
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashFire)
        {
            // The counter only grows with the trinket: the first and second dashes count, the
            // third fires and resets it.
            DashCounter++;
            if (DashCounter >= 3 && dashFireAttack)
            {
                DashCounter = 0;
                dashFireAttack.Activate(playerNum);
            }
        }

        float t = 0;
        // Moves dashSpeed per frame for dashDuration seconds, stopping early on death.
        while (t < dashDuration && isAlive)
        {
            DashMove(dashSpeed);
            t += Time.deltaTime;
            yield return null;
        }
        isDashing = false;

        // The cooldown starts when the dash ends, so with the defaults the next dash is possible
        // about 0.15 + 1 s after the previous one began.
        dashCooldownRoutine = DashCooldown();
        StartCoroutine(dashCooldownRoutine);
    }

    IEnumerator DashCooldown()
    {
        yield return new WaitForSeconds(dashCooldown);
        canDash = true;
        dashCooldownRoutine = null;
    }

    public void ResetDashCooldown()
    {
        if (dashCooldownRoutine != null)
        {
            StopCoroutine(dashCooldownRoutine);
            dashCooldownRoutine = null;
        }
        // If called mid-dash, canDash stays false; the running dash then starts a fresh cooldown
        // at its end.
        canDash = !isDashing;
    }
    #endregion

    #region Recall
    void StartRecall()
    {
        if (isAttacking || isDashing || isRecalling || isAiming)
        {
            return;
        }
        StartCoroutine(RecallRoutine());
    }

    //The recall cast: places the recall point, or takes the player back to it
    IEnumerator RecallRoutine()
    {
        // isRecalling blocks walking, the ability, dash and attacks for the whole cast.
        isRecalling = true;
        PlayerAnimator.SetBool("isRunning", false);
        PlayerAnimator.SetTrigger("Recall");
        yield return new WaitForSeconds(recallCastTime);
        // If the player dies during the cast, nothing is placed or recalled.
        if (isAlive)
        {
            RecallCheck();
        }
        isRecalling = false;
    }

    public void RecallCheck()
    {
        // Casts alternate: the first places a point, the next takes the player back and clears it.
        if (hasRecallPoint)
        {
            Recall(false);
        }
        else
        {
            PlaceRecall();
        }
    }

    public void PlaceRecall()
    {
        // Only one point exists; placing again moves it and replaces the marker.
        recallPoint = transform.position;
        hasRecallPoint = true;
        if (recallMarker)
        {
            if (recallMarkerObj)
            {
                Destroy(recallMarkerObj);
            }
            recallMarkerObj = Instantiate(recallMarker, recallPoint, Quaternion.identity);
        }
        if (CameraController.Get)
        {
            CameraController.Get.PlaceRecall();
        }
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Player_Teleporter_Placed(gameObject);
        }
    }

    //Recall(false) takes the player back to its recall point; Recall(true) is the arrival in a new level: it clears the point and only plays the arrival
    public void Recall(bool newLevel)
    {
        if (!newLevel && hasRecallPoint)
        {
            // Only x and z come from the point; the current height is kept.
            transform.position = new Vector3(recallPoint.x, transform.position.y, recallPoint.z);
            if (CameraController.Get)
            {
                CameraController.Get.Recall();
            }
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_Player_Teleporter_Recall(gameObject);
            }
        }
        // Both cases clear the point and marker, so the next cast places a new one.
        hasRecallPoint = false;
        if (recallMarkerObj)
        {
            Destroy(recallMarkerObj);
        }
        TeleportInEffect();
    }
    #endregion

    #region Walk To Position
    /// <summary>
    /// Takes control of the player and walks it to 'pos', then faces 'lookAtPos', waits 'delay' and plays 'animTrigger' (if any).
    /// </summary>
    public void WalkToPosition(Vector3 pos, string animTrigger, float delay, Vector3 lookAtPos, bool inShop = true, Vector3 startPos = default(Vector3), Action onArrived = null, bool allowMoveOnArrive = false)
    {
        // Any earlier walk is stopped first, which also clears isInShop, before inShop is set;
        // combat stops so no swing runs during the walk. A startPos of Vector3.zero means no start
        // position, so a walk can't be made to start from the origin.
        StopWalkingToPos();
        TurnCombatOff();
        isInShop = inShop;
        if (startPos != Vector3.zero)
        {
            transform.position = new Vector3(startPos.x, transform.position.y, startPos.z);
        }
        walkRoutine = WalkRoutine(pos, animTrigger, delay, lookAtPos, onArrived, allowMoveOnArrive);
        StartCoroutine(walkRoutine);
    }

    IEnumerator WalkRoutine(Vector3 pos, string animTrigger, float delay, Vector3 lookAtPos, Action onArrived, bool allowMoveOnArrive)
    {
        isWalkingToPos = true;
        // The target takes the player's height, so the walk stays level.
        pos.y = transform.position.y;
        PlayerAnimator.SetBool("isRunning", true);
        while (true)
        {
            Vector3 toTarget = pos - transform.position;
            // Speed is per frame at 59 fps, so multiplying by deltaTime × 59 keeps the pace
            // frame-rate independent: Speed 0.1 at 30 fps moves about 0.2 units a frame.
            float step = Speed * Time.deltaTime * 59f;
            // Within one step the player snaps to the target, so the loop can't overshoot.
            if (toTarget.magnitude <= step)
            {
                transform.position = pos;
                break;
            }
            transform.forward = toTarget.normalized;
            transform.position += toTarget.normalized * step;
            yield return null;
        }
        PlayerAnimator.SetBool("isRunning", false);
        transform.LookAt(new Vector3(lookAtPos.x, transform.position.y, lookAtPos.z));

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (!string.IsNullOrEmpty(animTrigger))
        {
            PlayerAnimator.SetTrigger(animTrigger);
        }
        // isInShop stays as WalkToPosition set it unless allowMoveOnArrive, which clears it
        // through EnableMovement(true); onArrived runs last, after control is given back.
        isWalkingToPos = false;
        walkRoutine = null;
        if (allowMoveOnArrive)
        {
            EnableMovement(true);
        }
        if (onArrived != null)
        {
            onArrived();
        }
    }

    public void StopWalkingToPos()
    {
        if (walkRoutine != null)
        {
            StopCoroutine(walkRoutine);
            walkRoutine = null;
            PlayerAnimator.SetBool("isRunning", false);
        }
        // Both flags are cleared even when no walk was running.
        isWalkingToPos = false;
        isInShop = false;
    }
    #endregion

    #region Appearance
    public void Appear()
    {
        isJumping = false;
        if (playerModel)
        {
            playerModel.SetActive(true);
        }
    }

    //Hides the player at once (it can't be hit while hidden)
    public void DisappearImmediate()
    {
        // isJumping doubles as the hidden flag here; Appear clears it.
        isJumping = true;
        TurnCombatOff();
        if (playerModel)
        {
            playerModel.SetActive(false);
        }
    }

    public void TeleportInEffect()
    {
        if (teleportInEffect)
        {
            Instantiate(teleportInEffect, transform.position, Quaternion.identity);
        }
    }
    #endregion

    #region State
    public void EnableMovement(bool on)
    {
        // Disabling does not stop a combo, dash or recall already running; it only stops the run
        // animation and cancels the aim.
        canMove = on;
        if (on)
            isInShop = false;
        if (!on)
        {
            PlayerAnimator.SetBool("isRunning", false);
            if (isAiming && abilityManager)
            {
                abilityManager.AimAbility(false);
            }
            isAiming = false;
        }
    }

    /// <summary>
    /// Sets the move speed (per frame at 59fps) and the run animation's speed. A slow zone's speed holds unless 'overrideSlow'.
    /// </summary>
    public void ChangeSpeed(float speed, float animSpeed, bool overrideSlow = false)
    {
        // While in a slow zone, a call without overrideSlow changes neither the move speed nor the
        // animation speed.
        if (isSlowZoned && !overrideSlow)
        {
            return;
        }
        Speed = speed;
        PlayerAnimator.SetFloat("RunSpeed", animSpeed);
    }

    public void TouchedTeleporter(DungeonTeleporter teleporter)
    {
        // Update uses this reference on the next Interact press and clears the flag when it does.
        touchedTeleporter = teleporter;
        isTouchingDungeonTeleporter = true;
    }

    public void Die()
    {
        // Combat and any scripted walk stop first; once isAlive is false Update returns at once,
        // and the combo and dash loops end at their next check.
        TurnCombatOff();
        StopWalkingToPos();
        isAlive = false;
        isDashing = false;
        PlayerAnimator.SetBool("isRunning", false);
        PlayerAnimator.SetTrigger("Death");
    }

    public Animator getAnimator()
    {
        return PlayerAnimator;
    }

    public bool isDisabled()
    {
        // Reports only canMove; a player in a shop or walking under script can still report false.
        return !canMove;
    }

    public bool GetIsAttacking()
    {
        return isAttacking;
    }

    public bool GetIsDashing()
    {
        return isDashing;
    }

    public bool GetIsJumping()
    {
        return isJumping;
    }

    public bool GetIsRecalling()
    {
        return isRecalling;
    }
    #endregion
}
