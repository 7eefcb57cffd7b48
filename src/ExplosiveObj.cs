/*
 * A bomb that glows and then explodes. Non-trap bombs start Glow in Initialize, while traps start
 * it on their first collision. Glow ramps the emission colour over 1.5 seconds, and then Explode
 * spawns a pooled fire or explosion prefab, copies the damage flags onto explosion prefabs and
 * returns the bomb to the pool. Awake caches the material and its starting colours so Deactivate
 * can restore them for reuse.
 */
using UnityEngine;
using System.Collections;
using ParticlePlayground;
using DralaVia.Pooling;

public class ExplosiveObj : MonoBehaviour, iPoolable
{
	public bool canHurtEnemies;
	public bool isBoss;
	public bool isFire;
	public bool isTrap;
	public bool justSpawned;
	private bool hasStarted;
	[HideInInspector]
	public bool canHurtPlayer = true;
	private Material m;
	private Color c;
	private Color c2;
	private Color baseC;
	private Color baseC2;

	private void Awake ()
	{
		// Renderer.material gives this renderer its own material instance, so colour changes here
		// do not affect other bombs.
		m = GetComponent<Renderer> ().material;
		c = m.color;
		baseC = c;
		c2 = m.GetColor("_EmissionColor");
		baseC2 = c2;
	}

	public void Initialize ()
	{
		if (!isTrap) {
			StartCoroutine (Glow ());
		}

		if (canHurtEnemies) {
			// WaitNew keeps justSpawned true for 0.1 seconds.
			justSpawned = true;
			StartCoroutine (WaitNew ());
		}
	}

	public void Deactivate ()
	{
		c = baseC;
		m.SetColor ("_EmissionColor", baseC2);
		c2 = baseC2;

		GetComponent<Rigidbody> ().velocity = Vector3.zero;
	}

	private IEnumerator Glow ()
	{
		if (AudioHQ.instance) {
			AudioHQ.instance.Play_SX_Turret_Gray_BombAttack (this.gameObject);
		}

		float t = 0f;
		float t2 = 0f;
		float glowTime = 1.5f;

		// Both timers advance by the same delta, so the emission RGB rises toward 1.5 in step. At
		// 60 frames per second about 90 frames pass before the loop ends.
		while (t < glowTime && t2 < glowTime) {
			t += Time.deltaTime;
			t2 += Time.deltaTime;

			c.r = t;
			c2.r = t2;
			c2.g = t2;
			c2.b = t2;
			m.SetColor ("_EmissionColor", c2);

			// Snapping to 1.5 once within 0.01 ends the loop a frame early instead of waiting for
			// the next delta to pass the limit.
			if (1.5f - t < 0.01f) {
				t = 1.5f;
			}

			if (1.5f - t2 < 0.01f) {
				t2 = 1.5f;
			}

			yield return null;
		}

		Explode ();
	}

	private void Explode ()
	{
		if (isFire) {
			GameObject fireAttack = Resources.Load ("Projectiles/FireBomb_Attack") as GameObject;
			// The fire attack is placed at ground height y 0, while the explosions below spawn at
			// y 1.
			ObjectPoolingManager.instance.Instantiate (fireAttack, new Vector3 (transform.position.x, 0f, transform.position.z), Quaternion.identity);
		} else if (!isBoss) {
			GameObject attack = Resources.Load ("Projectiles/Explosion_Small") as GameObject;
			GameObject eAttack = ObjectPoolingManager.instance.Instantiate (attack, new Vector3 (transform.position.x, 1, transform.position.z), Quaternion.identity);
			eAttack.GetComponent<ExplosiveAttack> ().canHurtEnemies = canHurtEnemies;
			eAttack.GetComponent<ExplosiveAttack> ().canHurtPlayer = canHurtPlayer;
		} else if (isBoss) {
			GameObject attack = Resources.Load ("Projectiles/Explosion_Big") as GameObject;
			GameObject eAttack = ObjectPoolingManager.instance.Instantiate (attack, new Vector3 (transform.position.x, 1, transform.position.z), Quaternion.identity);
			eAttack.GetComponent<ExplosiveAttack> ().canHurtEnemies = canHurtEnemies;
			eAttack.GetComponent<ExplosiveAttack> ().canHurtPlayer = canHurtPlayer;
		}
			
		ObjectPoolingManager.instance.Destroy (this.gameObject);
	}

	private IEnumerator WaitNew ()
	{
		yield return new WaitForSeconds (0.1f);
		justSpawned = false;
	}

	private void OnCollisionEnter (Collision col)
	{
		// hasStarted lets only the first collision start Glow.
		if (!hasStarted) {
			StartCoroutine (Glow ());
			hasStarted = true;
		}
	}
}
