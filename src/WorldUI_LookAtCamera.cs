/*
 * Turns a world-space UI element toward the main camera every LateUpdate. Passive elements look
 * straight at the camera and can be flipped 180 degrees. Other elements face along the
 * camera-to-object direction. Charge elements skip that direction and use a fixed 90, 30, 0 euler
 * rotation instead.
 */
using UnityEngine;

public class WorldUI_LookAtCamera : MonoBehaviour 
{
	public bool isCharge;
    public bool isPassive;
    public bool flip;
	void LateUpdate()
	{
        if (isPassive)
        {
            transform.LookAt(Camera.main.transform);
            if (flip)
            {
                transform.Rotate(new Vector3(0, 180, 0));
            }
        }
        else
        {
            // This faces away from the camera, which is the direction a world-space canvas needs
            // to read correctly.
            transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
            if (isCharge)
            {
                Vector3 rot = transform.eulerAngles;
                rot.x = 90;
                rot.y = 30;
                rot.z = 0;
                transform.eulerAngles = rot;
            }
        }
	}
}
