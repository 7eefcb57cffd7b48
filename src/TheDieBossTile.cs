/*
 * Fires a single spike tile: TurnOn plays the spike sound and triggers Open, then after the delay
 * triggers Spike. The first child is a hit-detection object switched by HurtOn and HurtOff.
 */
using UnityEngine;
using System.Collections;

public class TheDieBossTile : MonoBehaviour
{
	private Animator animator;
	private GameObject hitDetectObj;

	void Awake()
	{
		animator = GetComponent<Animator>();
		hitDetectObj = transform.GetChild(0).gameObject;
	}

	public void HurtOn()
	{
		hitDetectObj.SetActive(true);
	}

	public void HurtOff()
	{
		hitDetectObj.SetActive(false);
	}
	
	public void TurnOn(float delay, float duration)
	{
		StartCoroutine(OnTimer(delay, duration));
	}

	IEnumerator OnTimer(float delay, float duration)
	{
		if (AudioHQ.instance)
		{
			AudioHQ.instance.Play_SX_Boss_Die_Spike(gameObject);
		}

		animator.SetTrigger("Open");
		yield return new WaitForSeconds(delay);
		animator.SetTrigger("Spike");
	}
}
