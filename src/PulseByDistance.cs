/*
 * Loops an emission colour on a mesh's own material between two colours. The leg time shortens as
 * the first player comes closer. Update recomputes loopTime every frame from that distance, and
 * the Glow coroutine reads loopTime on each frame of a leg. After each leg, Glow flips the
 * direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DralaVia.Pooling;

public class PulseByDistance : MonoBehaviour
{
    public MeshRenderer Mesh;

    public float closestSpeed;
    public float furthestSpeed;

    public float minDist;
    public float maxDist;

    public Color StartColor;
    public Color EndColor;

    private IEnumerator pulseRoutine;
    private bool way = false;

    private Material pulseMat;

    private float loopTime;

    private void Awake()
    {
        // Reading .material gives this renderer its own material instance, so other meshes sharing
        // the asset do not pulse.
        pulseMat = Mesh.material;
        StartGlow();

        // Overwritten by the first Update, which recomputes loopTime from distance.
        loopTime = furthestSpeed;
    }

    private void Update()
    {
        // Lerp clamps its factor, so at or beyond maxDist t equals maxDist - minDist. For example,
        // with maxDist 10, minDist 0 and a distance of 5, Lerp gives 5 and t is 5.
        float t = maxDist - Mathf.Lerp(maxDist, minDist, (Vector3.Distance(Mesh.transform.position, PlayersManagementSystem.instance.GetPlayerController(0).transform.position) / maxDist));
        // Continuing the example with closestSpeed 0.5 and furthestSpeed 2, loopTime = 0.5 + 0.25
        // * 5 = 1.75 seconds. furthestSpeed must not be 0.
        loopTime = closestSpeed + (closestSpeed / furthestSpeed) * t;
    }

    #region Glow
    public void StartGlow()
    {
        if (pulseRoutine != null)
            StopCoroutine(pulseRoutine);

        loopTime = furthestSpeed;
        pulseRoutine = Glow();
        StartCoroutine(pulseRoutine);
    }

    private IEnumerator Glow()
    {
        while (true)
        {
            float timeSoFar = 0;

            // loopTime can change mid-leg, so the colour fraction may jump.
            while (timeSoFar < loopTime)
            {
                if (!way && pulseMat)
                    pulseMat.SetColor("_EmissionColor", Color.Lerp(StartColor, EndColor, timeSoFar / loopTime));
                    
                if (way && pulseMat)
                    pulseMat.SetColor("_EmissionColor", Color.Lerp(EndColor, StartColor, timeSoFar / loopTime));

                timeSoFar += Time.deltaTime;
                yield return null;
            }

            // Alternates legs: start-to-end, then end-to-start.
            way = !way;

            yield return null;
        }
    }
    #endregion
}
