/*
 * Fades the floor-rune sprites under this object from one colour to another after a delay. Awake
 * collects every child SpriteRenderer once, and SetColors paints that whole set with a single
 * colour. A room marked atStart fades as soon as it wakes. A boss door registers itself with the
 * dungeon data and is held at its start colour until StartFade is called.
 */
using System.Collections;
using System.Collections.Generic;
using DungeonData;
using UnityEngine;

public class EntryRoom : MonoBehaviour
{
    private SpriteRenderer[] floorRunes;

    public bool atStart = true;

    public float delayTime;
    public float fadeInTime;

    public Color startColor;
    public Color endColor;

    public AnimationCurve fadeInCurve;

    public bool isBossDoor;


    private void Awake()
    {
        // Cached once, so renderers added as children later are not recoloured.
        floorRunes = GetComponentsInChildren<SpriteRenderer>();

        if(atStart)
            StartCoroutine(FadeIn());

        if(isBossDoor)
        {
            // Registering here lets other code find this room and call StartFade on it later.
            LocalDungeonData.instance.bossPortalEntryRoom = this;
            SetStart();
        }
    }

    public void StartFade()
    {
        StartCoroutine(FadeIn());
    }

    public void SetStart()
    {
        SetColors(startColor);
    }

    private IEnumerator FadeIn()
    {
        SetColors(startColor);

        yield return new WaitForSeconds(delayTime);

        float timeSoFar = 0;

        // The curve input runs from 0 to just under 1. With fadeInTime 2 and a 0.5 s frame, it is
        // evaluated at 0, 0.25, 0.5 and 0.75. A fadeInTime of 0 or less skips the loop.
        while (timeSoFar < fadeInTime)
        {
            SetColors(Color.Lerp(startColor, endColor, fadeInCurve.Evaluate(timeSoFar / fadeInTime)));

            timeSoFar += Time.deltaTime;

            yield return null;
        }

        // Sets the exact end colour, since the loop stops before the curve reaches 1.
        SetColors(endColor);
    }

    private void SetColors(Color color)
    {
        for (int i = 0; i < floorRunes.Length; i++)
        {
            floorRunes[i].color = color;
        }
    }
}
