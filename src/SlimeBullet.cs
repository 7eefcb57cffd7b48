/*
 * Slime enemy that squishes and fires projectiles in repeating cycles, through SpawnProjectile's
 * shooting methods. Initialize starts the cycle after 1 s. Each cycle starts a squish, waits 1 s,
 * fires according to the enemy modifier, waits RoF - 1 s and starts the next. A stun stops the
 * cycle, and its end restarts it unless disablePassives is set; Die and Deactivate stop everything
 * and restore the original width and colours.
 */
using UnityEngine;
using System.Collections;
using DralaVia.Pooling;
using ParticlePlayground;

public class SlimeBullet : SpawnProjectile, iPoolable
{
    public Color squishedColor1; //main color
    public Color squishedColor2; //edge color
    public Renderer slimeRenderer;

    /// <summary>
    /// Seconds per firing cycle, of which the first 1 s is a fixed wind-up. 1.5 leaves 0.5 s before
    /// the next cycle.
    /// </summary>
    public float RoF = 1.5f;

    EnemyData enemydata;
    float originalSize;
    float squishedSize;
    Color originalColor1;
    Color originalColor2;
    Material slimeMat;

    public bool disablePassives;

    /// <summary>
    /// Stores the original width and both shader colours so Deform and Die can restore them; the
    /// squished width is half the original. Reading .material gives this renderer its own material
    /// instance, so colour changes stay on this slime.
    /// </summary>
    void Awake()
    {
        enemydata = GetComponent<EnemyData>();

        originalSize = slimeRenderer.transform.localScale.x;
        squishedSize = 0.5f * originalSize;
        slimeMat = slimeRenderer.GetComponent<Renderer>().material;
        originalColor1 = slimeMat.GetColor("_Color1");
        originalColor2 = slimeMat.GetColor("_Color2");

    }

    public void Initialize()
    {
        StartCoroutine(BulletTime(1));
    }

    public void Deactivate()
    {
        Die();
    }

    public void StunInterrupt(bool on)
    {
        if (on)
        {
            StopAllCoroutines();
        }
        else if (!disablePassives)
        {
            StartCoroutine(BulletTime(0));
        }
    }

    /// <summary>
    /// Stops the squish and firing chain, then puts the width and both colours back to their stored
    /// originals.
    /// </summary>
    public void Die()
    {
        StopAllCoroutines();
        slimeRenderer.transform.localScale = new Vector3(originalSize, slimeRenderer.transform.localScale.y, slimeRenderer.transform.localScale.z);
        slimeMat.SetColor("_Color1", originalColor1);
        slimeMat.SetColor("_Color2", originalColor2);
    }
    /// <summary>
    /// After delay, it narrows the x scale to half and blends both colours to the squished ones
    /// over squishTime, then sets the exact end values. It holds for inBetweenDelay and reverses.
    /// With BulletTime's (0.5, 0.5, 0.1) the slime is fully squished just as the 1 s wait ends and
    /// the shots fire, and is back to normal 0.6 s later.
    /// </summary>
    IEnumerator Deform(float delay, float squishTime, float inBetweenDelay)
    {
        yield return new WaitForSeconds(delay);

        //squish in
        float timeSoFar = 0;
        while (timeSoFar < squishTime)
        {
            slimeRenderer.transform.localScale = new Vector3(Mathf.Lerp(originalSize, squishedSize, timeSoFar / squishTime), slimeRenderer.transform.localScale.y, slimeRenderer.transform.localScale.z);
            slimeMat.SetColor("_Color1", Color.Lerp(originalColor1, squishedColor1, timeSoFar / squishTime));
            slimeMat.SetColor("_Color2", Color.Lerp(originalColor2, squishedColor2, timeSoFar / squishTime));
            timeSoFar += Time.deltaTime;
            yield return null;
        }

        slimeRenderer.transform.localScale = new Vector3(squishedSize, slimeRenderer.transform.localScale.y, slimeRenderer.transform.localScale.z);
        slimeMat.SetColor("_Color1", squishedColor1);
        slimeMat.SetColor("_Color2", squishedColor2);
        yield return new WaitForSeconds(inBetweenDelay);

        //squish out
        timeSoFar = 0;
        while (timeSoFar < squishTime)
        {
            slimeRenderer.transform.localScale = new Vector3(Mathf.Lerp(squishedSize, originalSize, timeSoFar / squishTime), slimeRenderer.transform.localScale.y, slimeRenderer.transform.localScale.z);
            slimeMat.SetColor("_Color1", Color.Lerp(squishedColor1, originalColor1, timeSoFar / squishTime));
            slimeMat.SetColor("_Color2", Color.Lerp(squishedColor2, originalColor2, timeSoFar / squishTime));
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        slimeRenderer.transform.localScale = new Vector3(originalSize, slimeRenderer.transform.localScale.y, slimeRenderer.transform.localScale.z);
        slimeMat.SetColor("_Color1", originalColor1);
        slimeMat.SetColor("_Color2", originalColor2);
    }

    IEnumerator BulletTime(float initDelay)
    {
        yield return new WaitForSeconds(initDelay);
        StartCoroutine(Deform(0.5f, 0.5f, 0.1f));
        yield return new WaitForSeconds(1);
        if (GetComponent<EnemyData>()._Data.Modifier == Enemies.Enemy.EnemyModifier.Bullet)
        {
            // Three shots at random yaw offsets from the facing: -5 to 5, 6 to 20 and -20 to -6
            // degrees, since the integer upper bound is excluded.
            int ranNum1 = Random.Range(-5, 6);
            int ranNum2 = Random.Range(6, 21);
            int ranNum3 = Random.Range(-20, -5);
            Shoot_Directional(0, .25f, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + ranNum1, 0)), enemydata.isSlowed, enemydata.Overcharged);
            Shoot_Directional(0, .25f, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + ranNum2, 0)), enemydata.isSlowed, enemydata.Overcharged);
            Shoot_Directional(0, .25f, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + ranNum3, 0)), enemydata.isSlowed, enemydata.Overcharged);
        }
        else if (GetComponent<EnemyData>()._Data.Modifier == Enemies.Enemy.EnemyModifier.ExplosiveShot)
        {
            int ranNum1 = Random.Range(-180, 180);
            // A single upward explosive shot aimed at a randomly chosen player.
            Shoot_Explosive_Up(0, .25f, Quaternion.LookRotation(PlayersManagementSystem.instance.GetRandomPlayerController().gameObject.transform.position - transform.position), 165);
        }
        yield return new WaitForSeconds(RoF - 1);
        // Each cycle starts the next as a new coroutine, so StopAllCoroutines is what ends the
        // chain.
        StartCoroutine(BulletTime(0));
    }
}
