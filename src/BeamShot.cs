/*
 * Fires a timed beam: the endpoint moves along local x, spline node 3 of both particle systems
 * follows its world position, and emission runs for BeamTimer seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ParticlePlayground;

public class BeamShot : MonoBehaviour {

    public GameObject _Endpoint;
    public PlaygroundParticlesC _Main;
    public PlaygroundParticlesC _Sub;

    public float BeamTimer = 0.5f;

    public void Fire(float endpoint)
    {
        _Endpoint.transform.localPosition = new Vector3(endpoint, 0, 0);

        var nodingPoint = _Endpoint.transform.position;

        _Main.splines[0].transformNodes[3].SetPosition(nodingPoint);
        _Sub.splines[0].transformNodes[3].SetPosition(nodingPoint);

        _Main.emit = true;
        _Sub.emit = true;

        // Each call starts a separate timer, so an earlier timer can stop emission of a later
        // shot.
        StartCoroutine(waitReload());
    }

    IEnumerator waitReload()
    {
        yield return new WaitForSeconds(BeamTimer);
        _Main.emit = false;
        _Sub.emit = false;
    }
}
