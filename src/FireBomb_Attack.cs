/*
 * A pooled fire patch that emits particles and hurts players in its trigger for Duration seconds.
 * It then stops emitting and damaging, waits one more second and returns itself to the pool. With
 * the default Duration of 3, the object lives about 4 seconds.
 */
using UnityEngine;
using System.Collections;
using DralaVia.Pooling;
using ParticlePlayground;

public class FireBomb_Attack : MonoBehaviour, iPoolable
{
	public PlaygroundParticlesC _Particles;
	public float Duration = 3f;
	private bool canDamage = true;

	public void Initialize ()
	{
		canDamage = true;
		_Particles.Emit (true);

		StartCoroutine (waitStop ());
	}

	public void Deactivate ()
	{
		_Particles.Emit (false);
	}

	private void OnTriggerStay (Collider other)
	{
		if (other.tag == "Player" && canDamage) {
			// OnTriggerStay runs every physics step while the colliders overlap, so damage repeats
			// for as long as the player stays inside.
			PlayersManagementSystem.instance.GetPlayerManager (other.GetComponent<PlayerController> ().playerNum).LoseHealth (1, this.gameObject, false);
		} else if (other.gameObject.GetComponent<NugBuddy> ()) {
			NugBuddy.Get.LoseHealth (1);
		}
	}

	private IEnumerator waitStop ()
	{
		float t = 0f;
		while (t < Duration) {
			yield return null;
			t += Time.deltaTime;
		}

		_Particles.emit = false;
		canDamage = false;

		yield return new WaitForSeconds (1f);
		ObjectPoolingManager.instance.Destroy (this.gameObject);
	}
}
