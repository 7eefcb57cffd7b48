using UnityEngine;
using System.Collections;

/// <summary>
/// Flickers the emission of a boss's glowing parts: the Die boss's lights blink on at its intro, and the Die and Machine
/// bosses' lights blink out when they die. The emission ends on endColor.
/// </summary>
public class EmissionBlinkOut : MonoBehaviour
{
    public Renderer[] renderers;
    public Color blinkColor = Color.white;
    public Color endColor = Color.black;
    public int blinks = 4;
    public float blinkTime = 0.1f;

    public void BlinkOn()
    {
        StopAllCoroutines();
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        for (int i = 0; i < blinks; i++)
        {
            SetEmission(blinkColor);
            yield return new WaitForSeconds(blinkTime);
            SetEmission(Color.black);
            yield return new WaitForSeconds(blinkTime);
        }

        SetEmission(endColor);
    }

    void SetEmission(Color color)
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i])
            {
                renderers[i].material.SetColor("_EmissionColor", color);
            }
        }
    }
}
