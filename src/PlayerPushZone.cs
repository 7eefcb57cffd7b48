/*
 * Pushes any collider tagged Player that stays in this trigger along a fixed world direction, at
 * zoneSpeed units per second. ChangeDirection toggles that direction between the zone's local
 * forward and back.
 */
using UnityEngine;

public class PlayerPushZone : MonoBehaviour
{
    public float zoneSpeed;
    Vector3 Direction;
    bool reverse;
    
	void Start ()
    {
        Direction = transform.TransformDirection(Vector3.forward);
	}
    
    public void ChangeDirection()
    {
        // Direction is sampled here and in Start, so rotating the zone later has no effect until
        // the next toggle.
        if (reverse)
        {
            Direction = transform.TransformDirection(Vector3.forward);
            reverse = false;
        }
        else
        {
            Direction = transform.TransformDirection(Vector3.back);
            reverse = true;
        }            
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            other.gameObject.transform.Translate(Direction * Time.deltaTime * zoneSpeed, Space.World);
        }
    }
}
