/*
 * Bursts the child rigidbodies out with an explosion force from this object's position and later
 * puts them back where they first sat. Setup records each piece's local position and rotation
 * once, and Initialize and Deactivate both use those arrays, matched by index.
 */
using UnityEngine;

/// <summary>
/// Debris pieces (its child rigidbodies) that burst out when initialized and go back in place when deactivated.
/// </summary>
public class ShrapnelObj : MonoBehaviour
{
	public float force = 300f;
	public float radius = 5f;

	private Rigidbody[] pieces;
	private Vector3[] startPositions;
	private Quaternion[] startRotations;

	void Awake()
	{
		Setup();
	}

	//Remembers where the pieces sit
	private void Setup()
	{
		// Runs only once; because Initialize also calls it, Initialize works even if it comes
		// before Awake.
		if (pieces != null)
			return;

		// The true flag also collects pieces that are inactive.
		pieces = GetComponentsInChildren<Rigidbody>(true);
		startPositions = new Vector3[pieces.Length];
		startRotations = new Quaternion[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			startPositions[i] = pieces[i].transform.localPosition;
			startRotations[i] = pieces[i].transform.localRotation;
		}
	}

	public void Initialize()
	{
		Setup();

		for (int i = 0; i < pieces.Length; i++)
		{
			pieces[i].gameObject.SetActive(true);
			pieces[i].isKinematic = false;
			pieces[i].AddExplosionForce(force, transform.position, radius);
		}
	}

	public void Deactivate()
	{
		if (pieces == null)
			return;

		for (int i = 0; i < pieces.Length; i++)
		{
			// Velocities are cleared so the next burst starts from rest.
			pieces[i].velocity = Vector3.zero;
			pieces[i].angularVelocity = Vector3.zero;
			pieces[i].isKinematic = true;
			pieces[i].transform.localPosition = startPositions[i];
			pieces[i].transform.localRotation = startRotations[i];
		}
	}
}
