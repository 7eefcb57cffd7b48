/*
 * Places this object as a shared focus point for two players. When one player is dead it snaps to
 * the other; otherwise it takes their ground-plane midpoint, shifts it along the flattened camera
 * forward, and when the players are far apart leans toward target1 and pulls back. Tuning values
 * come from mainCam, which must be assigned.
 */
using UnityEngine;

public class BetweenPos : MonoBehaviour
{
	public PlayerController target1;
	public PlayerController target2;

	private Vector3 pos;
	private Vector3 tar1;
	private Vector3 tar2;

	[HideInInspector]
	public float distance;

	[HideInInspector]
	public CameraController mainCam;

	void Update()
	{
		if (target1.isAlive == false)
		{
			transform.position = target2.transform.position;
		}
		else if (target2.isAlive == false)
		{
			transform.position = target1.transform.position;
		}
		else
		{
			Vector3 camForward = Camera.main.transform.forward;
			Vector3 camRight = Camera.main.transform.right;

			// Dropping y keeps camera pitch out of the offset, and normalizing restores unit
			// length.
			camForward.y = 0f;
			camRight.y = 0f;

			camForward = Vector3.Normalize(camForward);
			camRight = Vector3.Normalize(camRight);

			tar1 = target1.transform.position;
			tar2 = target2.transform.position;
			tar1.y = 0f;
			tar2.y = 0f;

			pos = (tar1 - tar2);

			distance = pos.magnitude;
			// Players sharing x and z give a distance of zero, so this yields NaN, which the check
			// at the end handles.
			pos = pos / distance;

			pos = target2.transform.position + (pos * distance * 0.5f);

			Vector3 aim1 = tar2 - tar1;
			Vector3 aim2 = tar1 - tar2;

			// aim2 is aim1 reversed, so the two dots differ only in sign.
			float dot1 = Vector3.Dot(camForward, aim1);
			float dot2 = Vector3.Dot(camForward, aim2);

			if (dot1 < dot2)
			{
				pos = pos - (camForward * mainCam.coopForwardDirCurve.Evaluate(Mathf.Abs(dot1) / mainCam.maxCoopDistance) * mainCam.maxCoopDistance);
			}
			else
			{
				pos = pos - (camForward * mainCam.coopForwardDirCurve.Evaluate(Mathf.Abs(dot2) / mainCam.maxCoopDistance) * mainCam.maxCoopDistance);
			}

			if (aim1.magnitude > 10.0f)
			{
				// Only separation beyond 10 units drives these curves, so 14 apart with
				// distanceFromTarget 8 evaluates at 0.5.
				pos = Vector3.Lerp(pos, target1.transform.position, mainCam.coopPlayer1FavorCurve.Evaluate((aim1.magnitude - 10.0f) / mainCam.distanceFromTarget));
				pos = pos - mainCam.transform.forward * (mainCam.coopZoomCurve.Evaluate((aim1.magnitude - 10.0f) / mainCam.distanceFromTarget) * 5.0f);
			}
			// When no midpoint could be computed, this falls back to target1.
			if (distance > 0.0f)
			{
				transform.position = pos;
			}
			else
			{
				transform.position = target1.transform.position;
			}
		}
	}
}
