/*
 * Moves a character across the ground by offsetting its transform directly, using raycasts to
 * decide how far it may go. Move and DashMove first pick forward and right axes: either fixed
 * world Z and X, or the main camera's axes flattened to the ground. They then build a displacement
 * for one of eight directions and pass it through CheckCollision, which scales it by frame time
 * and shortens it or slides it along walls. Move stores the chosen direction in curDirection, and
 * ChangeDirection sets it without moving, so a dash follows whichever of those two ran last.
 * CheckCollision also clears the animator's running flag on player-tagged objects when a wall
 * blocks the move or the move meets it nearly head-on.
 */
using UnityEngine;
using System;

public class CharController : MonoBehaviour
{
    public enum MoveDirection
    {
        Up,
        Down,
        Left,
        Right,
        UpRight,
        UpLeft,
        DownRight,
        DownLeft
    }

    /// <summary>
    /// Last direction set by Move or ChangeDirection. DashMove moves along it instead of taking a
    /// direction argument, and it holds the enum default, Up, until one of them runs.
    /// </summary>
    protected MoveDirection curDirection;

    public enum MoveOrientaion
    {
        camera,
        world
    }

    [HeaderAttribute("Orientation")]
    [SpaceAttribute(10.0f)]
    public MoveOrientaion moveOrientation = MoveOrientaion.world;
    [SerializeField]
    protected bool rotatesWithMovement = true;

    [HeaderAttribute("Movement")]

    public float Speed = 1.0f;
    /// <summary>
    /// Sets how far the edge rays reach, how far they sit to each side (0.6 * radius) and the gap
    /// kept from walls.
    /// </summary>
    public float radius = 0.5f;
    /// <summary>
    /// How far the slide ray's start is lifted off a wall, along the wall's normal, before it is
    /// cast along the wall.
    /// </summary>
    public float collisionFudgeAmount = .1f;

    [HideInInspector]
    public bool isAlive = true;

    private LayerMask raycastMask;

    private Rigidbody rbody;

    /// <summary>
    /// Result of the latest collision ray, visible to subclasses. The slide ray in CheckCollision
    /// overwrites it, so after a slide it describes the second hit rather than the first wall.
    /// </summary>
    protected RaycastHit hit;

    /// <summary>
    /// Looked up lazily in CheckCollision, and only for objects tagged Player. While it is null,
    /// every running-flag update is skipped.
    /// </summary>
    private Animator animator;
    
    private void Awake()
    {
        rbody = gameObject.GetComponent<Rigidbody>();
        raycastMask = 512;
    }

    /// <summary>
    /// Clears the Rigidbody's velocity so that only the transform offset changes position. When
    /// nothing is cached yet, this call only fetches the body, and zeroing starts with the next
    /// call.
    /// </summary>
    protected void NegateVelocity()
    {
        if (!rbody)
        {
            rbody = GetComponent<Rigidbody>();
        }
        else
        {
            rbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Moves one step in dir and, if rotatesWithMovement is set, snaps the facing to match.
    /// Velocity is cleared even when the character is dead.
    /// </summary>
    public virtual void Move(MoveDirection dir)
    {
        NegateVelocity();

        if (!isAlive)
        {
            return;
        }

        Vector3 forwardDir = new Vector3(0f, 0f, 1.0f);
        Vector3 rightDir = new Vector3(1.0f, 0f, 0.0f);

        if (moveOrientation == MoveOrientaion.camera)
        {
            forwardDir = Camera.main.transform.forward;
            rightDir = Camera.main.transform.right;

            // Zeroing Y stops a tilted camera from pushing the character up or down. The
            // .normalized calls in the switch below bring the axes back to unit length.
            forwardDir.y = 0f;
            rightDir.y = 0f;

            Vector3.Normalize(forwardDir);
            Vector3.Normalize(rightDir);
        }

        // Each diagonal adds or subtracts the two unit axes and normalizes the result, so diagonal
        // speed equals straight speed. In world mode UpRight gives (0.707, 0, 0.707) * Speed
        // rather than (1, 0, 1) * Speed.
        switch (dir)
        {
            case MoveDirection.Up:
                transform.position += CheckCollision(Speed * forwardDir.normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = forwardDir;
                }

                break;

            case MoveDirection.Down:
                transform.position += CheckCollision(-Speed * forwardDir.normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = -forwardDir;
                }

                break;

            case MoveDirection.Left:
                transform.position += CheckCollision(-Speed * rightDir.normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = -rightDir;
                }

                break;

            case MoveDirection.Right:
                transform.position += CheckCollision(Speed * rightDir.normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = rightDir;
                }

                break;
            case MoveDirection.UpLeft:
                transform.position += CheckCollision(Speed * (forwardDir.normalized - rightDir.normalized).normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = (forwardDir.normalized - rightDir.normalized).normalized;
                }

                break;
            case MoveDirection.UpRight:
                transform.position += CheckCollision(Speed * (forwardDir.normalized + rightDir.normalized).normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = (forwardDir.normalized + rightDir.normalized).normalized;
                }

                break;
            case MoveDirection.DownLeft:
                transform.position += CheckCollision(-Speed * (forwardDir.normalized + rightDir.normalized).normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = -(forwardDir.normalized + rightDir.normalized).normalized;
                }

                break;
            case MoveDirection.DownRight:
                transform.position += CheckCollision(-Speed * (forwardDir.normalized - rightDir.normalized).normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = -(forwardDir.normalized - rightDir.normalized).normalized;
                }

                break;
            default:
                break;
        }
        // Stored even when rotation is off, so a later DashMove still follows this direction.
        curDirection = dir;
    }

    /// <summary>
    /// Moves a distance s along curDirection under the same axis and collision rules as Move, and
    /// leaves curDirection unchanged. Velocity is cleared only if the Rigidbody is already cached.
    /// </summary>
    public virtual void DashMove(float s)
    {
        if (rbody)
        {
            rbody.velocity = Vector3.zero;
        }

        if (!isAlive)
        {
            return;
        }

        Vector3 forwardDir = new Vector3(0f, 0f, 1.0f);
        Vector3 rightDir = new Vector3(1.0f, 0f, 0.0f);

        if (moveOrientation == MoveOrientaion.camera)
        {
            forwardDir = Camera.main.transform.forward;
            rightDir = Camera.main.transform.right;

            forwardDir.y = 0f;
            rightDir.y = 0f;

            Vector3.Normalize(forwardDir);
            Vector3.Normalize(rightDir);
        }

        switch (curDirection)
        {
            case MoveDirection.Up:
                transform.position += CheckCollision(s * forwardDir.normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = forwardDir;
                }

                break;

            case MoveDirection.Down:
                transform.position += CheckCollision(-s * forwardDir.normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = -forwardDir;
                }

                break;

            case MoveDirection.Left:
                transform.position += CheckCollision(-s * rightDir.normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = -rightDir;
                }

                break;

            case MoveDirection.Right:
                transform.position += CheckCollision(s * rightDir.normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = rightDir;
                }

                break;
            case MoveDirection.UpLeft:
                transform.position += CheckCollision(s * (forwardDir.normalized - rightDir.normalized).normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = (forwardDir.normalized - rightDir.normalized).normalized;
                }

                break;
            case MoveDirection.UpRight:
                transform.position += CheckCollision(s * (forwardDir.normalized + rightDir.normalized).normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = (forwardDir.normalized + rightDir.normalized).normalized;
                }

                break;
            case MoveDirection.DownLeft:
                transform.position += CheckCollision(-s * (forwardDir.normalized + rightDir.normalized).normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = -(forwardDir.normalized + rightDir.normalized).normalized;
                }

                break;
            case MoveDirection.DownRight:
                transform.position += CheckCollision(-s * (forwardDir.normalized - rightDir.normalized).normalized);

                if (rotatesWithMovement)
                {
                    transform.forward = -(forwardDir.normalized - rightDir.normalized).normalized;
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turns to face dir without moving and records it for DashMove. A dead character keeps its old
    /// direction because the alive check comes before the assignment, and velocity is never touched
    /// here.
    /// </summary>
    public virtual void ChangeDirection(MoveDirection dir)
    {


        if (!isAlive)
        {
            return;
        }

        curDirection = dir;

        Vector3 forwardDir = new Vector3(0f, 0f, 1.0f);
        Vector3 rightDir = new Vector3(1.0f, 0f, 0.0f);

        if (moveOrientation == MoveOrientaion.camera)
        {
            forwardDir = Camera.main.transform.forward;
            rightDir = Camera.main.transform.right;

            forwardDir.y = 0f;
            rightDir.y = 0f;

            Vector3.Normalize(forwardDir);
            Vector3.Normalize(rightDir);
        }

        switch (curDirection)
        {
            case MoveDirection.Up:

                if (rotatesWithMovement)
                {
                    transform.forward = forwardDir;
                }

                break;

            case MoveDirection.Down:

                if (rotatesWithMovement)
                {
                    transform.forward = -forwardDir;
                }

                break;

            case MoveDirection.Left:

                if (rotatesWithMovement)
                {
                    transform.forward = -rightDir;
                }

                break;

            case MoveDirection.Right:

                if (rotatesWithMovement)
                {
                    transform.forward = rightDir;
                }

                break;
            case MoveDirection.UpLeft:

                if (rotatesWithMovement)
                {
                    transform.forward = (forwardDir.normalized - rightDir.normalized).normalized;
                }

                break;
            case MoveDirection.UpRight:

                if (rotatesWithMovement)
                {
                    transform.forward = (forwardDir.normalized + rightDir.normalized).normalized;
                }

                break;
            case MoveDirection.DownLeft:

                if (rotatesWithMovement)
                {
                    transform.forward = -(forwardDir.normalized + rightDir.normalized).normalized;
                }

                break;
            case MoveDirection.DownRight:

                if (rotatesWithMovement)
                {
                    transform.forward = -(forwardDir.normalized - rightDir.normalized).normalized;
                }

                break;
            default:
                break;
        }

    }


    /// <summary>
    /// Takes a per-step displacement, scales it by Time.deltaTime * 59 and returns the part that
    /// may be applied. It tries up to three rays in order: left edge, right edge, then centre. The
    /// first ray that hits decides the result, and if none hits the scaled displacement comes back
    /// unchanged.
    /// </summary>
    protected Vector3 CheckCollision(Vector3 distance)
    {
        distance *= Time.deltaTime * 59f;

        int mask = 512;
        int slimeMask = 536870912;
        int enemyMask = 131072;
        mask = mask | slimeMask | enemyMask;
        // Depth of the collision circle at the edge rays' side offset: sqrt(r² − (0.6r)²) = 0.8r,
        // which is 0.4 for a radius of 0.5. Subtracting it from an edge hit stops the circle's rim
        // at the wall rather than its centre.
        float sphereDistance = Mathf.Sqrt((radius * radius) - 0.6f * radius * (0.6f * radius));

        // Player-tagged objects need a PlayerController here, because its playerNum selects the
        // animator through PlayersManagementSystem.
        if (animator == null && gameObject.tag == "Player")
        {
            animator = PlayersManagementSystem.instance.GetPlayerController(GetComponent<PlayerController>().playerNum).getAnimator();
        }

        // Edge rays reach only radius ahead. They start 0.6 * radius to either side along
        // transform.right, which follows the current facing rather than the move direction.
        if (Physics.Raycast(transform.position - transform.right * 0.6f * radius, (distance), out hit, radius, mask))
        {
            RaycastHit tempHit;
            // When both edges are blocked, the move is cut to the wall with no sliding, and
            // running stops.
            if (Physics.Raycast(transform.position + transform.right * 0.6f * radius, (distance), out tempHit, radius, mask))
            {
                Vector3 returnDistance = (tempHit.distance - sphereDistance) * distance.normalized;

                if (animator)
                {
                    animator.SetBool("isRunning", false);
                }
                
                return returnDistance;
            }

            Vector3 allowableMoveDir = (hit.distance - sphereDistance) * distance.normalized;

            // Crossing the wall normal with up gives a horizontal tangent along the wall, and
            // dotDir is the signed cosine between that tangent and the move. Example: moving along
            // +Z into a wall with normal (0,0,-1) gives tangent (1,0,0) and dotDir 0, so there is
            // no slide and running stops.
            Vector3 remainingDist = Vector3.Cross(hit.normal, Vector3.up);
            float dotDir = Vector3.Dot(remainingDist.normalized, distance.normalized);

            // Below 0.05 the move counts as nearly head-on into the wall.
            if (animator && Mathf.Abs(dotDir) < 0.05f)
            {
                animator.SetBool("isRunning", false);
            }

            // The slide ray runs from just off the wall along the tangent, reaching the scaled
            // move length plus radius. If it hits something, the slide stops radius short of that
            // hit.
            if (Physics.Raycast(hit.point + hit.normal * collisionFudgeAmount, remainingDist * dotDir, out hit, distance.magnitude + radius, mask))
            {
                remainingDist = (hit.distance - radius) * remainingDist.normalized;
                Vector3 returnDistance = (allowableMoveDir) + remainingDist * dotDir;
                return returnDistance;
            }

            // If nothing blocks the slide, it covers the move length times dotDir, so a glancing
            // move keeps most of its length and a head-on move almost none.
            Vector3 returnDistanceNoHit = (allowableMoveDir) + remainingDist * dotDir * (distance.magnitude);

            


            return returnDistanceNoHit;
        }

        if (Physics.Raycast(transform.position + transform.right * 0.6f * radius, (distance), out hit, radius, mask))
        {

            Vector3 allowableMoveDir = (hit.distance - sphereDistance) * distance.normalized;

            Vector3 remainingDist = Vector3.Cross(hit.normal, Vector3.up);
            float dotDir = Vector3.Dot(remainingDist.normalized, distance.normalized);

            if (animator && Mathf.Abs(dotDir) < 0.05f)
            {
                animator.SetBool("isRunning", false);
            }

            if (Physics.Raycast(hit.point + hit.normal * collisionFudgeAmount, remainingDist * dotDir, out hit, distance.magnitude + radius, mask))
            {
                remainingDist = (hit.distance - radius) * remainingDist.normalized;
                Vector3 returnDistance = (allowableMoveDir) + remainingDist * dotDir;
                return returnDistance;

            }

            Vector3 returnDistanceNoHit = (allowableMoveDir) + remainingDist * dotDir * (distance.magnitude);

            
            return returnDistanceNoHit;
        }

        // The centre ray reaches the full move plus radius, and its wall gap is radius rather than
        // 0.8 * radius. If the character is already closer than radius, allowableMoveDir points
        // backwards and pushes it out.
        if (Physics.Raycast(transform.position, (distance), out hit, distance.magnitude + radius, mask))
        {

            Vector3 allowableMoveDir = (hit.distance - radius) * distance.normalized;

            Vector3 remainingDist = Vector3.Cross(hit.normal, Vector3.up);
            float dotDir = Vector3.Dot(remainingDist.normalized, distance.normalized);

            if (animator && Mathf.Abs(dotDir) < 0.05f)
            {
                animator.SetBool("isRunning", false);
            }

            if (Physics.Raycast(hit.point + hit.normal * collisionFudgeAmount, remainingDist * dotDir, out hit, distance.magnitude + radius, mask))
            {
                remainingDist = (hit.distance - radius) * remainingDist.normalized;
                Vector3 returnDistance = (allowableMoveDir) + remainingDist * dotDir;
                return returnDistance;
            }

            Vector3 returnDistanceNoHit = (allowableMoveDir) + remainingDist * dotDir * (distance.magnitude);

            
            return returnDistanceNoHit;
        }
        return distance;
    }

    /// <summary>
    /// Public route into CheckCollision. The input is still scaled by frame time, so pass the same
    /// kind of value Move does: a speed times a unit direction.
    /// </summary>
    public Vector3 ExternalCheckCollision(Vector3 distance)
    {
        return CheckCollision(distance);
    }
}
