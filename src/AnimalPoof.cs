using UnityEngine;

/// <summary>
/// Ambient wildlife: a blast or a shot makes it vanish in a puff.
/// </summary>
public class AnimalPoof : MonoBehaviour
{
	public GameObject poofEffect;

	public void Poof()
	{
		// The effect is optional; the animal is removed either way.
		if (poofEffect)
			Instantiate(poofEffect, transform.position, Quaternion.identity);

		Destroy(gameObject);
	}
}
