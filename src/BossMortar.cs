/*
 * Drops a mortar shell on a randomly chosen player. Initialize resets state and starts
 * GoingUpTimer, which raises the shell for upTime. It then moves the whole object near that
 * player, shows the projector warning, waits warnTime, and sets goingUp to false. Update then
 * lowers the shell until it reaches the floor height found by a raycast and fires the impact
 * effects once. Impact and LifeTimer sink the shell and then return the object to the pool or
 * destroy it.
 */
using UnityEngine;
using System.Collections;
using DralaVia.Pooling;

public class BossMortar : MonoBehaviour, iPoolable
{        
    [SerializeField] private GameObject bulletObj;
    [SerializeField] private GameObject impactObj;
    [SerializeField] private GameObject explosionObj;

    public Projector projector;

    public float speed = 1f;
    public float spreadRand = 2f;
    public float downYStartHeight = 15f;

    public float upTime;
    public float warnTime;        
    public bool disappearOnHit;        
    public bool randomRotation;        
    public bool flipObj;        
    public bool dontPlayImpactSound;        

    private bool goingUp = true;
    private bool hitGround;

    private float stopHeight;
    /// <summary>
    /// Holds 1337 as a marker meaning no floor has been found yet; Update compares against that
    /// exact value, so it must match the value Initialize resets to.
    /// </summary>
    private float floorHeight = 1337f;
    private RaycastHit hit;
    private int playerNum;

    /// <summary>
    /// Awake overwrites this, so raycasts only hit layer 9.
    /// </summary>
    private int layerMask = 1;

    public PulseSphere GetImpactSpherePulse() 
    { 
        return impactObj.GetComponent<PulseSphere>();
    }

    void Awake()
    {
        layerMask = 1 << 9;
    }

    /// <summary>
    /// Has to run on every reuse from the pool, because it resets goingUp, hitGround, stopHeight
    /// and floorHeight left over from the previous drop.
    /// </summary>
    public void Initialize() 
    {  
        if (bulletObj)
            bulletObj.SetActive(true);

        playerNum = PlayersManagementSystem.instance.GetRandomPlayerNum();

        // Puts the shell at world height 0 before the rise, so the climb in GoingUpTimer starts
        // from a known point.
        bulletObj.transform.position = new Vector3(bulletObj.transform.position.x, 0, bulletObj.transform.position.z);

        if (explosionObj)
            explosionObj.SetActive(false);

        if (impactObj)
            impactObj.SetActive(true);    
        
        if (projector)
        {
            projector.enabled = true;
            projector.gameObject.SetActive(false);
        }

        // The integer overload of Random.Range excludes the upper bound, so the turn is 0 to 358
        // degrees.
        if (randomRotation)
            gameObject.transform.Rotate(Vector3.up, Random.Range(0, 359));

        // Finds the first active object named "Shell" anywhere in the scene, not only under this
        // mortar; GoingUpTimer turns it another 180 degrees after the rise.
        if (flipObj)
            GameObject.Find("Shell").transform.Rotate(Vector3.right, 180);

        goingUp = true;
        hitGround = false;
        stopHeight = 0f;
        floorHeight = 1337f;

        StartCoroutine(GoingUpTimer(upTime));
    }
    
    /// <summary>
    /// Stops the rise, warning and sink coroutines, so a pooled object does not keep moving or
    /// destroy itself after being deactivated.
    /// </summary>
    public void Deactivate()
    {
        StopAllCoroutines();

        var shrapnel = GetComponentInChildren<ShrapnelObj>();
        if (shrapnel)
        {
            shrapnel.Deactivate();
        }
    }
    
    
    void Update()
	{
        if (goingUp)
            return;
        else
        {


            // Once a floor hit is recorded, the landing height becomes that floor's local height
            // instead of 0.
            if (floorHeight != 1337f)
                stopHeight = floorHeight;

            if (!hitGround && bulletObj)
            {
                if (bulletObj.transform.localPosition.y > stopHeight)
                {
                    if (floorHeight == 1337f)
                    {
                        // Only raycasts once the shell has fallen below local height 4, casting
                        // down from 3 units above the mortar's origin and accepting only objects
                        // tagged "Floor".
                        if (bulletObj.transform.localPosition.y < 4)
                        {
                            if (Physics.Raycast(transform.position + (Vector3.up * 3), Vector3.down, out hit, 100f, layerMask))
                            {
                                if (hit.transform.gameObject.tag == "Floor")
                                {
                                    floorHeight = transform.InverseTransformPoint(hit.point).y;
                                }

                            }
                        }
                    }

                    // With speed 1 and downYStartHeight 15, the shell takes about 15 seconds to
                    // fall to a stopHeight of 0.
                    bulletObj.transform.localPosition += Vector3.down * speed * Time.deltaTime;

                    // Clamps any overshoot so the shell rests exactly at stopHeight, which
                    // LifeTimer uses as its starting point.
                    if (bulletObj.transform.localPosition.y < stopHeight)
                        bulletObj.transform.localPosition = new Vector3(bulletObj.transform.localPosition.x, stopHeight, bulletObj.transform.localPosition.z);

                    return;
                }
            }

            // Runs only on the first frame the shell is at or below stopHeight; setting hitGround
            // makes it fire once per drop.
            if (!hitGround)
            {
                impactObj.SetActive(true);
                projector.enabled = false;

                if (explosionObj)
                {
                    explosionObj.SetActive(true);

                    var shrapnel = GetComponentInChildren<ShrapnelObj>(true);
                    if (shrapnel)
                    {
                        shrapnel.Initialize();
                    }

                    explosionObj.GetComponent<iPoolable>().Initialize();
                }
                
                if (disappearOnHit)
                    bulletObj.SetActive(false);            

                hitGround = true;
                // Shake and rumble take the distance from the targeted player to the impact, so
                // they weaken the farther away that player is.
                CameraController.Get.ShakeScreenFalloff(0.1f, 10, 0.2f, Vector3.Distance(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position, transform.position));
                ControllerRumble.Get.AddRumble(0.1f, new Vector2(0.25f, 0.25f), 0, Vector3.Distance(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position, transform.position));

                StartCoroutine(Impact());
            }
        }
    }

    private IEnumerator GoingUpTimer(float duration)
    {
        float timeSoFar = 0;
        while (timeSoFar < duration)
        {
            if (bulletObj)
                bulletObj.transform.localPosition += Vector3.up * speed * Time.deltaTime;

            timeSoFar += Time.deltaTime;
            yield return null;
        }

        if (flipObj)
            GameObject.Find("Shell").transform.Rotate(Vector3.right, 180);

        // If the shell is still exactly at 0 after the rise, for example when upTime is 0, it is
        // moved straight to the drop height.
        if (bulletObj.transform.localPosition.y == 0)
        {
            bulletObj.transform.localPosition = new Vector3(bulletObj.transform.localPosition.x, downYStartHeight, bulletObj.transform.localPosition.z);
        }

        // Moves the whole mortar, including the projector, to the targeted player's current x and
        // z, offset by up to spreadRand on each axis, at world height 0.
        transform.position = new Vector3(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position.x + Random.Range(-spreadRand, spreadRand), 0, PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position.z + Random.Range(-spreadRand, spreadRand));

        projector.gameObject.SetActive(true);

        yield return new WaitForSeconds(warnTime);

        // Caps the drop height: with speed 1 and upTime 20 the shell ends near 20, above the
        // default 15, so it is reset to 15.
        if (bulletObj.transform.localPosition.y > downYStartHeight || bulletObj.transform.localPosition.y == 0)
        {
            bulletObj.transform.localPosition = new Vector3(bulletObj.transform.localPosition.x, downYStartHeight, bulletObj.transform.localPosition.z);
        }

        goingUp = false;
    }

    private IEnumerator LifeTimer(float lifeTime)
    {
        float timeSoFar = 0;

        while (timeSoFar < lifeTime)
        {
            // Sinks the shell 2 units below where it landed over lifeTime; at 1.5 of 3 seconds it
            // is at stopHeight minus 1.
            bulletObj.transform.localPosition = new Vector3(bulletObj.transform.localPosition.x, Mathf.Lerp(stopHeight, stopHeight - 2, timeSoFar / lifeTime), bulletObj.transform.localPosition.z);

            timeSoFar += Time.deltaTime;
            yield return null;
        }

        // Objects with a PoolID go back to the pool, which Initialize and Deactivate depend on;
        // others are destroyed.
        if (GetComponent<PoolID>())
            ObjectPoolingManager.instance.Destroy(gameObject);
        else
            GameObject.Destroy(gameObject);
    }

    private IEnumerator Impact()
    {
        if (AudioHQ.instance && !dontPlayImpactSound)
        {
            // The impact sound depends on whether this mortar has an explosion, then on which boss
            // is current.
            if (explosionObj != null)
                AudioHQ.instance.Play_SX_Boss_Die_BombAttack(gameObject);
            else if (BossLair.instance.curBoss == BossLair.BossType.Tentacle)
                AudioHQ.instance.Play_SX_Boss_Kraken_Blob_Impact(gameObject);
            else
                AudioHQ.instance.Play_SX_Boss_Worm_RockSpit_RockDrop(gameObject);
        }

        // Keeps the impact object visible for 0.1 seconds before hiding it and starting the
        // 3-second sink.
        yield return new WaitForSeconds(0.1f);
        impactObj.SetActive(false);

        StartCoroutine(LifeTimer(3f));
    }
}
