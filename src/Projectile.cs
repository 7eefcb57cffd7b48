/*
 * A pooled straight-line bullet that Update moves forward until it is marked dead. OnTriggerEnter
 * picks targets by damageEnemies: when hostile it hurts the player and the NugBuddy, and when
 * friendly it hits enemies, bosses, jars, animals and target dummies. Hit marks it dead and either
 * plays the explosion child for explosionDuration seconds or returns it to the pool at once.
 * Initialize restores the graphic and the dead flag on reuse.
 */
using UnityEngine;
using System.Collections;
using DralaVia.Pooling;

public class Projectile : MonoBehaviour, iPoolable
{
	public Material friendlyMat;
	public GameObject graphic;
	public GameObject explosionEffect;
	public float explosionDuration;
	
	public float speed = 0.1f;
	public int damage = 1;
	[HideInInspector]
	public float friendlyDamage = 1;
	[HideInInspector]
	public bool damageEnemies;

	private bool dead;

	private void Update ()
	{
		if (!dead) {
			// speed is treated as a per-frame step at 59 frames per second, so the default 0.1
			// moves about 5.9 units per second regardless of frame rate.
			transform.position += speed * transform.forward * Time.deltaTime * 59f;
		}
	}

	private void OnTriggerEnter (Collider other)
	{
		if (dead)
			return;

		if (!damageEnemies) {
			if (other.gameObject.tag == "Player") {
				int n = other.GetComponent<PlayerController> ().playerNum;
				// A dashing or jumping player takes no damage, and the bullet keeps flying.
				if (!PlayersManagementSystem.instance.GetPlayerController (n).GetIsDashing () && !PlayersManagementSystem.instance.GetPlayerController (n).GetIsJumping ()) {
					if (AudioHQ.instance) {
						AudioHQ.instance.Play_SX_Turret_BulletImpact (PlayersManagementSystem.instance.GetPlayerController (n).gameObject);
					}
					PlayersManagementSystem.instance.GetPlayerManager (n).LoseHealth (damage, null, false);
					Hit ();
				}
			} else if (other.GetComponent<NugBuddy> ()) {
				NugBuddy.Get.LoseHealth (1f);
				Hit ();
			} else if (other.gameObject.tag != "Enemy" && other.gameObject.layer != 18 && other.gameObject.layer != 21 && other.gameObject.layer != 20 && other.GetComponent<PickupObj> () == null && other.GetComponent<EnemyData> () == null) {
				Hit ();
			}
		} else {
			if (other.GetComponentInChildren<EnemyData> () != null) {
				other.GetComponentInChildren<EnemyData> ().DoDamage (friendlyDamage, 0, "Bullet", transform.position, false);
				Hit ();
			}
			else if (other.GetComponent<BossPiece> () != null) {
				other.GetComponent<BossPiece> ().DoDamage (friendlyDamage, 0, "Ranged", false);
				Hit ();
			} else if (other.GetComponent<JarHealth> ()) {
				// Jars and animals are affected without calling Hit, so the bullet continues past
				// them.
				other.GetComponent<JarHealth> ().Smash (true);
			} else if (other.gameObject.GetComponent<AnimalPoof> ()) {
				other.gameObject.GetComponent<AnimalPoof> ().Poof ();
			} else if (other.GetComponent<TargetDummyHit>()) {
				other.GetComponent<TargetDummyHit>().Hit(transform, 100f);
				Hit();
			}
			else if (other.gameObject.tag != "Player" && other.gameObject.layer != 18 && other.gameObject.layer != 21 && other.gameObject.name != "Nugz_Buddy" && !other.isTrigger) {
				Hit ();
			}
		}
	}

	private void Hit ()
	{
		dead = true;
		// A coroutine cannot start on an inactive object, so in that case the bullet goes straight
		// back to the pool.
		if (gameObject.activeInHierarchy && explosionEffect) {
			StartCoroutine (ExplosionEffect ());
		} else {
			ObjectPoolingManager.instance.Destroy (this.gameObject);
		}
	}

	private IEnumerator ExplosionEffect ()
	{
		graphic.SetActive (false);
		explosionEffect.SetActive (true);

		yield return new WaitForSeconds (explosionDuration);

		ObjectPoolingManager.instance.Destroy (this.gameObject);
	}

    public void Initialize()
    {
        graphic.SetActive(true);
        dead = false;

        if (explosionEffect)
        {
            explosionEffect.SetActive(false);
        }
    }

    public void Deactivate()
    {}
}
