/*
 * A pooled ability that activates each burst area in turn, waiting InitialDelay first and
 * DelayBetween after each one, then returns itself to the pool once every area has reported
 * completion.
 */
using UnityEngine;
using DralaVia.Pooling;

public class SphereBurstAbility : MonoBehaviour, iPoolable
{
	[HideInInspector] public int completed;
	public GameObject[] Areas = new GameObject[3];
	public float InitialDelay = .1f;
	public float DelayBetween = .25f;

	public void Initialize()
	{
		completed = 0;
		StartCoroutine(Attack());
	}

	public void Setup(int num, float damageRatio)
	{
		for (int i = 0; i < Areas.Length; i++)
		{
			Areas[i].GetComponent<SphereBurstArea>().Setup(num, damageRatio);
		}
	}

	public void Deactivate()
	{

	}

	System.Collections.IEnumerator Attack()
	{
		yield return new WaitForSeconds(InitialDelay);
		for (int i = 0; i < Areas.Length; i++)
		{
			Areas[i].SetActive(true);
			yield return new WaitForSeconds(DelayBetween);
		}

		// Areas increment completed as they finish, and Initialize resets it to zero so a reused
		// instance starts its count fresh.
		while (completed < Areas.Length)
			yield return null;

		ObjectPoolingManager.instance.Destroy(gameObject);
	}
}
