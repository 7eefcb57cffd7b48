/*
 * Relays hits from one part of a boss to that boss. Awake finds the boss's EnemyData and loads the
 * damage and crit materials. DoDamage skips hits while a BuilderBossController on the boss reports
 * invincibility. Otherwise it routes damage either to KrakenBoss mouth or tentacle handlers or to
 * EnemyData, and can briefly swap materials to flash the part.
 */
using UnityEngine;
using System.Collections;

public class BossPiece : MonoBehaviour {
    public EnemyData bossData;
    public bool flashWhenHit;
    [HideInInspector]
    public bool isInvincible;
    private bool isBlinking;
    private float damageFlashTimer = 0.05f;
    /// <summary>
    /// Selects the damage route: 9000 goes to KrakenBoss.HitMouth, any other value except -1 goes
    /// to KrakenBoss.Hit, and -1 goes to EnemyData.DoDamage.
    /// </summary>
    public int tentacleNum = -1;

    private Renderer rnd;
    private Material originalMat;
    private Material damageMat;
    private Material critMat;
    private float flashTimeSoFar;

    void Awake()
    {
        if (bossData == null)
            bossData = transform.GetComponentInParent<EnemyData>();

        damageMat = bossData.damageMat;
        critMat = Resources.Load<Material>("Enemies Hit Crit");
    }

    void Update()
    {
    }

    /// <summary>
    /// Invincibility is read from the boss on every hit, so whatever was set in isInvincible
    /// earlier is replaced.
    /// </summary>
    public void DoDamage(float damage, int playerNum, string damageType, bool isCrit = false)
    {
        if (bossData.gameObject.GetComponent<BuilderBossController>())
            isInvincible = bossData.gameObject.GetComponent<BuilderBossController>().GetInvicibility();
        else
            isInvincible = false;

        if (!isInvincible)
        {
            if (tentacleNum == 9000)
            {
                bossData.GetComponent<KrakenBoss>().HitMouth(damage, playerNum, isCrit);
            }
            else if (tentacleNum != -1)
            {
                bossData.GetComponent<KrakenBoss>().Hit(damage, playerNum, isCrit);
            }
            else
            {
                bossData.DoDamage(damage, playerNum, damageType, Vector3.zero, isCrit);
            }

            if (flashWhenHit)
            {
                // A hit during a running flash restarts its timer instead of starting a second
                // coroutine, so the flash lasts longer rather than stacking material swaps.
                if (isBlinking)
                {
                    flashTimeSoFar = 0;
                }
                else
                {
                    StartCoroutine(DamageMat(isCrit));
                }
            }
        }
    }

    private IEnumerator DamageMat(bool isCrit)
    {
        isBlinking = true;
        rnd = GetComponent<Renderer>();

        if (rnd)
        {
            originalMat = rnd.sharedMaterial;

            if (!isCrit)
                rnd.sharedMaterial = damageMat;
            else
                rnd.sharedMaterial = critMat;
        }

        // This list includes this object's own Renderer, which was already swapped, so its saved
        // entry holds the flash material; the restore at the end fixes that.
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        Material[] originalMats = new Material[renderers.Length];

        for (int i = 0; i < renderers.Length; i++)
        {
            if (!renderers[i].gameObject.name.Contains("PlayerChargedProjectile"))
            {
                if (renderers[i].GetType() == typeof(MeshRenderer) || renderers[i].GetType() == typeof(SkinnedMeshRenderer))
                {
                    if (!renderers[i].GetType().ToString().Equals("UnityEngine.ParticleSystemRenderer"))
                    {
                        originalMats[i] = renderers[i].sharedMaterial;

                        if (!isCrit)
                            renderers[i].sharedMaterial = damageMat;
                        else
                            renderers[i].sharedMaterial = critMat;
                    }
                }
            }
        }


        flashTimeSoFar = 0;

        // The wait starts with a frame yield, so at 60 frames per second the 0.05-second flash
        // lasts about three frames.
        while (flashTimeSoFar < damageFlashTimer)
        {
            yield return null;
            flashTimeSoFar += Time.deltaTime;
        }

        for (int i = 0; i < renderers.Length; i++)
        {
            // Renderers destroyed during the flash are skipped.
            if (renderers[i] && !renderers[i].gameObject.name.Contains("PlayerChargedProjectile"))
            {
                if (renderers[i].GetType() == typeof(MeshRenderer) || renderers[i].GetType() == typeof(SkinnedMeshRenderer))
                {
                    if (!renderers[i].GetType().ToString().Equals("UnityEngine.ParticleSystemRenderer"))
                    {
                        renderers[i].sharedMaterial = originalMats[i];
                    }
                }
            }
        }

        // Must run after the loop, because the loop put the flash material back on this object's
        // own Renderer.
        if (originalMat)
            rnd.sharedMaterial = originalMat;

        isBlinking = false;

        yield return null;
    }
}
