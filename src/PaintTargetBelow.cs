/*
 * Each frame, moves this object to the followed projectile's x and z at the fixed height yPos, and
 * pins its rotation to rotationLock when lockRotation is set.
 */
using UnityEngine;

public class PaintTargetBelow : MonoBehaviour
{
    public float yPos;
    public bool lockRotation;
    public GameObject projectileToFollow;
    public Vector3 rotationLock = new Vector3(0, 0, 0);


    void Update()
    {
        transform.position = new Vector3(projectileToFollow.transform.position.x, yPos, projectileToFollow.transform.position.z);

        if (lockRotation)
        {
            transform.eulerAngles = rotationLock;
        }
    }
}
