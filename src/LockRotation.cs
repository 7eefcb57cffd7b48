using UnityEngine;

//Keeps an object's world rotation fixed whatever its parent does (e.g. a map icon on a player);
//the overlay map option turns its yaw so it stays upright on the map.
public class LockRotation : MonoBehaviour
{
    Vector3 lockedEuler;

    void Awake()
    {
        // The world rotation at Awake is the one kept. LateUpdate reapplies it after parents have
        // moved this frame.
        lockedEuler = transform.eulerAngles;
    }

    void LateUpdate()
    {
        transform.rotation = Quaternion.Euler(lockedEuler);
    }

    public void OverlayMapRotate(float yaw)
    {
        lockedEuler.y = yaw;
        transform.rotation = Quaternion.Euler(lockedEuler);
    }
}
