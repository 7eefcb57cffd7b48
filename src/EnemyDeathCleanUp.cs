/*
 * Flashes an object and its child renderers with a hit material for a tenth of a second, then puts
 * their own materials back. Init swaps the materials and starts the UnBlink coroutine, which
 * restores them after the delay. The child renderers and their original materials are gathered on
 * the first call and reused by later calls and by UnBlink, which indexes both arrays in step.
 * Renderers on objects whose name contains PlayerChargedProjectile, and renderers that are not
 * mesh or skinned mesh ones, are left untouched.
 */
using System.Collections;
using UnityEngine;

public class EnemyDeathCleanUp : MonoBehaviour
{
    Renderer rnd;
    Material originalMat;
    [HideInInspector]
    public Material damageMat;

    Renderer[] renderers;
    Material[] originalMats;

    public EnemyDeathCleanUp()
    {
    }

    public void Init()
    {
        if(damageMat == null)
        {
            // Loaded from a Resources folder only when no material was assigned beforehand.
            damageMat = Resources.Load<Material>("Enemies Hit Death");
        }
        if(rnd == null)
        {
            rnd = GetComponent<Renderer>();
        }
        if (rnd)
        {
            originalMat = rnd.material;
            rnd.material = damageMat;
        }

        bool pullMats = false;
        // The arrays are built only when empty, so original materials are recorded once and later
        // calls keep those first values.
        if(renderers == null || renderers.Length == 0 || originalMats == null || originalMats.Length == 0)
        {
            renderers = GetComponentsInChildren<Renderer>();
            originalMats = new Material[renderers.Length];
            pullMats = true;
        }
        for (int i = 0; i < renderers.Length; i++)
        {
            if (!renderers[i].gameObject.name.Contains("PlayerChargedProjectile"))
            {   
                //only trigger on mesh and skinned mesh
                if(renderers[i].GetType() == typeof(MeshRenderer) || renderers[i].GetType() == typeof(SkinnedMeshRenderer)) 
                {
                    if (!renderers[i].GetType().ToString().Equals("UnityEngine.ParticleSystemRenderer"))
                    {
                        if(pullMats)
                        {
                            originalMats[i] = renderers[i].material;
                        }
                        renderers[i].material = damageMat;
                    }
                }
            }
        }
        // The restore runs as a coroutine on this component, so it stops if the object is
        // deactivated or destroyed before the delay ends.
        StartCoroutine(UnBlink());
    }

    IEnumerator UnBlink()
    {
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < renderers.Length; i++)
        {
            // Renderers destroyed during the wait are skipped, since the cached array can still
            // hold them.
            if (renderers[i])
            {
                if (!renderers[i].gameObject.name.Contains("PlayerChargedProjectile"))
                {
                    //only trigger on mesh and skinned mesh
                    if (renderers[i].GetType() == typeof(MeshRenderer) || renderers[i].GetType() == typeof(SkinnedMeshRenderer))
                    {
                        if (!renderers[i].GetType().ToString().Equals("UnityEngine.ParticleSystemRenderer"))
                        {                     
                            renderers[i].material = originalMats[i];
                        }
                    }
                }
            }
        }
        // The object's own renderer is restored after the child loop.
        if(originalMat)
        {
            rnd.material = originalMat;
        }
    }
}
