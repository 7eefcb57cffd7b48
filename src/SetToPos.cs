/*
 * Each frame, copies the target's world position onto this object and replaces any axis whose
 * override flag is set with that axis's fixed value. Nothing moves while target is null.
 */
using UnityEngine;
using UI;

public class SetToPos : MonoBehaviour
{
    public GameObject target;

    //Overrides
    public bool overrideX = false;
    public bool overrideY = false;
    public bool overrideZ = false;
    public float overridePosX = 0;
    public float overridePosY = 0;
    public float overridePosZ = 0;

    void Update()
    {
        if (target == null)
        {
            return;
        }
        Vector3 pos = target.transform.position;
        if (overrideX)
        {
            pos.x = overridePosX;
        }
        if (overrideY)
        {
            pos.y = overridePosY;
        }
        if (overrideZ)
        {
            pos.z = overridePosZ;
        }
        transform.position = pos;
    }
}
