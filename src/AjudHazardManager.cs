/*
 * Runs one randomly chosen boss hazard as a coroutine, with the public activeHazard flag as the
 * shared on/off switch. StartNewHazard sets the flag and picks orbs, lasers or a vortex. Each
 * coroutine turns its tower animator's "active" bool on, waits a fixed wind-up, starts its effect,
 * and once activeHazard becomes false it removes the effect and turns the tower off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AjudHazardManager : MonoBehaviour
{
    public bool activeHazard;

    [Header("ORBS")]
    public Animator CoastTower;
    public Animator[] OrbAnimators;
    

    [Header("LAZERS")]
    public Animator MountainTower;
    public Animator[] LazerAnimators;
    public float lazerTimer;

    [Header("VORTEX")]
    public Animator ForestTower;
    public GameObject Vortex;
    public Material[] vortexEffects;


    // Start is called before the first frame update
    void Start()
    {

    }


    public void StartNewHazard()
    {
        // The integer overload of Range excludes its maximum, so rand is 0, 1 or 2, each with
        // equal odds.
        int rand = UnityEngine.Random.Range(0, 3);

        activeHazard = true;

        switch (rand)
        {
            case 0:
                StartOrbs();
                break;
            case 1:
                StartLazers();
                break;
            case 2:
                StartVortex();
                break;
        }
    }


    private void StartOrbs()
    {
        StartCoroutine(OrbHazard());
    }

    IEnumerator OrbHazard()
    {
        CoastTower.SetBool("active", true);
        yield return new WaitForSeconds(2.25f);

        for (int i = 0; i < OrbAnimators.Length; i++)
        {
            // Spawn triggers fire 0.01 seconds apart, so the orbs appear staggered.
            OrbAnimators[i].SetTrigger("Spawn");
            yield return new WaitForSeconds(.01f);
        }

        while (activeHazard)
        {
            yield return null;
        }

        for (int i = 0; i < OrbAnimators.Length; i++)
        {
            OrbAnimators[i].SetTrigger("Die");
        }

        CoastTower.SetBool("active", false);
    }


    private void StartLazers()
    {
        StartCoroutine(LazerHazard());
    }

    IEnumerator LazerHazard()
    {
        MountainTower.SetBool("active", true);
        yield return new WaitForSeconds(1.5f);

        int nextLazer = 0;

        while (activeHazard)
        {
            yield return new WaitForSeconds(lazerTimer);

            // The flag may be cleared during the wait, so this check stops a laser from firing
            // after the hazard ends.
            if (!activeHazard)
            {
                break;
            }

            FireLazer(nextLazer);

            // Cycles through the lasers and wraps around; with three animators the order is 0, 1,
            // 2, 0, 1 and so on.
            if (nextLazer == LazerAnimators.Length - 1)
            { nextLazer = 0; }
            else
            { nextLazer++; }
        }

        // Keeps the tower active for 1.25 seconds after the last laser before switching it off.
        yield return new WaitForSeconds(1.25f);

        MountainTower.SetBool("active", false);
    }

    private void FireLazer(int num)
    {
        LazerAnimators[num].SetTrigger("startLazer");
    }


    private void StartVortex()
    {
        StartCoroutine(VortexHazard());
    }

    IEnumerator VortexHazard()

    {
        ForestTower.SetBool("active", true);
        yield return new WaitForSeconds(2.45f);

        Vortex.SetActive(true);
        AudioHQ.instance.Play_SX_Boss_Adjudicator_Forestvortex_Loop(Vortex);

        while (activeHazard)
        {
            yield return null;
        }

        Vortex.SetActive(false);
        AudioHQ.instance.Stop_SX_Boss_Adjudicator_Forestvortex_Loop(Vortex);
        ForestTower.SetBool("active", false);
    }
}
