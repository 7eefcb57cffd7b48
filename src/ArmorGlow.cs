/*
 * Blends each renderer's emission between its colour at Awake and GlowColor and back, forever.
 * Awake copies each renderer's material and saves its starting emission. StartGlow runs a single
 * pulse coroutine, StopGlow freezes the colour where the pulse left it, and ResetColor restores
 * the saved colours.
 */
using System.Collections;
using UnityEngine;

//Pulses the emission of a boss's armor while it is enraged.
public class ArmorGlow : MonoBehaviour
{
    public Renderer[] Meshes;
    public Color GlowColor = Color.red;
    public float loopTime = 0.75f;

    private Material[] mats;
    private Color[] origColors;
    private IEnumerator glowRoutine;

    private void Awake()
    {
        // An unset or empty list takes the renderers on this object and its active children.
        if (Meshes == null || Meshes.Length == 0)
            Meshes = GetComponentsInChildren<Renderer>();

        mats = new Material[Meshes.Length];
        origColors = new Color[Meshes.Length];
        for (int i = 0; i < Meshes.Length; i++)
        {
            mats[i] = Meshes[i].material;
            origColors[i] = mats[i].GetColor("_EmissionColor");
        }
    }

    public void StartGlow()
    {
        // Stopping first keeps a single coroutine writing the materials.
        StopGlow();
        glowRoutine = Glow();
        StartCoroutine(glowRoutine);
    }

    public void StopGlow()
    {
        if (glowRoutine != null)
            StopCoroutine(glowRoutine);
        glowRoutine = null;
    }

    //Puts the armor back to its colour before the glow.
    public void ResetColor()
    {
        for (int i = 0; i < mats.Length; i++)
            mats[i].SetColor("_EmissionColor", origColors[i]);
    }

    private IEnumerator Glow()
    {
        bool way = false;
        while (true)
        {
            float timeSoFar = 0;
            while (timeSoFar < loopTime)
            {
                // t rises toward 1, then falls from 1, in turn. With loopTime 0.75, 0.375 s into
                // either half gives t = 0.5.
                float t = way ? 1 - timeSoFar / loopTime : timeSoFar / loopTime;
                for (int i = 0; i < mats.Length; i++)
                    mats[i].SetColor("_EmissionColor", Color.Lerp(origColors[i], GlowColor, t));
                timeSoFar += Time.deltaTime;
                yield return null;
            }
            way = !way;
        }
    }
}
