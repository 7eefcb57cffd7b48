/*
 * Sets this object's yaw to Rotation minus the matched object's yaw, on enable and every frame,
 * with zero pitch and roll.
 */
using UnityEngine;

public class LaserNugMatchRotation : MonoBehaviour {

    public Transform matchedObj;
    public float Rotation;

    private void OnEnable() {
        this.transform.rotation = Quaternion.Euler(0, Rotation - matchedObj.eulerAngles.y, 0);
    }

    private void Update() {
        this.transform.rotation = Quaternion.Euler(0, Rotation - matchedObj.eulerAngles.y, 0);
    }
}
