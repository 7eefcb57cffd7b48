/*
 * Runs one pooled explosion. Initialize resets per-use state and shakes the camera and rumbles the
 * controller using the distance to player 0. It also scales damage by difficulty, fires both
 * particle systems at a shared random rotation, plays a sound and starts OnTimer. The trigger
 * collider is live for only about 0.05 seconds. In that window OnTriggerEnter can hurt the player
 * once and each enemy or boss at most once, tracked through enemiesAttacked. OnTimer then waits
 * ExplosionTime, clears the list and calls Deactivate, which stops the particles and hides the
 * object unless dontDisable is set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DralaVia.Pooling;
using ParticlePlayground;

public class ExplosiveAttack : MonoBehaviour, iPoolable
{
	public float ExplosionTime = 1f;
	public float baseDamage = 4f;
	public bool canHurtEnemies;
	public bool canHurtPlayer = true;
	public bool dontDisable;
	public PlaygroundParticlesC _One;
	public PlaygroundParticlesC _Two;
	public AudioType audioType;
	/// <summary>
	/// Holds the objects already damaged by this explosion. It is created in Initialize, so it is
	/// null until then, and EndAttack clears it.
	/// </summary>
	private List<GameObject> enemiesAttacked;

	private void Awake ()
	{
	}

	public void Initialize ()
	{
		canHurtPlayer = true;
		enemiesAttacked = new List<GameObject> ();
		GetComponent<Collider> ().enabled = true;

		CameraController.Get.ShakeScreenFalloff (0.1f, 10f, 0.2f, Vector3.Distance (PlayersManagementSystem.instance.GetPlayerController (0).transform.position, transform.position));
		ControllerRumble.Get.AddRumble (0.1f, new Vector2 (0.5f, 0.5f), 0, Vector3.Distance (PlayersManagementSystem.instance.GetPlayerController (0).transform.position, transform.position));

		// This overwrites any inspector value on each use. The difficulty enum is read as an int,
		// so a value of 2 gives 35 + 21 = 56.
		baseDamage = 35 + 10.5f * (int)PlayerData.PlayerDataManager._CurrentDifficulty;

		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
		// The int overload of Range excludes its maximum, so r is a whole number from -35 to 14
		// degrees. It is set as both min and max, so the two particle systems share one fixed
		// rotation.
		float r = UnityEngine.Random.Range (-35, 15);

		_One.initialRotationMin = r;
		_One.initialRotationMax = r;
		_Two.initialRotationMin = r;
		_Two.initialRotationMax = r;
		_One.Emit (true);
		_Two.Emit (true);

		if (AudioHQ.instance) {
			switch (audioType) {
			default:
				AudioHQ.instance.Play_SX_Hostile_Bomb_Explode (this.gameObject);
				break;
			case AudioType.Skitterbot:
				AudioHQ.instance.Play_SX_Skitterbot_Mortar_Explosion (this.gameObject);
				break;
			}
		}

		StartAttack (ExplosionTime);
	}

	public void Deactivate ()
	{
		_One.Emit (false);
		_Two.Emit (false);
		GetComponent<Collider> ().enabled = false;
		EndAttack ();
		if (!dontDisable) {
			this.gameObject.SetActive (false);
		}
	}

	public void EndAttack ()
	{
		if (enemiesAttacked != null) {
			enemiesAttacked.Clear ();
		}
	}

	public void StartAttack (float onTime)
	{
		StartCoroutine (OnTimer (onTime));
	}

	private void OnTriggerEnter (Collider other)
	{
		if (canHurtPlayer && other.tag == "Player") {
			int n = other.GetComponent<PlayerController> ().playerNum;

			Vector3 p = new Vector3 (transform.position.x, .5f, transform.position.z);
			Vector3 d = new Vector3 (PlayersManagementSystem.instance.GetPlayerController (n).transform.position.x, .5f, PlayersManagementSystem.instance.GetPlayerController (n).transform.position.z);

			// no damage when a collider on layer 9 blocks the line to the player.
			if (Physics.Raycast (p, d - p, Vector3.Distance (d, p), 1 << 9, QueryTriggerInteraction.Ignore)) {
				return;
			}

			PlayersManagementSystem.instance.GetPlayerManager (n).LoseHealth (1, null, false);
			// A player takes damage at most once per explosion, because the flag is reset only in
			// Initialize.
			canHurtPlayer = false;
		}
		// hit nug
		else if (other.GetComponent<NugBuddy> ()) {
			NugBuddy.Get.LoseHealth (1f);
			// Hitting the NugBuddy also stops this explosion from hurting the player afterwards.
			// This branch does not exclude the enemy checks below, which still run for the same
			// collider.
			canHurtPlayer = false;
		}

		var eData    = other.GetComponent<EnemyData> ();
		var eMover   = other.GetComponent<EnemyMover> ();
		var boss     = other.GetComponent<BossPiece> ();
		var position = other.transform.position;
		// Moving the target to player 0's height keeps the knockback direction passed to DoDamage
		// close to horizontal.
		position.y = PlayersManagementSystem.instance.GetPlayerController (0).gameObject.transform.position.y;

		if (eData && canHurtEnemies) {
			if (SearchEnemyList (other.gameObject)) return;
			enemiesAttacked.Add (other.gameObject);
			eData.DoDamage(baseDamage, 0, "AOE", (position - this.transform.position).normalized, 0f, 0f, this.transform.position, false);

			if (eData.gameObject.GetComponent<ChargeEnemyAttack> ()) {
				eData.gameObject.GetComponent<ChargeEnemyAttack> ().interruptAttack = true;
			} else if (eData.gameObject.GetComponent<AutomatonEnemyAttack> ()) {
				eData.gameObject.GetComponent<AutomatonEnemyAttack> ().interruptAttack = true;
			} else if (eData.gameObject.GetComponent<InfectedEnemyAttackController> ()) {
				eData.gameObject.GetComponent<InfectedEnemyAttackController> ().interruptAttack = true;
			}
		} else if (boss && canHurtEnemies) {
			// The boss is tracked by its bossData object, so several BossPiece colliders of one
			// boss share a single hit.
			if (SearchEnemyList (boss.bossData.gameObject))
				return;
			enemiesAttacked.Add (boss.bossData.gameObject);
			boss.DoDamage (baseDamage, 0, "Explosive", false);
			if (!boss.isInvincible)
				CameraController.Get.swordShake = true;
		} else if (other.gameObject.GetComponent<JarHealth> ()) {
			other.gameObject.GetComponent<JarHealth> ().Smash (true);
		} else if (other.gameObject.GetComponent<AnimalPoof> ()) {
			other.gameObject.GetComponent<AnimalPoof> ().Poof ();
		} else if (other.gameObject.layer == 15) {
			// Objects on layer 15 are pushed with force 500 from a point 2 units below the blast
			// centre, within radius 1.5, which lifts them upward.
			other.gameObject.GetComponent<Rigidbody> ().AddExplosionForce (500f, transform.position - Vector3.up * 2f, 1.5f);
		}
	}

	private bool SearchEnemyList (GameObject enemy)
	{
		// This is a linear scan by reference, and the list holds one entry per distinct target
		// hit.
		foreach (GameObject obj in enemiesAttacked) {
			if (obj == enemy) {
				return true;
			}
		}
		return false;
	}

	private IEnumerator OnTimer (float onTime)
	{
		yield return new WaitForSeconds (0.05f);
		// Turning the collider off after 0.05 seconds limits hits to targets already overlapping
		// or entering right after the blast.
		GetComponent<Collider> ().enabled = false;
		yield return new WaitForSeconds (onTime);
		EndAttack ();
		Deactivate ();
		if (!dontDisable) {
			this.gameObject.SetActive (false);
		}
	}

	public enum AudioType
	{
		Default,
		Skitterbot
	}
}
