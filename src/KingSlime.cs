/*
 * Runs a slime boss that picks one of three behaviours at random and runs it as a coroutine. Each
 * behaviour restarts StateLoop when it ends, so a single chain of states is kept going. Follow
 * steers toward the player for a fixed time, Spawn squashes the body to release four minis, and
 * Jump squashes, leaps high, chases the player horizontally and lands. The squashes lerp the
 * height from 0 to startPos.y by the ratio of current to starting y scale. Spawn and Jump fade the
 * material's _VertexOffsetPower out, and Follow fades it back in.
 */
using System.Collections;
using UnityEngine;

public class KingSlime : MonoBehaviour
{
    public GameObject shadow;

    /// <summary>
    /// -1 until StateLoop first draws a value.
    /// </summary>
    int curState = -1;

    //Spawning
    Vector3 startPos;
    Vector3 startShadowScale;

    //Follow
    Transform player;

    /// <summary>
    /// Renderer.material gives this object its own material instance; the shader float is animated
    /// on it and put back on quit or destroy.
    /// </summary>
    Material slimeMat;
    float startSlimeMatWave;
    float curSlimeMatWave;
    /// <summary>
    /// Full height used as the reference ratio in every squash and as the value squashes grow back
    /// to.
    /// </summary>
    float startYScale;

    public float followTime = 10f;
    public float followSpeed = 0.1f;
    public float postSpawnWaitTime = 5f;
    public float jumpFollowSpeed = 0.1f;

    void Awake()
    {
        startPos = transform.position;
        player = PlayersManagementSystem.instance.GetPlayerController(0).transform;

        startShadowScale = shadow.transform.localScale;

        slimeMat = GetComponent<Renderer>().material;
        startSlimeMatWave = slimeMat.GetFloat("_VertexOffsetPower");
        curSlimeMatWave = startSlimeMatWave;

        startYScale = transform.localScale.y;

        StartCoroutine(StateLoop());
    }

    IEnumerator StateLoop()
    {
        // Integer Random.Range excludes the upper bound, so 0 (Follow), 1 (Spawn) and 2 (Jump) are
        // equally likely.
        curState = Random.Range(0, 3);

        if (curState == 0)
        {
            StartCoroutine(Follow());
        }
        else if (curState == 1)
        {
            StartCoroutine(Spawn());
        }
        else
        {
            StartCoroutine(Jump());
        }

        yield return null;
    }

    IEnumerator Follow()
    {
        // Restores the wobble by 0.005 per frame, not per second, so its duration depends on frame
        // rate; the exact start value is written afterwards.
        while (curSlimeMatWave < startSlimeMatWave)
        {
            slimeMat.SetFloat("_VertexOffsetPower", curSlimeMatWave);
            curSlimeMatWave += 0.005f;
            yield return null;
        }
        slimeMat.SetFloat("_VertexOffsetPower", startSlimeMatWave);

        float t = 0f;
        while (t < followTime)
        {
            TurnTowardsTarget(player.position);
            // Moves along its own forward axis at followSpeed × 59, e.g. 5.9 units per second at
            // 0.1, so it closes on the player only as fast as TurnTowardsTarget turns it.
            transform.position += followSpeed * transform.forward * Time.deltaTime * 59f;
            t += Time.deltaTime;

            yield return null;
        }
        
        StartCoroutine(StateLoop());
    }

    IEnumerator Spawn()
    {
        while (curSlimeMatWave > 0f)
        {
            slimeMat.SetFloat("_VertexOffsetPower", curSlimeMatWave);
            curSlimeMatWave -= 0.005f;
            yield return null;
        }

        float yScale = transform.localScale.y;
        // Squash target is a quarter of the current height; at 0.1 × 49 = 4.9 per second a scale
        // of 4 reaches 1 in about 0.6 s.
        float yScaleLow = (yScale / 4f);
        while (yScale > yScaleLow)
        {
            yScale -= 0.1f * Time.deltaTime * 49f;
            transform.localScale = new Vector3(transform.localScale.x, yScale, transform.localScale.z);
            // Lerp clamps its ratio to 0..1, so height shrinks in proportion to scale, e.g.
            // startPos.y / 4 at a quarter of startYScale.
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(0f, startPos.y, yScale / startYScale), transform.position.z);
            yield return null;
        }
        transform.localScale = new Vector3(transform.localScale.x, yScaleLow, transform.localScale.z);

        // Four minis appear 3 units away along the slime's forward and right axes, on both sides.
        EnemySpawnManager.instance.SpawnMini(transform.position + transform.forward * 3f,
            Enemies.Enemy.EnemyRarity.Normal, 1);
        EnemySpawnManager.instance.SpawnMini(transform.position - transform.forward * 3f,
            Enemies.Enemy.EnemyRarity.Normal, 1);
        EnemySpawnManager.instance.SpawnMini(transform.position + transform.right * 3f,
            Enemies.Enemy.EnemyRarity.Normal, 1);
        EnemySpawnManager.instance.SpawnMini(transform.position - transform.right * 3f,
            Enemies.Enemy.EnemyRarity.Normal, 1);

        yield return new WaitForSeconds(0.1f);

        while (yScale < startYScale)
        {
            yScale += 0.1f * Time.deltaTime * 49f;
            transform.localScale = new Vector3(transform.localScale.x, yScale, transform.localScale.z);
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(0f, startPos.y, yScale / startYScale), transform.position.z);
            yield return null;
        }
        // Snaps to exactly startYScale because the last step can overshoot.
        transform.localScale = new Vector3(transform.localScale.x, startYScale, transform.localScale.z);

        yield return new WaitForSeconds(postSpawnWaitTime);

        StartCoroutine(StateLoop());
    }

    IEnumerator Jump()
    {
        float yScale = transform.localScale.y;
        float yScaleLow = (yScale / 4f);
        while (curSlimeMatWave > 0f)
        {
            slimeMat.SetFloat("_VertexOffsetPower", curSlimeMatWave);
            curSlimeMatWave -= 0.005f;
            yield return null;
        }
        slimeMat.SetFloat("_VertexOffsetPower", 0f);


        //Giving buildUp of jump
        while (yScale > yScaleLow)
        {
            // Build-up squash runs twice as fast as Spawn's, 0.2 × 49 = 9.8 per second.
            yScale -= 0.2f * Time.deltaTime * 49f;
            transform.localScale = new Vector3(transform.localScale.x, yScale, transform.localScale.z);
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(0f, startPos.y, yScale / startYScale), transform.position.z);
            yield return null;
        }
        // The stretch that follows goes to twice startYScale at 29.4 per second; the lerp ratio is
        // clamped at 1, so height stays at startPos.y while the body elongates.
        transform.localScale = new Vector3(transform.localScale.x, yScaleLow, transform.localScale.z);

        //Jumping up into air
        while (yScale < startYScale * 2f)
        {
            yScale += 0.6f * Time.deltaTime * 49f;
            transform.localScale = new Vector3(transform.localScale.x, yScale, transform.localScale.z);
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(0f, startPos.y, yScale / startYScale), transform.position.z);
            yield return null;
        }

        // Only this copy's y is used later, reset to the current height; x and z are overwritten
        // every frame of the chase.
        Vector3 tmpPlayerPos = player.position;

        // The slime's own shadow is turned off while a separate shadow object, pinned to y = 0,
        // marks where it will land.
        shadow.SetActive(true);
        GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        //Moving up and to player in air
        float t = 0f;
        // Rises at 150 units per second for 0.5 s, about 75 units; the shadow's x and z scale
        // shrink with 1 - t but never below a quarter, y scale kept.
        while (t < (0.5f))
        {
            transform.position += Vector3.up * Time.deltaTime * 150f;

            shadow.transform.position = new Vector3(shadow.transform.position.x, 0, shadow.transform.position.z);
            shadow.transform.localScale = startShadowScale * Mathf.Max((1f - t), 0.25f);
            shadow.transform.localScale = new Vector3(shadow.transform.localScale.x, startShadowScale.y, shadow.transform.localScale.z);

            t += Time.deltaTime;
            yield return null;
        }

        //Moving towards player in air
        t = 0f;
        tmpPlayerPos.y = transform.position.y;
        Vector3 startJumpPos = transform.position;
        // For 1 s only x and z follow the player at jumpFollowSpeed × 59, holding the height.
        while (t < 1f)
        {
            tmpPlayerPos.x = player.position.x;
            tmpPlayerPos.z = player.position.z;

            transform.position = Vector3.MoveTowards(transform.position, tmpPlayerPos, jumpFollowSpeed * Time.deltaTime * 59f);

            t += Time.deltaTime;
            yield return null;
        }

        //Moving down
        t = 0f;
        // Descends at the same rate for the same time to return near take-off height; the shadow
        // grows from a quarter toward half size as t reaches about 0.5.
        while (t < (0.5f))
        {
            transform.position -= Vector3.up * Time.deltaTime * 150f;

            shadow.transform.position = new Vector3(shadow.transform.position.x, 0, shadow.transform.position.z);
            shadow.transform.localScale = startShadowScale * Mathf.Max(t, 0.25f);
            shadow.transform.localScale = new Vector3(shadow.transform.localScale.x, startShadowScale.y, shadow.transform.localScale.z);

            t += Time.deltaTime;
            yield return null;
        }
        shadow.transform.localScale = startShadowScale;
        shadow.SetActive(false);
        GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;

        // Landing squash starts from double height, so height stays at startPos.y until scale
        // falls below startYScale; steps of 44.1 per second are clamped to yScaleLow.
        while (yScale > yScaleLow)
        {
            yScale -= 0.9f * Time.deltaTime * 49f;
            if (yScale < yScaleLow)
            {
                yScale = yScaleLow;
            }
            transform.localScale = new Vector3(transform.localScale.x, yScale, transform.localScale.z);
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(0f, startPos.y, yScale / startYScale), transform.position.z);
            yield return null;
        }
        transform.localScale = new Vector3(transform.localScale.x, yScaleLow, transform.localScale.z);

        while (yScale < startYScale)
        {
            yScale += 0.2f * Time.deltaTime * 49f;
            transform.localScale = new Vector3(transform.localScale.x, yScale, transform.localScale.z);
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(0f, startPos.y, yScale / startYScale), transform.position.z);
            yield return null;
        }

        // Rise and fall use per-frame deltaTime and can differ slightly, so height is snapped back
        // to startPos.y.
        transform.position = new Vector3(transform.position.x, startPos.y, transform.position.z);

        yield return new WaitForSeconds(postSpawnWaitTime);

        StartCoroutine(StateLoop());
    }

    /// <summary>
    /// Turns at most 5 × 59 = 295° per second toward the target, then keeps only the yaw so the
    /// slime never tilts toward a higher or lower player.
    /// </summary>
    void TurnTowardsTarget(Vector3 target)
    {
        Vector3 newDirection = (target - transform.position).normalized;
        Quaternion rotation = transform.rotation;
        rotation.SetLookRotation(newDirection);

        var rotStep = 5f * Time.deltaTime * 59f;

        rotation = Quaternion.RotateTowards(transform.rotation, rotation, rotStep);

        rotation.eulerAngles = new Vector3(0f, rotation.eulerAngles.y, 0f);
        transform.rotation = rotation;
    }

    /// <summary>
    /// Both hooks put the shader float back to the value read in Awake.
    /// </summary>
    void OnApplicationQuit()
    {
        slimeMat.SetFloat("_VertexOffsetPower", startSlimeMatWave);
    }

    void OnDestroy()
    {
        slimeMat.SetFloat("_VertexOffsetPower", startSlimeMatWave);
    }
}
