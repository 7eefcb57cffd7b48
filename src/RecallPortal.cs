/*
 * Shows a flash circle that fades from full opacity to zero over placedflashOutTime seconds while
 * a particle burst plays, then hides the circle. Place flashes at once, and Die flashes after a
 * 0.75-second wait; both drive the one material taken in Awake.
 */
using UnityEngine;
using System.Collections;
using DungeonData;
using PlayerItems;

public class RecallPortal : MonoBehaviour
{
    public GameObject flashCircle;
    public ParticleSystem flashParticle;

    private Material recallMat;

    public float placedflashOutTime = 0.25f;

    void Awake()
    {
        // Renderer.material returns this renderer's own material instance, so the opacity changes
        // stay on this portal.
        recallMat = flashCircle.GetComponent<Renderer>().material;
    }

    public void Place()
    {
        recallMat.SetFloat("_opacity", 1);
        flashCircle.SetActive(true);
        StartCoroutine(Flash());
    }

    public void Die()
    {
        recallMat.SetFloat("_opacity", 0);
        flashCircle.SetActive(true);
        StartCoroutine(Flash(0.75f));
    }

    IEnumerator Flash(float delay = 0)
    {
        if(delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        flashParticle.Play();
        float timeSoFar = 0;
        while (timeSoFar < placedflashOutTime)
        {
            // With the default 0.25 seconds, opacity is 0.5 once 0.125 seconds have passed.
            recallMat.SetFloat("_opacity", Mathf.Lerp(1, 0, timeSoFar / placedflashOutTime));
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        // The loop exits before the lerp reaches zero, so the final value is written here.
        recallMat.SetFloat("_opacity",0);
        flashCircle.SetActive(false);
    }
}
