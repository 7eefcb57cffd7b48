/*
 * Drives a melee enemy that chases one player. Activate locks the room, sets health scaled by
 * difficulty and starts a path refresh every second; Update does nothing until IntroOver sets
 * canMove. Each frame Update then zeroes the rigidbody velocity and turns toward the player while
 * an attack or mortar volley is under way. Otherwise it starts a mortar volley if the player is
 * over 6 units away and the cooldown allows, and calls Move. Move charges straight at the player
 * when three parallel raycasts are clear, and follows A* waypoints when they are not.
 */
using Pathfinding;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using ParticlePlayground;

public class Reaper : MonoBehaviour
{
    public EnemyData enemyData;
    /// <summary>
    /// Sideways offset of the two outer sight rays in Move, and the gap kept from a wall when a
    /// knockback stops early.
    /// </summary>
    public float radius = 0.5f;
    public float attackDistance = 2;
    /// <summary>
    /// Distance moved per frame at 59 fps, because each step multiplies by Time.deltaTime * 59.
    /// ForceBack sets it to 0 while knocked back.
    /// </summary>
    public float speed = 0.05f;
    public BossSlamHitDetector hitDetector;
    public WeaponSwapObj weaponSwap;
    public PlaygroundParticlesC fireParticle;
    public PlaygroundParticlesC explodingFire;
    public PlaygroundParticlesC hintParticle;
    public Material fireMaterial;
    public SkinnedMeshRenderer meshRenderer;
    public GameObject mortar;
    public GameObject mortarHand;

    /// <summary>
    /// Latest successful path from the seeker; stays null until the first one arrives, and Move
    /// stands still while it is null.
    /// </summary>
    Path path;
    Animator animator;

    /// <summary>
    /// False until IntroOver and false again after Die; while false, Update returns before doing
    /// anything.
    /// </summary>
    bool canMove;
    /// <summary>
    /// Cleared when a volley starts in Update, and set again by MortarTime 6 s after MortarAttack
    /// runs.
    /// </summary>
    bool mortarReady = true;
    /// <summary>
    /// Melee cooldown flag: cleared when an attack starts and set again by AttackCooldown 1.7 s
    /// later.
    /// </summary>
    bool canAttack = true;

    Rigidbody rBody;

    PlayerController player;

    /// <summary>
    /// Set each frame the player is in sight, so the first frame sight is lost makes exactly one
    /// fresh path request.
    /// </summary>
    bool justSawPlayer;

    /// <summary>
    /// Cleared by AttackOver or by Knockback; while either flag is set, Update only turns toward
    /// the player.
    /// </summary>
    bool isAttacking;
    bool isMortaring;

    /// <summary>
    /// Layers 9 and 29, set in Activate; the sight rays in Move hit only these layers, trigger
    /// colliders included.
    /// </summary>
    int raycastMask1;

    Seeker seeker;

    int currentWaypoint;

    /// <summary>
    /// Speed saved before a knockback zeroes it, so ForceBack can restore it.
    /// </summary>
    float origSpeed;

    public void Activate(int playerNum)
    {
        raycastMask1 = (1 << 9) | (1 << 29);
        hintParticle.emit = false;
        GetComponent<Collider>().enabled = true;
        animator = GetComponent<Animator>();
        player = PlayersManagementSystem.instance.GetPlayerController(playerNum);
        rBody = GetComponent<Rigidbody>();
        // The weapon swap object stays unpickable until Explode turns its collider back on.
        weaponSwap.GetComponent<Collider>().enabled = false;
        meshRenderer.material = fireMaterial;
        DungeonData.LocalDungeonData.instance.ForceRoomLock(playerNum);
        fireParticle.emit = true;
        animator.SetTrigger("Reap");
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Reaper_Spawn(gameObject);
        }
        seeker = GetComponent<Seeker>();
        // Path requests repeat every second for as long as the Seeker exists.
        StartCoroutine(UpdatePath());

        // Health is HealthMax plus 50 per difficulty step, using the enum's integer value.
        // Difficulty value 2 gives HealthMax + 100.
        enemyData.SetHealth(enemyData.HealthMax + 50 * (int)PlayerData.PlayerDataManager._CurrentDifficulty);

        UI.UI_Manager.instance.ShowEnemyHealth(enemyData.HealthMax, enemyData.Health);
    }

    public void Die()
    {
        canMove = false;
        animator.SetBool("isDead", true);
        explodingFire.emit = true;
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Reaper_Death(gameObject);
        }
    }

    /// <summary>
    /// Ends the fight: reopens the weapon swap, clears the room, hides the mesh and turns the
    /// armour pieces into loose physics objects.
    /// </summary>
    public void Explode()
    {
        //raise other weapons
        weaponSwap.GetComponent<Collider>().enabled = true;
        weaponSwap.isReaper = false;
        DungeonData.LocalDungeonData.instance.RoomCleared();

        fireParticle.emit = false;
        explodingFire.emit = false;
        meshRenderer.enabled = false;
        // Unparenting keeps the hidden mesh and the armour pieces from being destroyed along with
        // this object below.
        meshRenderer.transform.parent = null;
        for (int i = 0; i < weaponSwap.armors.Length; ++i)
        {
            weaponSwap.armors[i].GetComponent<BoxCollider>().enabled = true;
            weaponSwap.armors[i].GetComponent<Rigidbody>().isKinematic = false;
            weaponSwap.armors[i].transform.parent = null;
        }
        Destroy(gameObject);
    }

    void Update()
    {
        if (!canMove)
        {
            return;
        }

        // Zeroing velocity each frame leaves position changed only by the direct transform moves
        // below.
        NegateVelocity();
        if (isAttacking || isMortaring)
        {
            TurnTowardsTarget(player.transform.position);
            return;
        }

        // This only sets the animator's Mortar flag. The shots and the 6-second reset of
        // mortarReady start when MortarAttack is called.
        if (mortarReady && Vector3.Distance(transform.position, player.transform.position) > 6)
        {
            isMortaring = true;
            animator.SetBool("Mortar", true);
            mortarReady = false;
        }

        Move();
    }

    void NegateVelocity()
    {
        rBody.velocity = Vector3.zero;
    }

    void Move()
    {
        RaycastHit hit;
        // Three rays run from the left edge, the centre and the right edge of the body, and each
        // one ends at the player over the full distance. Evaluation stops at the first ray that
        // hits, so hit holds that ray's result. The player counts as seen only if no ray hits.
        if (!Physics.Raycast(transform.position - transform.right * radius, player.transform.position - transform.position + transform.right * radius, out hit, Vector3.Distance(player.transform.position, transform.position), raycastMask1, QueryTriggerInteraction.Collide) &&
             !Physics.Raycast(transform.position, player.transform.position - transform.position, out hit, Vector3.Distance(player.transform.position, transform.position), raycastMask1, QueryTriggerInteraction.Collide) &&
             !Physics.Raycast(transform.position + transform.right * radius, player.transform.position - transform.position - transform.right * radius, out hit, Vector3.Distance(player.transform.position, transform.position), raycastMask1, QueryTriggerInteraction.Collide))
        {
            justSawPlayer = true;
            TurnTowardsTarget(player.transform.position);
            // Within attackDistance (2 by default) and off cooldown, it attacks; otherwise it
            // steps straight toward the player.
            if (canAttack && Vector3.Distance(transform.position, player.transform.position) < attackDistance)
            {
                isAttacking = true;
                canAttack = false;
                StartCoroutine(AttackCooldown());

                animator.SetTrigger("Attack");
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Reaper_Attack(gameObject);
                }
            }
            else
            {
                // Target y is set to our own y so the step stays horizontal.
                Vector3 target = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);

                Vector3 direction = (target - transform.position).normalized;
                // With speed 0.05 and a frame of 1/59 s the step is 0.05 * 1 * (1/59) * 59 = 0.05
                // units.
                transform.position += speed * direction * Time.deltaTime * 59;

            }
        }
        else
        {
            Debug.DrawLine(transform.position, hit.point, Color.blue, 0.1f);
            if (justSawPlayer)
            {
                // Waypoint 1 skips the start point, but OnPathComplete resets the index to 0 when
                // the result arrives.
                seeker.StartPath(transform.position, player.transform.position, OnPathComplete);
                currentWaypoint = 1;
                justSawPlayer = false;
            }
            if (path == null)
            {
                return;
            }
            // Once past the last waypoint it stands still until a newer path replaces this one.
            if (currentWaypoint >= path.vectorPath.Count)
            {
                return;
            }

            TurnTowardsTarget(path.vectorPath[currentWaypoint]);
            Vector3 target = new Vector3(path.vectorPath[currentWaypoint].x, transform.position.y, path.vectorPath[currentWaypoint].z);
            Vector3 direction = (target - transform.position).normalized;

            transform.position += speed * direction * Time.deltaTime * 59;

            // Within 1 unit of the current waypoint, it moves on to the next one from the
            // following frame.
            if (Vector3.Distance(transform.position, path.vectorPath[currentWaypoint]) < 1)
            {
                currentWaypoint++;
                return;
            }

        }
    }

    /// <summary>
    /// Rotates at most 5 * Time.deltaTime * 59 degrees per frame, which is 5 degrees at 59 fps.
    /// Pitch and roll are then zeroed, so only yaw changes.
    /// </summary>
    void TurnTowardsTarget(Vector3 target)
    {
        Vector3 direction = (target - transform.position).normalized;

        Quaternion lookRotation = transform.rotation;
        lookRotation.SetLookRotation(direction);

        float curSpeed = 5 * Time.deltaTime * 59f;
        lookRotation = Quaternion.RotateTowards(transform.rotation, lookRotation, curSpeed);
        lookRotation.eulerAngles = new Vector3(0, lookRotation.eulerAngles.y, 0);
        transform.rotation = lookRotation;
    }

    /// <summary>
    /// Ignored for a boss or an inactive object. An attack in progress is cancelled and its hitbox
    /// switched off before the push starts.
    /// </summary>
    public void Knockback(float force, Vector3 dir, float stunDuration)
    {
        if (GetComponent<EnemyData>().isBoss || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (isAttacking)
        {
            animator.SetTrigger("Knockback");
            SlashOff();
            isAttacking = false;
        }
        StartCoroutine(ForceBack(force, dir, stunDuration));


    }

    IEnumerator ForceBack(float force, Vector3 pos, float stunDur)
    {
        int layerMask1 = 1 << 9;
        // If speed is already 0 from an earlier knockback, origSpeed keeps the earlier value
        // instead of saving 0.
        if (speed != 0)
        {
            origSpeed = speed;
        }
        speed = 0;
        Vector3 directionToMove = pos;

        Vector3 startingPos = transform.position;
        directionToMove.y = 0;
        float knockedbackDistance = 0;
        float timeSoFar = 0;
        // Pushes horizontally by force * 0.1 per frame at 59 fps until the distance travelled
        // reaches force or 0.5 s passes. Force 5 gives 0.5 units per frame and stops after about
        // 10 frames.
        while (knockedbackDistance < force && timeSoFar < 0.5f)
        {
            RaycastHit hit1;
            // If a layer-9 collider lies within the next step, it moves up to radius short of it
            // and ends the push.
            if (Physics.Raycast(transform.position, directionToMove.normalized, out hit1, force * 0.1f * Time.deltaTime * 59, layerMask1))
            {
                Vector3 dist = (hit1.distance - radius) * directionToMove.normalized;
                transform.position += dist;
                break;
            }
            transform.position += directionToMove.normalized * force * 0.1f * Time.deltaTime * 59;
            knockedbackDistance = Vector3.Distance(transform.position, startingPos);
            timeSoFar += Time.deltaTime;
            yield return null;
        }

        // A fixed 0.5 s pause after the push, before speed is restored.
        yield return new WaitForSeconds(0.5f);

        if (origSpeed != 0)
        {
            speed = origSpeed;
        }

        yield return null;

    }

    public void MortarAttack()
    {
        StartCoroutine(ExplodeTimer());
        StartCoroutine(MortarTime());
    }

    /// <summary>
    /// Spawns 4 pooled mortar shots at the hand 0.25 s apart, each with upTime 1 and warnTime 0.5.
    /// Then, 0.25 s after the last wait, it ends the mortar state, about 1.25 s in all.
    /// </summary>
    IEnumerator ExplodeTimer()
    {

        for (int i = 0; i < 4; )
        {
            GameObject tmpShot = DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(mortar, new Vector3(), new Quaternion());
            tmpShot.GetComponent<BossMortar>().upTime = 1;
            tmpShot.GetComponent<BossMortar>().warnTime = 0.5f;
            tmpShot.transform.position = mortarHand.transform.position;
            yield return new WaitForSeconds(0.25f);
            i++;
        }
        yield return new WaitForSeconds(0.25f);
        isMortaring = false;
        animator.SetBool("Mortar", false);
    }
    IEnumerator MortarTime()
    {
        yield return new WaitForSeconds(6f);
        mortarReady = true;
    }

    IEnumerator AttackCooldown()
    {
        yield return new WaitForSeconds(1.7f);
        canAttack = true;
    }

    /// <summary>
    /// A failed path is ignored, so the previous path stays in use.
    /// </summary>
    public void OnPathComplete(Path p)
    {
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }
    /// <summary>
    /// Turns the slam hit detector on and lets it hurt the player; SlashOff reverses both.
    /// </summary>
    public void Slash()
    {
        hitDetector.gameObject.SetActive(true);
        hitDetector.canHurtPlayer = true;
    }

    public void SlashOff()
    {
        hitDetector.canHurtPlayer = false;
        hitDetector.gameObject.SetActive(false);
    }

    public void AttackOver()
    {
        isAttacking = false;
    }

    public void IntroOver()
    {
        canMove = true;
    }

    /// <summary>
    /// Waits one frame first, then asks for a path to the player every second. The loop ends once
    /// the Seeker component is gone.
    /// </summary>
    IEnumerator UpdatePath()
    {
        yield return null;
        while (true)
        {
            if (seeker)
            {
                seeker.StartPath(transform.position, player.transform.position, OnPathComplete);
                currentWaypoint = 1;
                yield return new WaitForSeconds(1);
            }
            else
            {
                break;
            }
        }
    }
}
