/*
 * Makes a projector flicker by swinging its far clip plane and field of view around their starting
 * values, once the lightUp coroutine's wait has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlickerProjector : MonoBehaviour
{
    public float fcpAmount, fovAmount;
    Projector proj;public float flickerRate;
    float FCP, FOV;
    bool setUp;
    void Awake()
    {
        proj = GetComponent<Projector>();
        FCP = proj.farClipPlane;
        FOV = proj.fieldOfView;
        StartCoroutine(lightUp());
    }

    void Update()
    {
        if (setUp)
        {
            // PingPong(Time.time * flickerRate, 1) goes 0 to 1 and back every 2 / flickerRate
            // seconds; for example, FCP 10 with fcpAmount 2 swings between 8 and 12.
            proj.farClipPlane = Mathf.Lerp(FCP - fcpAmount, FCP + fcpAmount, Mathf.PingPong(Time.time * flickerRate, 1));
            proj.fieldOfView = Mathf.Lerp(FOV - fovAmount, FOV + fovAmount, Mathf.PingPong(Time.time * flickerRate, 1));
        }
    }

    IEnumerator lightUp()
    {
        yield return new WaitForSeconds(Random.Range(0, 1));
        setUp = true;
    }
}
