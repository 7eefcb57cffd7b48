using UnityEngine;

/// <summary>
/// The chain lightning drawn between two shocked enemies, for a short time.
/// </summary>
public class LightningShock : MonoBehaviour
{
	public Transform point1;
	public Transform point2;
	public float lifeTime = 0.5f;

	private LineRenderer line;

	void Start()
	{
		line = GetComponent<LineRenderer>();
		Destroy(gameObject, lifeTime);
	}

	void Update()
	{
		// Either end can be destroyed before lifeTime runs out. The line then stays where it was
		// last drawn.
		if (line == null || point1 == null || point2 == null)
			return;

		line.SetPosition(0, point1.position);
		line.SetPosition(1, point2.position);
	}
}
