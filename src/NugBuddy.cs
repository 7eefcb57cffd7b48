/*
 * Drives a companion character that player 0 steers with its own stick axes. It can burrow below
 * ground, move around there, and resurface. While above ground it fires projectiles through the
 * SpawnProjectile base. Update reads input only while player 0 is alive and not disabled. GetInput
 * faces the character relative to the camera and starts the GoDown and GoUp coroutines, which
 * share the isUp and doingTransition flags with it. Underground movement is limited either by
 * raycasts in cleared rooms or by a square around startPos. A hit starts InvincibleTimer, which
 * swaps renderer materials against the copies cached in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NugBuddy : SpawnProjectile
{
    private static NugBuddy _system;
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static NugBuddy Get;

    public float moveSpeed = 0.1f;
    public ParticlePlayground.PlaygroundParticlesC downParticles;
    public ParticlePlayground.PlaygroundParticlesC upParticles;
    public ParticlePlayground.PlaygroundParticlesC downRock;
    public ParticlePlayground.PlaygroundParticlesC upRock;
    public LineRenderer laserSight;

    /// <summary>
    /// Recorded in Awake. It is the centre of the square, with half-width MovementRange, that
    /// underground movement stays inside in uncleared rooms.
    /// </summary>
    [HideInInspector] public Vector3 startPos;
    public float MovementRange = 15;

    public float fireRate = 0.5f;

    //Hit Flash Stuff
    public int flashesWhenHit = 6;
    public Material hitRedMaterial;
    public Material hitWhiteMaterial;
    public Material hitTransMaterial;

    private float horzontalInput;
    private float verticalInput;
    private float deadzone;
    private bool doingTransition = false;
    private bool isUp = true;
    private bool canShoot = true;
    /// <summary>
    /// Target y heights for GoDown and GoUp.
    /// </summary>
    private float downHeight = -5f;
    private float upHeight = 0.75f;

    private Animator animator;
    private int raycastMask;

    private float radius = 0.75f;

    private bool isInvincible;

    private List<Renderer> meshes;
    private Material[] meshMats;

    private void Awake()
    {
        Get = this;
        startPos = transform.position;
        animator = GetComponentInChildren<Animator>();
        // Layer 9 only. DetectWalls uses this mask, while CheckCollision builds its own mask that
        // also includes breakables.
        raycastMask = 1 << 9; //Wall Layer
        speed = 0.5f;

        // Passing true includes inactive children, so hidden meshes are cached too and are
        // restored correctly later.
        Renderer[] rends = GetComponentsInChildren<Renderer>(true);

        meshes = new List<Renderer>();
        foreach (var mesh in rends)
        {
            // The exact type comparison leaves out other renderers, such as laserSight's
            // LineRenderer and particle renderers. Objects named Shield are also skipped, so the
            // hit flash never recolours them.
            if(mesh.GetType() == typeof(MeshRenderer) || mesh.GetType() == typeof(SkinnedMeshRenderer))
            {
                if(mesh.gameObject.name != "Shield")
                {
                    meshes.Add(mesh);
                }
            }
        }

        meshMats = new Material[meshes.Count];

        for (int i = 0; i < meshes.Count; i++)
        {
            // Index i matches meshes[i]. HitMatChanger relies on this pairing to put each
            // renderer's own material back.
            meshMats[i] = meshes[i].material;
        }
    }

    private void Update()
    {
        if (PlayersManagementSystem.instance.GetPlayerController(0).isAlive && !PlayersManagementSystem.instance.GetPlayerController(0).isDisabled())
            GetInput();
    }

    public void LoseHealth(float amt)
    {
        // Further hits are ignored until InvincibleTimer clears the flag. Player 0's manager is
        // always charged 1 point.
        if (isInvincible)
            return;

        isInvincible = true;
        StartCoroutine(InvincibleTimer());

        PlayersManagementSystem.instance.GetPlayerManager(0).LoseHealth(1, gameObject, false);
    }

    private void GetInput()
    {
        Vector2 inputPad = new Vector2(Input.GetAxis("Horizontal2"), Input.GetAxis("Vertical2"));
        Vector2 input = inputPad;
        if (inputPad.magnitude < deadzone)
            input = Vector2.zero;

        Vector2 inputKeys = new Vector2(Input.GetAxis("HorizontalKeyboard"), Input.GetAxis("VerticalKeyboard"));
        // The keyboard axes only mask the pad input. For example, keys (1, 0) zero input.y, keys
        // (0, -1) zero input.x, and keys (1, 1) change nothing.
        if ((inputKeys.x == 1 || inputKeys.x == -1) && (inputKeys.y != 1) && inputKeys.y != -1)
        {
            input.y = 0;
        }
        else if ((inputKeys.y == 1 || inputKeys.y == -1) && (inputKeys.x != 1) && inputKeys.x != -1)
        {
            input.x = 0;
        }

        horzontalInput = input.x;
        verticalInput = input.y;

        // Below 0.35 on both axes, the last facing is kept.
        if(Mathf.Abs(horzontalInput) > 0.35f || Mathf.Abs(verticalInput) > 0.35f)
            FaceInput();

        // During a burrow transition the character can still turn, but it cannot dig, shoot or
        // move.
        if (doingTransition)
            return;
        

        // Dig takes priority over shooting, and shooting over bombing. Returning after starting a
        // transition skips movement for this frame.
        if (Input.GetButtonDown("NugDig"))
        {
            if (isUp)
            {
                StartCoroutine(GoDown());
                doingTransition = true;
                return;
            }
            else
            {
                // Surfacing is refused while a wall is overhead.
                if (!DetectWalls())
                {
                    StartCoroutine(GoUp());
                    doingTransition = true;
                    return;
                }
            }
        }
        else if (canShoot && Input.GetButton("NugShoot") && isUp)
        {
            StartCoroutine(Shoot(0));
        }
        else if (canShoot && Input.GetButton("NugBomb") && isUp)
        {
            StartCoroutine(Shoot(1));
        }

        // The step follows transform.forward at a fixed moveSpeed, so stick magnitude beyond the
        // 0.35 threshold does not change speed.
        if (!isUp) //If Below ground, move around
        {
            if (Mathf.Abs(horzontalInput) > 0.35f || Mathf.Abs(verticalInput) > 0.35f)
            {
                // CheckCollision applies its own deltaTime scaling, so the raw step is passed to
                // it.
                if (DungeonData.LocalDungeonData.instance && DungeonData.LocalDungeonData.instance.CurrentRoom.isCleared)
                    transform.position += CheckCollision(moveSpeed * transform.forward); //Move in Cleared Room
                else
                {
                    // The factor of 59 makes moveSpeed a per-frame distance at about 59 fps. For
                    // example, 0.1 × (1/59) × 59 moves 0.1 units.
                    Vector3 pos = transform.position + moveSpeed * transform.forward * Time.deltaTime * 59;
                    // If either axis would leave the square, the whole step is rejected, so the
                    // character stops at the edge instead of sliding along it.
                    if (pos.x < startPos.x + MovementRange && pos.x > startPos.x - MovementRange &&
                        pos.z < startPos.z + MovementRange && pos.z > startPos.z - MovementRange)
                    {
                        transform.position = pos;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the displacement to apply this frame. It casts one ray from the centre and two rays
    /// from points 0.6 × radius to either side, all at height 0.5.
    /// </summary>
    protected Vector3 CheckCollision(Vector3 distance)
    {
        distance *= (Time.deltaTime * 59);

        int wallLayer = 1 << 9;
        int breakableLayer = 1 << 29;
        wallLayer |= breakableLayer;

        RaycastHit hit;

        // The forward distance from the centre to the circle's edge at a lateral offset of 0.6 ×
        // radius. With radius 0.75 this gives sqrt(0.5625 − 0.2025) = 0.6.
        float circumferenceAdjust = Mathf.Sqrt(radius * radius - (.6f * radius) * (.6f * radius));

        Vector3 startPos = transform.position;
        // This local variable hides the startPos field.
        startPos.y = 0.5f;    //Default - Just in case

        // The centre ray reaches one radius beyond the step. On a hit the character stops one
        // radius from the wall. For example, hit.distance 0.9 gives 0.15 units of movement, and a
        // hit closer than the radius gives a negative value that pushes it back.
        if (Physics.Raycast(startPos, distance, out hit, distance.magnitude + radius, wallLayer))   //Center Check
        {
            Vector3 centerDist = (hit.distance - radius) * distance.normalized;
            return centerDist;
        }
        else if (Physics.Raycast(startPos - transform.right * .6f * radius, distance, out hit, radius, wallLayer))     //Left
        {
            // When both side rays hit, hit now holds the right ray's result.
            if (Physics.Raycast(startPos + transform.right * .6f * radius, distance, out hit, radius, wallLayer))
            {
                Vector3 circle3 = (hit.distance - circumferenceAdjust) * distance.normalized;
                return circle3;
            }
            else
            {
                // Unless the wall normal points exactly against forward, the step is cut to 75%
                // rather than being stopped.
                if ((hit.normal + transform.forward) != Vector3.zero)
                    return distance * 0.75f;

                Vector3 circle1 = (hit.distance - circumferenceAdjust) * distance.normalized;
                return circle1;
            }
        }
        else if (Physics.Raycast(startPos + transform.right * .6f * radius, distance, out hit, radius, wallLayer)) //Right
        {
            if ((hit.normal + transform.forward) != Vector3.zero)
                return distance * 0.75f;

            Vector3 circle2 = (hit.distance - circumferenceAdjust) * distance.normalized;
            return circle2;
        }

        // Nothing was hit, so the full scaled step is returned.
        return distance;
    }

    private void FaceInput()
    {
        Vector3 forward = new Vector3(0, 0, 1);
        Vector3 right = new Vector3(1, 0, 0);
        // The camera's axes are flattened onto the ground, so stick up moves away from the camera
        // and stick right moves to screen right.
        forward = Camera.main.transform.forward;
        right = Camera.main.transform.right;

        forward.y = 0;
        right.y = 0;

        forward = Vector3.Normalize(forward);
        right = Vector3.Normalize(right);

        transform.forward = (horzontalInput * right) + (verticalInput * forward);
    }

    /// <summary>
    /// From upHeight 0.75 down to −5 is 5.75 units. At 0.2 per 59-fps frame this takes about 29
    /// frames after the 0.1 s delay.
    /// </summary>
    IEnumerator GoDown()
    {
        Vector3 endingPos = new Vector3(transform.position.x, downHeight, transform.position.z);

        laserSight.enabled = false;

        upParticles.emit = false;
        upRock.emit = false;
        downParticles.emit = true;
        downRock.emit = true;

        yield return new WaitForSeconds(0.1f);

        // The loop ends within 0.05 of the target, so the final y can differ slightly from
        // downHeight.
        while (Vector3.Distance(transform.position, endingPos) > 0.05f)
        {
            transform.position = Vector3.MoveTowards(transform.position, endingPos, 0.2f * Time.deltaTime * 59);
            yield return null;
        }

        isUp = false;
        doingTransition = false;
    }

    IEnumerator GoUp()
    {
        downParticles.emit = false;
        downRock.emit = false;
        upParticles.emit = true;
        upRock.emit = true;

        // Waits 0.1 s by summing deltaTime rather than using WaitForSeconds.
        float timer = 0.0f;
        while(timer < 0.1f)
        {
            yield return null;
            timer += Time.deltaTime;
        }
        
        Vector3 endingPos = new Vector3(transform.position.x, upHeight, transform.position.z);
        while (Vector3.Distance(transform.position, endingPos) > 0.05f)
        {
            transform.position = Vector3.MoveTowards(transform.position, endingPos, 0.2f * Time.deltaTime * 59);
            yield return null;
        }

        isUp = true;
        doingTransition = false;

        // The laser sight comes back only once the character is fully surfaced.
        laserSight.enabled = true;
    }

    /// <summary>
    /// StartCoroutine runs this up to its first yield immediately, so canShoot is already false
    /// when GetInput runs next. Holding a button therefore fires once per fireRate seconds.
    /// </summary>
    private IEnumerator Shoot(int attackNum)
    {
        if (!canShoot)
            yield break;

        // Each shot uses player 0's current damage value.
        friendlyDamage = PlayersManagementSystem.instance.GetPlayerManager(0).Damage;
        canShoot = false;

        animator.SetTrigger("Shoot");

        if (attackNum == 0)
            Shoot(0.1f, 0.1f, false, true);
        else
            Shoot_FriendlyExplosive(0.1f, 0.1f);

        yield return new WaitForSeconds(fireRate);

        canShoot = true;
    }

    private bool DetectWalls()
    {
        // Casts a 0.5-radius sphere 100 units straight up against layer 9. A hit counts only if
        // its object is also tagged Wall.
        RaycastHit[] walls = Physics.SphereCastAll(transform.position, 0.5f, transform.up, 100, raycastMask);

        foreach (RaycastHit wall in walls)
        {
            if (wall.collider.gameObject.tag == "Wall")
            {
                return true;
            }
        }

        return false;
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.GetComponent<JarHealth>())
        {
            other.gameObject.GetComponent<JarHealth>().Smash(true);
        }
    }

    private IEnumerator InvincibleTimer()
    {
        // Each material phase lasts invincibleTime / (2 × flashesWhenHit). For example, 1.2 s with
        // 6 flashes gives 0.1 s phases.
        float flashTimer = PlayersManagementSystem.instance.GetPlayerManager(0).invincibleTime / (flashesWhenHit * 2f);

        bool currentlyFlashed = true;
        float timer = 0.0f;

        HitMatChanger(1); //Set White

        // White is shown for one phase first. Because currentlyFlashed starts true, the loop then
        // alternates original, transparent, original, and so on.
        yield return new WaitForSeconds(flashTimer);

        float iFrameTimer = flashTimer;

        while (iFrameTimer < PlayersManagementSystem.instance.GetPlayerManager(0).invincibleTime)
        {
            if (timer >= flashTimer && !currentlyFlashed)
            {
                HitMatChanger(2); //Set Transparent
                currentlyFlashed = true;
                timer = 0.0f;
            }
            else if (timer >= flashTimer)
            {
                HitMatChanger(3); //Set Original
                currentlyFlashed = false;
                timer = 0.0f;
            }

            timer += Time.deltaTime;  //Time that current material is displayed

            yield return null;

            // Frame time is added after the yield, so the total measures time that has actually
            // passed.
            iFrameTimer += Time.deltaTime;  //Total iTimer
        }

        // Restoring here guarantees the original look whichever phase the loop ended on, before
        // hits are accepted again.
        HitMatChanger(3); //Original Materials - Just in case it didn't end on white
        isInvincible = false;
    }

    /// <summary>
    /// flashType 0 is red, 1 is white and 2 is transparent. Any other value restores each
    /// renderer's cached material. meshMats.Length equals meshes.Count from Awake.
    /// </summary>
    private void HitMatChanger(int flashType)
    {
        #region Double Sided Material (Outline)
        if (flashType == 0)  //0 = Red
        {
            for(int j = 0; j < meshMats.Length; j++)
            {
                meshes[j].material = hitRedMaterial;
            }
        }
        else if (flashType == 1)    //1 = White
        {
            for (int j = 0; j < meshMats.Length; j++)
            {
                 meshes[j].material = hitWhiteMaterial;
            }
        }
        else if (flashType == 2)    //2 = Transparent
        {
            for (int j = 0; j < meshMats.Length; j++)
            {
                meshes[j].material = hitTransMaterial;
            }
        }
        else    //else = back to original
        {
            for (int j = 0; j < meshMats.Length; j++)
            {
                meshes[j].material = meshMats[j];
            }
        }
        #endregion
    }
}
