/*
 * Draws a beam forward from this object, shortened to the first wall-mask hit within 50 units,
 * with trigger colliders included.
 */
using UnityEngine;

public class LaserSight : MonoBehaviour {

    private int wallLayer;
    private LineRenderer lr;

    void Awake () {
        wallLayer = 512;
        lr = GetComponent<LineRenderer>();
    }

    void Update () {

        float length = 50.0f;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, 50.0f, wallLayer, QueryTriggerInteraction.Collide)) {
            length = hit.distance;
        }

        lr.SetPosition(1, new Vector3(0f, 0f, length));
    }

    void OnDisable() {
        // Collapses the beam to zero length while disabled.
        lr.SetPosition(1, Vector3.zero);
    }
}
