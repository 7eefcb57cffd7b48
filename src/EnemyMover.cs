/*
 * Moves a pooled enemy according to its chosen MovePattern. Each frame Update calls PatternMove,
 * except for Evade, where the EvadeRoutine coroutine does all the moving. Paths come from the
 * Seeker as asynchronous requests whose results land in OnPathComplete; the UpdatePath coroutine
 * repeats the request every 0.2 s. Stun, slow and knockback run as coroutines that share Speed,
 * originalSpeed and the status flags. Awake caches components, Initialize resets state and starts
 * the coroutines, StartMovement opens the canMove gate and Deactivate closes it; Proximity and
 * Territorial switch movePattern to Pursue at runtime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class EnemyMover : CharController, DralaVia.Pooling.iPoolable
{
    /// <summary>
    /// Seconds between path re-requests in UpdatePath.
    /// </summary>
    const float astarUpdateInterval = 0.2f;
    public enum MovePattern
    {
        Still,
        Horizontal,
        Vertical,
        Pursue,
        JellyFish,
        PathFind,
        Evade,
        Proximity,
        Territorial
    };
    /// <summary>
    /// Current leg of the Horizontal and Vertical back-and-forth patterns; Awake sets its starting
    /// value per pattern.
    /// </summary>
    private MoveDirection directionToMove = MoveDirection.Down;
    public MovePattern movePattern;
    /// <summary>
    /// Distance covered from movementEdgePos before the Horizontal or Vertical pattern turns
    /// around.
    /// </summary>
    public float distanceToMove = 1f;
    /// <summary>
    /// Pursue starts an attack once the player is closer than this and an EnemyAttack is present.
    /// </summary>
    public float attackDistance = 1f;
    public float nextWaypointDistance = 3;	//Specifies how close to the waypoint the functions must get before going for the next one.
    private Vector3 lastPlayerPosition;
    [HideInInspector]
    public float oldSpeed;
    [HideInInspector]
    public bool isAttacking;
    [HideInInspector]
    public bool searching;
    public Animator extraAnimator;

    /// <summary>
    /// Position where the current Horizontal or Vertical leg began; it resets at each turn.
    /// </summary>
    private Vector3 movementEdgePos;
    [HideInInspector]
    public PlayerController player;
    [HideInInspector]
    public float originalSpeed;
    private float stunTime;
    private float timeStunned = 0.0f;
    private float knockedbackDistance = 0f;
    private float slowTime;
    private float timeSlowed = 0.0f;
    private bool isStunned;
    private bool isSlowed;

    private bool isStunnedPassive;
    private bool doubleSpeed;

    public Path path;                               //The calculated path
    /// <summary>
    /// Reset to 1 on every path request and in OnPathComplete, so index 0 of the returned path is
    /// skipped.
    /// </summary>
    private int currentWaypoint = 0;                //The waypoint we are currently moving towards
    private int raycastMask1;
    private Seeker seeker;
    /// <summary>
    /// Set while the player is in line of sight so that one path request is made at the moment
    /// sight is lost, not one every frame.
    /// </summary>
    private bool justSawPlayer;
    [SerializeField]
    private bool canMove;
    [SerializeField]
    private bool debugMove;

    [HideInInspector]
    public bool slimeMove;

    private EnemyAttack attackScript;

    /// <summary>
    /// Handles to the running coroutines, kept so a new stun or slow can cancel the previous one
    /// with StopCoroutine.
    /// </summary>
    System.Collections.IEnumerator SlowCoroutine;
    System.Collections.IEnumerator StunCoroutine;
    System.Collections.IEnumerator pathUpdateRoutine;

    void Awake()
    {
        // Bitmask for layers 9 and 29, used by every line-of-sight raycast except the knockback
        // wall check.
        raycastMask1 = (1 << 9) | (1 << 29);

        oldSpeed = Speed;
        originalSpeed = Speed;
        movementEdgePos = transform.position;
        switch (movePattern)
        {
            case EnemyMover.MovePattern.Horizontal:
                directionToMove = MoveDirection.Right;
                break;
            case EnemyMover.MovePattern.Vertical:
                directionToMove = MoveDirection.Down;
                break;
        }
        // Picks a target player at creation; Initialize picks again each time the enemy is taken
        // from the pool.
        player = PlayersManagementSystem.instance.GetRandomPlayerController();
        attackScript = GetComponent<EnemyAttack>();
        if (attackScript)
        {
            attackScript.SetMover(this);
        }
        seeker = GetComponent<Seeker>();
        // Needs the player chosen just above; a null result from GetRandomPlayerController would
        // throw here.
        lastPlayerPosition = player.transform.position;
        if (debugMove)
        {
            // Without debugMove, no routine starts until something calls Initialize.
            Initialize();
        }
    }

    /// <summary>
    /// Clears every stun, slow and attack flag, picks a new random target, and starts the driving
    /// coroutine. Evade gets EvadeRoutine. Every other pattern gets UpdatePath, whose handle is
    /// stored so EvadeRoutine can stop it. Movement still waits for StartMovement.
    /// </summary>
    public void Initialize()
    {
        isStunned = false;
        isSlowed = false;
        isStunnedPassive = false;
        stunTime = 0f;
        timeStunned = 0f;
        slowTime = 0f;
        timeSlowed = 0f;
        isAttacking = false;
        player = PlayersManagementSystem.instance.GetRandomPlayerController();
        if (attackScript) { attackScript.SetMover(this); }
        if (movePattern == EnemyMover.MovePattern.Evade)
        {
            StartCoroutine(EvadeRoutine());
        }
        else
        {
            pathUpdateRoutine = UpdatePath();
            StartCoroutine(pathUpdateRoutine);
        }
    }

    /// <summary>
    /// StopAllCoroutines also ends any running stun, slow or knockback timers without their
    /// cleanup, so isStunned and isSlowed keep their values until Initialize clears them.
    /// </summary>
    public void Deactivate()
    {
        StopAllCoroutines();
        canMove = false;
        // Runs before Speed is reset so that originalSpeed has already been divided back to its
        // unboosted value.
        DoubleSpeed(false);
        searching = false;
        isAttacking = false;
        Speed = originalSpeed;
    }

    public void StartMovement()
    {
        canMove = true;
    }

    /// <summary>
    /// Seeker callback that may arrive frames after the request. Paths with errors are dropped and
    /// the previous path is kept; waypoint 1 is the first target because index 0 is the start
    /// point.
    /// </summary>
    public void OnPathComplete (Path p) {
		if (!p.error) {
            path = p;
            currentWaypoint = 1;
		}
	}

    public void SetStats()
    {
    }

    /// <summary>
    /// Scales Speed and originalSpeed by 4, not 2, and the doubleSpeed flag keeps repeated calls
    /// from stacking. For example, Speed 2 with faster=true becomes 8; a second true call does
    /// nothing, and false brings it back to 2.
    /// </summary>
    public void DoubleSpeed(bool faster)
    {
        if (!doubleSpeed && faster)
        {
            Speed *= 4;
            originalSpeed *= 4;
            doubleSpeed = true;
        }
        else if (doubleSpeed && !faster)
        {
            Speed /= 4;
            originalSpeed /= 4;
            doubleSpeed = false;
        }
    }
    // Update is called once per frame
    void Update ()
    {
        // While movement is blocked, only the slime sound is handled: it is stopped once if it was
        // playing.
        if (!canMove)
        {
            // GetComponent<EnemyData> is looked up on every call, so an enemy without EnemyData
            // throws here.
            if (GetComponent<EnemyData>()._Data.Type == Enemies.Enemy.EnemyType.Slime || GetComponent<EnemyData>()._Data.Type == Enemies.Enemy.EnemyType.MiniSlime)
            {
                if (AudioHQ.instance && slimeMove)
                {
                    AudioHQ.instance.Stop_SX_Slime_Movement(gameObject);
                    slimeMove = false;
                }
            }
            return;
        }
        // NegateVelocity comes from CharController and runs every frame before any pattern moves
        // the transform.
        NegateVelocity();
        if (movePattern != EnemyMover.MovePattern.Evade)
        {
            PatternMove();
        }
        if (GetComponent<EnemyData>()._Data.Type == Enemies.Enemy.EnemyType.Slime || GetComponent<EnemyData>()._Data.Type == Enemies.Enemy.EnemyType.MiniSlime)
        {
            if (AudioHQ.instance && !slimeMove)
            {
                AudioHQ.instance.Play_SX_Slime_Movement(gameObject);
                slimeMove = true;
            }
        }
    }

    /// <summary>
    /// Runs one frame of the current pattern by moving the transform directly. Nothing happens
    /// while stunned or attacking, and isAttacking has to be cleared elsewhere before movement
    /// resumes.
    /// </summary>
    void PatternMove()
    {
        if (isStunned || isAttacking) { return; }
        // A dead target is swapped for another random player, and the attack script is kept on the
        // same target.
        if (!player.isAlive)
        {
            player = PlayersManagementSystem.instance.GetRandomPlayerController();
            if (attackScript)
            {
                attackScript.player = player;
            }
        }
        float distanceMoved = Vector3.Distance(movementEdgePos, transform.position);
        Vector3 toTarget = player.transform.position - transform.position;
        // Horizontal unit vector at right angles to the line toward the player, used to offset the
        // side rays by the collider radius.
        Vector3 perpDir = Vector3.Cross(toTarget, Vector3.up).normalized;
        switch (movePattern)
        {
            case EnemyMover.MovePattern.Still:
                //do nothing
                break;
            case EnemyMover.MovePattern.Horizontal:
                // Example with distanceToMove 1: after moving just over 1 unit right, the
                // direction flips to left and the leg is measured again from the new edge.
                if (distanceMoved > distanceToMove)
                {
                    if (directionToMove == MoveDirection.Right)
                    {
                        directionToMove = MoveDirection.Left;
                    }
                    else if (directionToMove == MoveDirection.Left)
                    {
                        directionToMove = MoveDirection.Right;
                    }
                    movementEdgePos = transform.position;
                }
                Move(directionToMove);
                break;
            case EnemyMover.MovePattern.Vertical:
                if (distanceMoved > distanceToMove)
                {
                    if (directionToMove == MoveDirection.Up)
                    {
                        directionToMove = MoveDirection.Down;
                    }
                    else if (directionToMove == MoveDirection.Down)
                    {
                        directionToMove = MoveDirection.Up;
                    }
                    movementEdgePos = transform.position;
                }
                Move(directionToMove);
                break;
            case EnemyMover.MovePattern.Pursue:
                if (extraAnimator && !isStunned)
                {
                    extraAnimator.SetBool("isMoving", true);
                }

                RaycastHit rayhit;
                // The player counts as visible only if all three rays are clear. They start at the
                // left edge, the centre and the right edge, and each one aims at the player's
                // position. Each ray's length is the centre-to-player distance.
                if (!Physics.Raycast(
                    transform.position - perpDir * radius,
                    player.transform.position - transform.position + perpDir * radius,
                    out rayhit,
                    Vector3.Distance(player.transform.position, transform.position),
                    raycastMask1, QueryTriggerInteraction.Ignore) &&
                    !Physics.Raycast(
                        transform.position,
                        player.transform.position - transform.position,
                        out rayhit,
                        Vector3.Distance(player.transform.position, transform.position),
                        raycastMask1, QueryTriggerInteraction.Ignore) &&
                    !Physics.Raycast(
                        transform.position + perpDir * radius,
                        player.transform.position - transform.position - perpDir * radius,
                        out rayhit,
                        Vector3.Distance(player.transform.position, transform.position),
                        raycastMask1, QueryTriggerInteraction.Ignore)
                    )
                {
                    Debug.DrawRay(
                        transform.position - perpDir * radius,
                        player.transform.position - transform.position + perpDir * radius,
                        Color.red, 0.1f);
                    Debug.DrawRay(
                        transform.position,
                        player.transform.position - transform.position,
                        Color.red, 0.1f);
                    Debug.DrawRay(
                        transform.position + perpDir * radius,
                        player.transform.position - transform.position - perpDir * radius,
                        Color.red, 0.1f);
                    // Armed so that the next frame without sight requests a new path.
                    justSawPlayer = true;
                    TurnTowardsTarget(player.transform.position);
                    if (Vector3.Distance(transform.position, player.transform.position) < attackDistance && attackScript)
                    {
                        // Setting isAttacking stops PatternMove until the attack code clears it.
                        isAttacking = true;
                        if (extraAnimator)
                        {
                            extraAnimator.SetBool("isMoving", false);
                        }
                        attackScript.Attack();
                    }
                    else
                    {
                        // The target's height is replaced with the enemy's own, so the chase moves
                        // only on the horizontal plane.
                        Vector3 dir = (new Vector3(
                            player.transform.position.x,
                            transform.position.y,
                            player.transform.position.z) - transform.position).normalized;
                        // Speed is per frame at 59 fps: Speed 0.1 with deltaTime 1/59 moves 0.1
                        // units this frame, and twice that at 29.5 fps.
                        transform.position += Speed * dir * Time.deltaTime * 59.0f;
                    }
                }
                else
                {
                    // rayhit holds whichever failing raycast hit last, which is the point drawn
                    // here.
                    Debug.DrawLine(transform.position, rayhit.point, Color.blue, 0.1f);
                    if (justSawPlayer)
                    {
                        // The result arrives later through OnPathComplete; until then, any older
                        // path stays in use.
                        seeker.StartPath(transform.position, player.transform.position, OnPathComplete);
                        currentWaypoint = 1;
                        justSawPlayer = false;
                    }
                    // Without a path, or with all waypoints used up, the enemy stands still for
                    // this frame.
                    if (path == null) { return; }
                    if (currentWaypoint >= path.vectorPath.Count) { return; }
                    TurnTowardsTarget(path.vectorPath[currentWaypoint]);
                    Vector3 dir = (new Vector3(
                        path.vectorPath[currentWaypoint].x,
                        transform.position.y,
                        path.vectorPath[currentWaypoint].z) - transform.position).normalized;
                    transform.position += Speed * dir * Time.deltaTime * 59.0f;
                    // A waypoint counts as reached when it is within nextWaypointDistance.
                    // Vector3.Distance here includes height, unlike the movement.
                    if (Vector3.Distance(transform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance)
                    {
                        currentWaypoint++;
                    }
                }
                break;
            case EnemyMover.MovePattern.JellyFish:

                // Moves straight ahead; direction changes only happen in OnCollisionStay.
                transform.position += Speed * transform.forward * Time.deltaTime * 59.0f;
                break;
            case EnemyMover.MovePattern.PathFind:
                break;
            case EnemyMover.MovePattern.Proximity:
                // The target is reassigned to the closest player every frame while in this
                // pattern.
                player = PlayersManagementSystem.instance.GetClosestPlayer(transform.position);
                // Inside 8 units (no line-of-sight test), searching begins and the player's
                // position is recorded for UpdatePath to walk toward.
                if (Vector3.Distance(player.transform.position, transform.position) < 8)
                {
                    if (!searching)
                    {
                        searching = true;
                        justSawPlayer = true;
                        if (extraAnimator)
                        {
                            extraAnimator.SetBool("isMoving", true);
                            extraAnimator.SetBool("isRunning", false);
                        }
                    }
                    lastPlayerPosition = player.transform.position;
                }
                if (searching)
                {
                    // Inside 4 units the enemy switches to Pursue, and nothing in this class
                    // switches it back. The speed boost only happens when extraAnimator is set,
                    // because the DoubleSpeed call sits inside that check.
                    if (Vector3.Distance(player.transform.position, transform.position) < 4)
                    {
                        searching = false;
                        movePattern = MovePattern.Pursue;
                        if (AudioHQ.instance) { AudioHQ.instance.Play_SX_Infected_Alert(gameObject); }
                        if (extraAnimator)
                        {
                            extraAnimator.SetBool("isMoving", true);
                            DoubleSpeed(true);
                            extraAnimator.SetBool("isRunning", true);
                        }
                    }
                    else if (Vector3.Distance(transform.position, lastPlayerPosition) > 0.5f)
                    {
                        Debug.DrawLine(transform.position, lastPlayerPosition, Color.blue, 0.1f);
                        if (justSawPlayer)
                        {
                            seeker.StartPath(transform.position, player.transform.position, OnPathComplete);
                            currentWaypoint = 1;
                            justSawPlayer = false;
                        }
                        if (path == null) { return; }
                        if (currentWaypoint >= path.vectorPath.Count)
                        {
                            searching = false;
                            if (extraAnimator)
                            {
                                extraAnimator.SetBool("isMoving", false);
                            }
                            return;
                        }
                        TurnTowardsTarget(path.vectorPath[currentWaypoint]);
                        Vector3 dir = (new Vector3(
                            path.vectorPath[currentWaypoint].x,
                            transform.position.y,
                            path.vectorPath[currentWaypoint].z) - transform.position).normalized;
                        transform.position += Speed * dir * Time.deltaTime * 59.0f;
                        // Unlike Pursue, this uses <=, so a waypoint exactly at
                        // nextWaypointDistance also counts as reached.
                        if (Vector3.Distance(transform.position, path.vectorPath[currentWaypoint]) <= nextWaypointDistance)
                        {
                            currentWaypoint++;
                        }
                    }
                    else
                    {
                        searching = false;
                        if (extraAnimator)
                        {
                            extraAnimator.SetBool("isMoving", false);
                        }
                    }
                }
                break;
            case EnemyMover.MovePattern.Territorial:
                RaycastHit er;
                // Switches to Pursue when the player is within 4 units, or within 8 units with at
                // least one of three rays clear. These rays are offset along transform.right
                // rather than perpDir, and nothing here switches the pattern back.
                if (Vector3.Distance(player.transform.position, transform.position) < 4
                    ||
                    (Vector3.Distance(player.transform.position, transform.position) < 8
                    &&
                        (!Physics.Raycast(
                            transform.position - transform.right * radius,
                            player.transform.position - transform.position + transform.right * radius,
                            out er,
                            Vector3.Distance(player.transform.position, transform.position),
                            raycastMask1, QueryTriggerInteraction.Ignore) ||
                        !Physics.Raycast(
                            transform.position,
                            player.transform.position - transform.position,
                            out er,
                            Vector3.Distance(player.transform.position, transform.position),
                            raycastMask1, QueryTriggerInteraction.Ignore) ||
                        !Physics.Raycast(
                            transform.position + transform.right * radius,
                            player.transform.position - transform.position - transform.right * radius,
                            out er,
                            Vector3.Distance(player.transform.position, transform.position),
                            raycastMask1, QueryTriggerInteraction.Ignore))))
                {
                    movePattern = MovePattern.Pursue;
                }
                break;
        }
    }

    /// <summary>
    /// Turns toward a target by at most 5 degrees per 1/59 s and keeps only the yaw. For example, a
    /// target 90 degrees off is reached after about 18 frames at 59 fps. Nothing happens if the
    /// base class turns off rotatesWithMovement.
    /// </summary>
    void TurnTowardsTarget(Vector3 target)
    {
        if (!rotatesWithMovement) { return; }
        Vector3 direction = (target - transform.position).normalized;
        Quaternion lookRotation = transform.rotation;
        lookRotation.SetLookRotation(direction);
        float step = 5 * Time.deltaTime * 59.0f;
        lookRotation = Quaternion.RotateTowards(transform.rotation, lookRotation, step);
        // Pitch and roll are cleared so the enemy stays upright even when the target is above or
        // below it.
        lookRotation.eulerAngles = new Vector3(0f, lookRotation.eulerAngles.y, 0f);
        transform.rotation = lookRotation;
    }

    /// <summary>
    /// Steers JellyFish enemies while they touch something on layer 9 or 29. If a visible player is
    /// hit by the probe ray, the enemy faces that player; otherwise it turns to face along the
    /// contact normal and adds a random turn.
    /// </summary>
    void OnCollisionStay(Collision other)
    {
        if (other.gameObject.layer == 9 || other.gameObject.layer == 29)
        {
            if (movePattern == EnemyMover.MovePattern.JellyFish)
            {
                // Swaps the target for whichever player CanSeeAnyPlayer returns for this position.
                player = PlayersManagementSystem.instance.CanSeeAnyPlayer(player.playerNum, transform.position);
                RaycastHit rayHit;
                Physics.Raycast(transform.position, player.transform.position - transform.position, out rayHit, 100, 513);
                if (rayHit.transform.tag == "Player")
                {
                    transform.LookAt(player.transform.position);
                    Vector3 temp = transform.eulerAngles;
                    temp.x = 0;
                    temp.z = 0;
                    transform.eulerAngles = temp;
                }
                else
                {
                    Quaternion q = Quaternion.LookRotation(other.contacts[0].normal);
                    q.eulerAngles = new Vector3(0f, q.eulerAngles.y, 0f);
                    transform.rotation = q;
                    // The integer Random.Range gives a whole-degree turn from -75 to 74.
                    transform.Rotate(new Vector3(0, Random.Range(-75, 75), 0));
                }
            }
        }
    }

    /// <summary>
    /// Drives Evade movement in a loop with no end. The first pass, and any pass where the player
    /// is visible, picks a random hiding point that the player cannot see and follows a path to it.
    /// Otherwise the enemy holds still and attacks, waits for the attack to finish, then cools
    /// down. The loop ends only when the coroutine is stopped, for example by Deactivate.
    /// </summary>
    IEnumerator EvadeRoutine()
    {
        bool firstTime = true;
        yield return new WaitForSeconds(1.0f);

        while (true)
        {
            if (canMove)
            {
                if (firstTime || CanSeePlayer())
                {
                    if (firstTime) { firstTime = false; }
                    Vector2 roomDimensions;
                    Vector3 centerPos;
                    // Half room extents and centre come from the current dungeon room. Example: a
                    // room 25 units wide gives a half extent of 12.5.
                    if (DungeonData.LocalDungeonData.instance)
                    {
                        roomDimensions = new Vector2(
                            DungeonData.LocalDungeonData.instance.CurrentRoom.Size.x / 2,
                            DungeonData.LocalDungeonData.instance.CurrentRoom.Size.z / 2);
                        centerPos = DungeonData.LocalDungeonData.instance.CurrentRoom.Center;
                    }
                    else
                    {
                        // Fixed room size and centre, with a fixed random seed, used when no
                        // dungeon data exists.
                        roomDimensions = new Vector2(12.5f, 12.5f);
                        centerPos = new Vector3(116.08f, 0f, 37.02f);
                        Random.seed = 1337;
                    }
                    // Samples inside the room with a 2-unit margin. For a half extent of 12.5, the
                    // x offset falls between -10.5 and 10.5.
                    Vector3 randomPoint = new Vector3(
                        centerPos.x + Random.Range(-roomDimensions.x + 2, roomDimensions.x - 2),
                        1,
                        centerPos.z + Random.Range(-roomDimensions.y + 2, roomDimensions.y - 2));
                    int iter = 0;
                    // Keeps resampling until no ray from the point reaches the player.
                    while (PointCanSeePlayer(randomPoint))
                    {
                        randomPoint = new Vector3(
                            centerPos.x + Random.Range(-roomDimensions.x + 2, roomDimensions.x - 2),
                            1,
                            centerPos.z + Random.Range(-roomDimensions.y + 2, roomDimensions.y - 2));
                        iter++;
                        // After 100 failed tries, each further try waits a frame, so the search
                        // spreads across frames instead of stalling one.
                        if (iter > 100)
                        {
                            yield return null;
                        }
                    }
                    Debug.DrawLine(centerPos, randomPoint, Color.cyan, 2);
                    seeker.StartPath(transform.position, randomPoint, OnPathComplete);
                    currentWaypoint = 1;
                    // Uses whatever is in path; the new request fills it later through
                    // OnPathComplete.
                    while (path != null && currentWaypoint < path.vectorPath.Count)
                    {
                        if (extraAnimator && !isStunned)
                        {
                            extraAnimator.SetBool("isMoving", true);
                        }
                        TurnTowardsTarget(path.vectorPath[currentWaypoint]);
                        Vector3 dir = (new Vector3(
                            path.vectorPath[currentWaypoint].x,
                            transform.position.y,
                            path.vectorPath[currentWaypoint].z) - transform.position).normalized;
                        // Moves on the same per-frame scale as PatternMove.
                        transform.position += Speed * dir * Time.deltaTime * 59.0f;
                        if (Vector3.Distance(transform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance)
                        {
                            currentWaypoint++;
                        }
                        yield return null;
                    }
                }
                else
                {
                    if (extraAnimator)
                    {
                        extraAnimator.SetBool("isMoving", false);
                    }

                    if (attackScript)
                    {
                        // Marks the attack before the 1.5 s wind-up, and the Attacking animator
                        // flag plays during it.
                        isAttacking = true;
                        if (extraAnimator) { extraAnimator.SetBool("Attacking", true); }
                        yield return new WaitForSeconds(1.5f);
                        attackScript.Attack();
                    }
                    if (pathUpdateRoutine != null)
                    {
                        // Ends the path update coroutine if one was started, so no new path
                        // request refills the cleared path.
                        StopCoroutine(pathUpdateRoutine);
                    }
                    path = null;

                    // Waits until the attack code clears isAttacking.
                    while (isAttacking) { yield return null; }
                    if (attackScript)
                    {
                        if (extraAnimator) { extraAnimator.SetBool("Attacking", false); }
                        yield return new WaitForSeconds(1.0f);
                        // Cooldown of 1 s, plus another 1 s if the player is still out of sight.
                        if (!CanSeePlayer())
                        {
                            yield return new WaitForSeconds(1.0f);
                        }
                    }
                    yield return null;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Returns true if any of the three rays toward the player is unblocked. That is looser than
    /// Pursue, which needs all three clear.
    /// </summary>
    bool CanSeePlayer()
    {
        RaycastHit rayhit;
        return (!Physics.Raycast(
            transform.position - transform.right * radius,
            player.transform.position - transform.position + transform.right * radius,
            out rayhit,
            Vector3.Distance(player.transform.position, transform.position),
            raycastMask1, QueryTriggerInteraction.Ignore) ||
            !Physics.Raycast(
                transform.position,
                player.transform.position - transform.position,
                out rayhit,
                Vector3.Distance(player.transform.position, transform.position),
                raycastMask1, QueryTriggerInteraction.Ignore) ||
                !Physics.Raycast(
                    transform.position + transform.right * radius,
                    player.transform.position - transform.position - transform.right * radius,
                    out rayhit,
                    Vector3.Distance(player.transform.position, transform.position),
                    raycastMask1, QueryTriggerInteraction.Ignore));
    }

    /// <summary>
    /// Same test as CanSeePlayer, but cast from a given point; the side offsets still use this
    /// enemy's right vector.
    /// </summary>
    bool PointCanSeePlayer(Vector3 point)
    {
        RaycastHit rayhit;
        return (!Physics.Raycast(
            point - transform.right * radius,
            player.transform.position - point + transform.right * radius,
            out rayhit,
            Vector3.Distance(player.transform.position, point),
            raycastMask1, QueryTriggerInteraction.Ignore) ||
            !Physics.Raycast(
                point,
                player.transform.position - point,
                out rayhit,
                Vector3.Distance(player.transform.position, point),
                raycastMask1, QueryTriggerInteraction.Ignore) ||
                !Physics.Raycast(
                    point + transform.right * radius,
                    player.transform.position - point - transform.right * radius,
                    out rayhit,
                    Vector3.Distance(player.transform.position, point),
                    raycastMask1, QueryTriggerInteraction.Ignore));
    }

    /// <summary>
    /// A passive stun always replaces the running one. A non-passive stun is ignored while a
    /// passive stun is active. For example, a knockback stun arriving during a passive stun does
    /// nothing. Calls on an inactive object are ignored because coroutines cannot start there.
    /// </summary>
    public void Stun(float time, bool isPassive, int playerNum)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (isPassive || (!isPassive && !isStunnedPassive))
        {
            isStunnedPassive = isPassive;
            if (StunCoroutine != null) { StopCoroutine(StunCoroutine); StunCoroutine = null; }
            StunCoroutine = StunTimer(time, playerNum);
            StartCoroutine(StunCoroutine);
        }
    }

    /// <summary>
    /// Holds Speed at 0 for the given time and tells EnemyData and, for passive stuns, the
    /// jellyfish or slime attack scripts. It then restores speed and clears the flags.
    /// </summary>
    IEnumerator StunTimer(float time, int playerNum)
    {
        isStunned = true;
        if (extraAnimator)
        {
            extraAnimator.SetBool("isMoving", false);
        }

        GetComponent<EnemyData>().isStunned = true;
        if (isStunnedPassive)
        {
            switch (GetComponent<EnemyData>()._Data.Type)
            {
                case Enemies.Enemy.EnemyType.JellyFish:
                    GetComponent<PulseEnemyAttack>().StunInterrupt(true);
                    break;

                case Enemies.Enemy.EnemyType.Slime:

                    if (GetComponent<SlimeBullet>())
                    {
                        GetComponent<SlimeBullet>().StunInterrupt(true);
                    }
                    break;
            }
        }

        // Only stuns longer than 1 s show the stun indicator, and only those are doubled by the
        // stunning player's infect passive. For example, 1.5 s becomes 3 s.
        if (gameObject.GetComponent<EnemyData>() && gameObject.GetComponent<EnemyData>().stunObj != null && time > 1)
        {
            gameObject.GetComponent<EnemyData>().stunObj.SetActive(true);
            if(PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasInfectPassive)
            {
                time *= 2;
            }
        }
        Speed = 0;
        timeStunned = 0.0f;
        while (timeStunned < time)
        {
            yield return null;
            // Time is added after the yield, so the stun lasts at least one frame even when time
            // is 0.
            timeStunned += Time.deltaTime;
        }

        // While a slow is running, the speed is left to SlowTimer, which resets it every frame.
        if (!isSlowed)
        {
            Speed = originalSpeed;
        }

        if (isStunnedPassive)
        {
            switch (GetComponent<EnemyData>()._Data.Type)
            {
                case Enemies.Enemy.EnemyType.JellyFish:
                    GetComponent<PulseEnemyAttack>().StunInterrupt(false);
                    break;

                case Enemies.Enemy.EnemyType.Slime:

                    if (GetComponent<SlimeBullet>())
                    {
                        GetComponent<SlimeBullet>().StunInterrupt(false);
                    }
                    break;
            }
        }

        timeStunned = 0.0f;
        isStunned = false;
        isStunnedPassive = false;
        GetComponent<EnemyData>().isStunned = false;

        if (gameObject.GetComponent<EnemyData>() && gameObject.GetComponent<EnemyData>().stunObj != null)
        {
            gameObject.GetComponent<EnemyData>().stunObj.SetActive(false);
        }
    }

    /// <summary>
    /// Bosses, inactive enemies and mortar enemies in the middle of an attack ignore knockback.
    /// Otherwise the push starts, and the enemy retargets the hitting player with a 2 in 3 chance.
    /// </summary>
    public void Knockback(float force, Vector3 dir, float stunDuration, int playerNum)
    {
        if (GetComponent<EnemyData>().isBoss ||
            !gameObject.activeInHierarchy ||
            (GetComponent<EnemyMortarAttack>() && isAttacking))
        {
            return;
        }
        StartCoroutine(ForceBack(force, dir, stunDuration, playerNum));
        // Range(0, 3) returns 0, 1 or 2, so every value except 0 retargets.
        int chance = UnityEngine.Random.Range(0, 3);
        if (chance > 0)
        { 
            player = PlayersManagementSystem.instance.GetPlayerController(playerNum); 
            if (attackScript)
            {
                attackScript.player = PlayersManagementSystem.instance.GetPlayerController(playerNum);
            }
        }

    }

    /// <summary>
    /// Applies a non-passive stun, then pushes the enemy along the flattened direction each frame.
    /// It stops at the first layer-9 hit, after covering force units, or after 0.5 s. Example:
    /// force 10 moves 1 unit per frame at 59 fps and reaches 10 units in about 10 frames.
    /// </summary>
    IEnumerator ForceBack(float force, Vector3 pos, float stunDur, int playerNum)
    {
        int layerMask1 = 1 << 9;

        Stun(stunDur, false, playerNum);
        // Local copy that shadows the field of the same name; its y is zeroed so the push stays
        // horizontal.
        Vector3 directionToMove = pos;
        Vector3 startingPos = transform.position;
        directionToMove.y = 0.0f;
        knockedbackDistance = 0f;
        float timeSoFar = 0;
        int skipInt = 0;
        while (knockedbackDistance < force && timeSoFar < 0.5f)
        {
            RaycastHit hit1;
            // Looks ahead only one frame's step, so a wall is found just before the step would
            // reach it.
            if (Physics.Raycast(transform.position,
                                directionToMove.normalized,
                                out hit1,
                                force * 0.1f * Time.deltaTime * 59.0f,
                                layerMask1))
            {
                // Stops the enemy one radius short of the wall. A negative value moves it back
                // when it is already closer than that.
                Vector3 dist = (hit1.distance - radius) * directionToMove.normalized;
                transform.position += dist;
                break;
            }
            else
            {
                transform.position += directionToMove.normalized * force * 0.1f * Time.deltaTime * 59.0f;
            }
            knockedbackDistance = Vector3.Distance(transform.position, startingPos);
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Stores the duration in slowTime before starting the timer, because SlowTimer reads that
    /// field and not a parameter. A new slow cancels the running one and restarts the timer.
    /// </summary>
    public void Slow(float time, float percentage, int playerNum)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        slowTime = time;
        if (SlowCoroutine != null) { StopCoroutine(SlowCoroutine); SlowCoroutine = null; }
        SlowCoroutine = SlowTimer(percentage, playerNum);
        StartCoroutine(SlowCoroutine);
    }

    /// <summary>
    /// Keeps Speed at originalSpeed times percent every frame until slowTime runs out. For example,
    /// originalSpeed 4 and percent 0.5 give 2. The slow indicator is raised 0.5 units while a
    /// passive stun is active and lowered again after it.
    /// </summary>
    IEnumerator SlowTimer(float percent, int playerNum)
    {
        isSlowed = true;
        GetComponent<EnemyData>().isSlowed = true;

        bool hasMoved = false;
        if (gameObject.GetComponent<EnemyData>() && gameObject.GetComponent<EnemyData>().slowObj != null)
        {
            gameObject.GetComponent<EnemyData>().slowObj.SetActive(true);
            if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasInfectPassive)
            {
                // The infect passive sets the slow to 1000 s, but only when a slow indicator
                // exists.
                slowTime = 1000;
            }
        }

        timeSlowed = 0.0f;
        while (timeSlowed < slowTime)
        {
            // This is written every frame, so it overrides the Speed of 0 set by StunTimer while
            // both run.
            Speed = originalSpeed * percent;
            // hasMoved makes sure the raise and lower each happen once per change of
            // isStunnedPassive.
            if (isStunnedPassive && !hasMoved)
            {
                hasMoved = true;
                gameObject.GetComponent<EnemyData>().slowObj.transform.localPosition += Vector3.up * 0.5f;
            }
            else if (!isStunnedPassive && hasMoved)
            {
                hasMoved = false;
                gameObject.GetComponent<EnemyData>().slowObj.transform.localPosition -= Vector3.up * 0.5f;
            }
            yield return null;
            timeSlowed += Time.deltaTime;
        }

        if (!isStunnedPassive && !isStunned)
        {
            Speed = originalSpeed;
        }
        timeSlowed = 0.0f;
        isSlowed = false;
        GetComponent<EnemyData>().isSlowed = false;
        if (gameObject.GetComponent<EnemyData>() && gameObject.GetComponent<EnemyData>().slowObj != null)
        {
            // Undoes a raise that is still applied before the indicator is hidden.
            if (hasMoved)
            {
                gameObject.GetComponent<EnemyData>().slowObj.transform.localPosition -= Vector3.up * 0.5f;
            }
            gameObject.GetComponent<EnemyData>().slowObj.SetActive(false);
        }
    }

    /// <summary>
    /// Stops any stun and slow timers without their cleanup, then does that cleanup here. It hides
    /// both indicators, puts them back at their resting offset, and clears every flag and timer. It
    /// needs EnemyData with both indicator objects assigned.
    /// </summary>
    public void ResetPassivesSplitter()
    {
        if (SlowCoroutine != null) { StopCoroutine(SlowCoroutine); }
        if (StunCoroutine != null) { StopCoroutine(StunCoroutine); }

        gameObject.GetComponent<EnemyData>().slowObj.SetActive(false);
        gameObject.GetComponent<EnemyData>().stunObj.SetActive(false);
        gameObject.GetComponent<EnemyData>().slowObj.transform.localPosition = new Vector3(0.0f, -0.25f, 0);
        gameObject.GetComponent<EnemyData>().stunObj.transform.localPosition = new Vector3(0.0f, -0.25f, 0);

        Speed = originalSpeed;
        timeSlowed = 0.0f;
        timeStunned = 0.0f;
        isSlowed = false;
        isStunned = false;
        isStunnedPassive = false;
        GetComponent<EnemyData>().isSlowed = false;
        GetComponent<EnemyData>().isStunned = false;
    }

    /// <summary>
    /// Every 0.2 s, requests a path to the current player. For Proximity, it instead targets the
    /// last seen position, and only while searching. The loop exits if no Seeker is attached.
    /// </summary>
    IEnumerator UpdatePath()
    {
        // Waits one frame before the first request.
        yield return null;

        while(true)
        {
            if (seeker)
            {
                if (movePattern == EnemyMover.MovePattern.Proximity)
                {
                    if (searching)
                    {
                        seeker.StartPath(transform.position, lastPlayerPosition, OnPathComplete);
                        currentWaypoint = 1;
                    }
                }
                else
                {
                    seeker.StartPath(transform.position, player.transform.position, OnPathComplete);
                    currentWaypoint = 1;
                }

                yield return new WaitForSeconds(astarUpdateInterval);	//	You should not call it every Update
            }
            else
            {
                break;
            }
        }
    }
}
