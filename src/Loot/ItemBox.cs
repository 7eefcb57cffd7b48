/*
 * Runs a pooled loot chest. Initialize pushes it down with force and shows dust once it lands.
 * Open breaks the chest: it detaches the support and lock pieces, makes them physical and flings
 * them with random force, then fires the hit animation and particles. A coroutine then spawns
 * treasure after a quarter second and later swaps to the bottom collider. The opened flag lets
 * Open act only once, and the trigger reads it to stop offering interaction.
 */
using System.Collections;
using System.Collections.Generic;
using DralaVia.Pooling;
using PlayerData;
using UI;
using UnityEngine;
using ParticlePlayground;

namespace Loot
{
	public class ItemBox : MonoBehaviour, iPoolable
	{
		public enum BoxType
		{
			Normal,
			Boss
		}

		public BoxType _BoxType;

		/// <summary>
		/// Multiplied by Vector3.down and applied in a single AddForce call in Initialize.
		/// </summary>
		public float force = 5000f;

		public GameObject support;
		public GameObject Lock;
		public GameObject Weapon;

		public BoxCollider _BottomCollider;
		public BoxCollider _TopCollider;

		public GameObject TriggerCollider;
		public GameObject _DustParticle;

		public PlaygroundParticlesC[] openParticles;

		Vector3 directionOne;
		Vector3 directionTwo;

		public Spin _ChestEmblem;
		/// <summary>
		/// Set by Open and read by ItemBoxTrigger to stop further opening.
		/// </summary>
		[HideInInspector]
		public bool opened;

		#region Public Methods
		public void Initialize ()
		{
			// A box without a Rigidbody skips both the push and the dust wait.
			if (GetComponent<Rigidbody> ()) 
			{
				GetComponent<Rigidbody> ().AddForce (Vector3.down*force); //box in arena needs force 
				StartCoroutine (waitDust ());
			}
		}

		public void Deactivate ()
		{

		}

		public void Open ()
		{
			if (!opened)
			{
				//Spawn gun no matter what, but let it be inactive based on Boss Status
				if (_BoxType == BoxType.Boss &&  PlayerDataManager._CurrentDifficulty == PlayerDataManager.DifficultyTypes.Satanic)
				{
					// A boss chest on Satanic difficulty hides its weapon object; on any other
					// difficulty the weapon's WeaponSwapObj is flagged as a boss weapon.
					Weapon.SetActive (false);
				}
				else if(_BoxType == BoxType.Boss)
				{
					Weapon.GetComponent<WeaponSwapObj>().isBoss = true;
				}

				AudioHQ.instance.Play_SX_Lootchest_Open (gameObject);
				PlayerDataManager.instance.Analytics.AddChest ();

				if (_ChestEmblem != null)
				{
					_ChestEmblem.enabled = false;
				}

				opened = true;
				TriggerCollider.SetActive (false);
				// Unparenting the support and lock lets them move on their own once they are no
				// longer kinematic.
				support.gameObject.transform.parent = null;
				Lock.gameObject.transform.parent = null;
				support.GetComponent<Rigidbody> ().isKinematic = false;
				Lock.GetComponent<Rigidbody> ().isKinematic = false;

				// Random.Range with ints excludes the upper bound, so each component is 200 to 299
				// and both pieces are pushed toward positive x, y and z.
				directionOne = new Vector3 (Random.Range(200, 300),Random.Range(200, 300),Random.Range(200, 300));
				directionTwo = new Vector3 (Random.Range(200, 300),Random.Range(200, 300),Random.Range(200, 300));

				support.GetComponent<Rigidbody> ().AddForce(directionOne);
				support.GetComponent<BoxCollider> ().enabled = true;

				Lock.GetComponent<Rigidbody> ().AddForce(directionTwo);
				Lock.GetComponent<BoxCollider> ().enabled = true;

				GetComponent<Animator> ().SetTrigger ("isHit");
			
				//play particles
				for(int i = 0; i < openParticles.Length; i++)
					openParticles[i].Emit (true);

				// Loot is spawned from the coroutine, after the animation and particles have
				// started.
				StartCoroutine (waitColliderSwap ());
			}
		}

		IEnumerator waitColliderSwap ()
		{
			// Timing: treasure spawns 0.25 seconds after opening, and the collider swap follows
			// 0.5 seconds later, 0.75 seconds in total.
			yield return new WaitForSeconds (0.25f);
			// Spawn Loot
			switch(_BoxType)
			{
				case BoxType.Normal:
					LootManager.SpawnPickupTreasure(transform, false, PlayerDataManager._CurrentDifficulty);
					break;
				case BoxType.Boss:
					LootManager.SpawnPickupTreasure(transform, true, PlayerDataManager._CurrentDifficulty);
					break;
			}

			yield return new WaitForSeconds (0.5f);
			// The box's main collider is replaced by _BottomCollider.
			GetComponent<BoxCollider> ().enabled = false;
			_BottomCollider.enabled = true;
		}


		IEnumerator waitDust ()
		{
			// Polls every frame until the box drops to world height 0.075; if it never gets that
			// low, the dust never appears.
			while (transform.position.y > 0.075f)
				yield return null;

			_DustParticle.SetActive (true);
		}
		#endregion

	}
}
