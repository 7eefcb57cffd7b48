/*
 * One burst area: on enable it shows its sprite, waits TimeBeforeCollision, activates its collider
 * and visual, then after 1.5 seconds disables itself and adds to the ability's completed count.
 */
using UnityEngine;

public class SphereBurstArea : MonoBehaviour
{
	public SphereBurstAbility Ability;
	public GameObject Col;
	public GameObject Visual;
	public float TimeBeforeCollision;
	SpriteRenderer r;

	void Awake()
	{
		r = GetComponent<SpriteRenderer>();
	}

	public void Setup(int num, float damageRatio)
	{
		Col.GetComponent<SphereBurstCollider>().Setup(num, damageRatio);
	}

	void OnEnable()
	{
		StartCoroutine(WaitAttack());
	}

	void OnDisable()
	{
		Visual.SetActive(false);
	}

	/// <summary>
	/// The collider calls this when its attack ends; it hides only the sprite, because the visual
	/// is hidden when this area is disabled.
	/// </summary>
	public void Completed()
	{
		r.enabled = false;
	}

	System.Collections.IEnumerator WaitAttack()
	{
		r.enabled = true;
		yield return new WaitForSeconds(TimeBeforeCollision);
		Col.SetActive(true);
		Visual.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		gameObject.SetActive(false);

		Ability.completed++;
	}
}
