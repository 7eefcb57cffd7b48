/*
 * Eases the object's local transform toward its parent's origin every frame, then calls a callback
 * once it has arrived. Position, yaw and scale are each eased with Vector3.SmoothDamp over about
 * 0.2 seconds, and scale heads to one third. The loop stops within 0.2 units of the target, and
 * the callback runs after that frame ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyToScreen : MonoBehaviour
{
	/// <summary>
	/// Run it with StartCoroutine; callBack is invoked with no null check, so it must be non-null.
	/// </summary>
	public IEnumerator Fly(System.Action callBack)
	{

		bool canGo = true;


		// Each SmoothDamp call needs its own velocity variable carried across frames, so position,
		// rotation and scale do not disturb each other's easing.
		Vector3 vel = Vector3.zero; //needed for smoothdamp
		Vector3 vel2 = Vector3.zero;
		Vector3 vel3 = Vector3.zero;


		Vector3 goToPos;
		goToPos = Vector3.zero; //go to hp spot

		// Pitch and roll are zeroed up front, so only the y angle is eased toward zero in the
		// loop.
		transform.localEulerAngles = new Vector3 (0, transform.localEulerAngles.y, 0);

		// The zero check skips the loop entirely if the object already sits at its parent's
		// origin.
		while (canGo && transform.localPosition != Vector3.zero)
		{
			transform.localPosition = Vector3.SmoothDamp (transform.localPosition, goToPos, ref vel, 0.2f); //from current destination from f distance in x time
			transform.localEulerAngles = Vector3.SmoothDamp (new Vector3(0, transform.localEulerAngles.y, 0), Vector3.zero, ref vel2, 0.2f); //upwards
			transform.localScale =  Vector3.SmoothDamp (transform.localScale, Vector3.one/3, ref vel3, 0.2f); 

			// SmoothDamp only approaches the target gradually, so this 0.2 threshold is what ends
			// the loop.
			if (Vector3.Distance (transform.localPosition, goToPos) < 0.2f)
			{
				canGo = false;
			}

			yield return null;
		}
		yield return new WaitForEndOfFrame ();
		callBack ();
	}
}
