/*
 * Gives one floor tile of the machine boss's ground-fire attack a warn-then-damage cycle. SetStats
 * must run first: it builds a hidden trigger cube that carries the damage and a visible warning
 * tile loaded from Resources, and it caches the tile's material instance and fireball particle
 * systems. TurnOn runs a timed coroutine that ramps the warning effect over the delay. It then
 * enables the damage trigger, fireballs and sound for the given duration, and resets them at the
 * end. TurnOff applies the same reset immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TheMachineBossTile : MonoBehaviour
{

    BossSlamHitDetector hitDetector;
    GameObject hitDetectObj;
    GameObject warnObj;
    Material warnMatInstanced;

    ParticleSystem[] fireBalls;

    public void SetStats(int damage, Material warnMat, Material damageMat)
    {
        hitDetectObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
        hitDetectObj.name = "HitDetectObj";
        // The loaded prefab's first child must hold the fireball particle systems, because they
        // are looked up through GetChild(0) further down.
        warnObj = Instantiate(Resources.Load("MachineBossFloorTile") as GameObject);
        warnObj.name = "warnObj";

        hitDetectObj.transform.parent = transform;
        warnObj.transform.parent = transform;

        hitDetectObj.transform.localPosition = Vector3.zero;
        warnObj.transform.localPosition = Vector3.zero;

        hitDetectObj.transform.localEulerAngles = Vector3.zero;
        warnObj.transform.localEulerAngles = Vector3.zero;

        hitDetectObj.transform.localScale = Vector3.one;
        warnObj.transform.localScale = new Vector3(.2f, 1, .2f);

        warnObj.layer = 9;
        // Only the hidden cube should register hits, so the warning tile's own collider is
        // removed.
        Destroy(warnObj.GetComponent<Collider>());

        hitDetectObj.GetComponent<Renderer>().material = damageMat;
        warnObj.GetComponent<Renderer>().material = warnMat;
        // The cube keeps its damage material but is never drawn; it serves only as a trigger
        // volume.
        hitDetectObj.GetComponent<MeshRenderer>().enabled = false;
        hitDetector = hitDetectObj.AddComponent<BossSlamHitDetector>();

        hitDetector.damage = damage;
        hitDetector.canHurtPlayer = true;
        hitDetectObj.GetComponent<Collider>().isTrigger = true;

        // Renderer.material returns a per-renderer copy, so the fog changes below affect this tile
        // only.
        warnMatInstanced = warnObj.GetComponent<Renderer>().material;
        fireBalls = warnObj.transform.GetChild(0).GetComponentsInChildren<ParticleSystem>();

        // The tile starts harmless until OnTimer enables the hit detector.
        hitDetectObj.SetActive(false);
    }

    public void TurnOn(float delay, float duration)
    {
        StartCoroutine(OnTimer(delay, duration));
    }

    public void TurnOff()
    {
        hitDetectObj.SetActive(false);
        warnMatInstanced.SetFloat("_FogStart", 0);
        for (int i = 0; i < fireBalls.Length; i++)
        {
            fireBalls[i].Stop();
        }
    }

    IEnumerator OnTimer(float delay, float duration)
    {
        float timeSoFar = 0;

        while (timeSoFar < delay)
        {
            // The factor is doubled, so the ramp peaks halfway through the delay and Lerp clamps
            // for the rest. For example, with delay 2, at 1 second the factor is 1 and _FogStart
            // stays 0.3 until the fire starts.
            warnMatInstanced.SetFloat("_FogStart", Mathf.Lerp(0, .3f, (timeSoFar * 2) / delay));
            timeSoFar += Time.deltaTime;
            yield return null;
        }

        hitDetectObj.SetActive(true);
        for (int i = 0; i < fireBalls.Length; i++)
        {
            fireBalls[i].Play();
        }
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Machine_GroundFire(gameObject);
        }

        yield return new WaitForSeconds(duration);

        hitDetectObj.SetActive(false);
        warnMatInstanced.SetFloat("_FogStart", 0);
        for (int i = 0; i < fireBalls.Length; i++)
        {
            fireBalls[i].Stop();
        }
    }
}
