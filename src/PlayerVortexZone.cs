/*
 * Pulls any collider tagged Player that stays in this trigger toward the zone's centre on the
 * horizontal plane. Each frame's step scales with the player's distance, with zoneSpeed and with
 * frame time.
 */
using UnityEngine;

public class PlayerVortexZone : MonoBehaviour
{
    public float zoneSpeed;
    Vector3 Direction;
    bool reverse;

    void Start ()
    {
    }
    
    public void ChangeDirection()
    {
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
            Direction = transform.position - other.gameObject.transform.position;
            // Zeroing y keeps the pull horizontal, so height differences never lift or sink the
            // player.
            Direction.y = 0;

            other.gameObject.transform.Translate(Direction * Time.deltaTime * zoneSpeed, Space.World);
        }

    }
}
