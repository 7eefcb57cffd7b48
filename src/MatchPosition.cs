/*
 * Copies matchedObj's world position onto this object when it is enabled and after each frame's
 * updates.
 */
using UnityEngine;

public class MatchPosition : MonoBehaviour
{
	public Transform matchedObj;

	void OnEnable()
	{
		transform.position = matchedObj.position;
	}

	void LateUpdate()
	{
		transform.position = matchedObj.position;
	}
}
