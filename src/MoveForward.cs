using UnityEngine;

/// <summary>
/// Moves the object straight ahead while enabled (a launched shock sphere).
/// </summary>
public class MoveForward : MonoBehaviour
{
	public float speed = 5f;

	void Update()
	{
		// Speed is in units per second, along whatever way the object faces.
		transform.position += transform.forward * speed * Time.deltaTime;
	}
}
