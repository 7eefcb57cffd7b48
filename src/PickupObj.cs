/*
 * Runs a pooled health or shield pickup that is tossed out, becomes collectible after a short
 * delay, and on collection flies a visual to a screen spot while crediting the player. Awake picks
 * a random pickup of the flagged type, sets its mesh and records FlyObj's local pose. Initialize
 * launches the body and starts waitGrab, which gates touch pickup through canGo and smashing
 * through canSmash. PickUp checks the player's cap, hides the pickup, shows shards, applies the
 * heal or shield, and hands FlyObj to FlyToScreen, whose callback returns FlyObj to this object.
 */
using System.Collections;
using System.Collections.Generic;
using DralaVia.Pooling;
using Pickups;
using UnityEngine;

public class PickupObj : MonoBehaviour, iPoolable
{
	public bool isHealth;
	/// <summary>
	/// One of isHealth or isShield has to be set for Awake to pick a pickup; isHealth wins if both
	/// are set.
	/// </summary>
	public bool isShield;

	public GameObject FlyObj;
	public GameObject[] ToTurnOff;
	public GameObject Shards;

	public Mesh[] _Meshes;
	public MeshFilter _MeshFilter;

	/// <summary>
	/// canGo gates pickup by touch and canSmash gates Smash; waitGrab sets both.
	/// </summary>
	bool canGo = true;
	Pickup _Pickup;
	Rigidbody rBody;
	/// <summary>
	/// Set by any contact with layer 9 or a player; waitGrab waits on it before allowing touch
	/// pickup.
	/// </summary>
	bool hasCollided;
	bool canSmash = false;

	//store original HP pos, and  rot
	Vector3 startPos;
	Vector3 startRot;
	Vector3 startScale;

	#region Unity Methods
	void Awake ()
	{
		if (isHealth)
			_Pickup = PickupManager.GetRandomPickup (Pickup.PickupType.Health);
		else if (isShield)
			_Pickup = PickupManager.GetRandomPickup (Pickup.PickupType.Shield);
	
		if (_MeshFilter != null)
			_MeshFilter.mesh = _Meshes [(int)_Pickup.Type];

		// FlyObj's local pose is captured once so the fly callback can restore it after every
		// collection.
		startPos = FlyObj.transform.localPosition;
		startRot = FlyObj.transform.localRotation.eulerAngles;
		startScale = FlyObj.transform.localScale;


	}
	#endregion

	#region Public Methods

	public void Initialize ()
	{
		canGo = true;
		hasCollided = false;
		canSmash = false;

		// X and Z lie between -3 and 0 and Y is 2, all scaled by 675, so the pickup always arcs
		// upward toward negative x and z.
		GetComponent<Rigidbody> ().AddForce (new Vector3 (Random.Range (-3f, 0), 2, Random.Range (-3f, 0)) * 675f);
		StartCoroutine (waitGrab ());
	}
		

	public void Deactivate ()
	{
		// Stops waitGrab and any fly coroutine, since both are started on this component.
		StopAllCoroutines ();
		GetComponent<Rigidbody> ().velocity = Vector3.zero;
		// Physics, shards, FlyObj, hidden parts and the collider are reset to the state they had
		// before PickUp changed them.
		GetComponent<Rigidbody> ().isKinematic = false;
		Shards.GetComponent<ShrapnelObj> ().Deactivate ();
		Shards.SetActive (false);
		FlyObj.SetActive (true);

		for (int i = 0; i < ToTurnOff.Length; ++i)
			ToTurnOff [i].SetActive (true);

		GetComponent<BoxCollider> ().enabled = true;
	}

	public void Smash (int playerNum)
	{
		if (canSmash)
		{
			// && binds tighter than ||, so a non-shield pickup needs Health below HealthMax and a
			// shield pickup needs Shield below 6.
			if (!isShield && PlayersManagementSystem.instance.GetPlayerManager (playerNum).Health < PlayersManagementSystem.instance.GetPlayerManager (playerNum).HealthMax 
				|| isShield && PlayersManagementSystem.instance.GetPlayerManager (playerNum).Shield < 6)
			{
				PickUp (playerNum);
			}
		}
	}
	#endregion
		
	#region Gameobject Events
	void OnCollisionStay (Collision other)
	{
		// hasCollided is recorded even while touch pickup is blocked, so waitGrab can release as
		// soon as its delay ends.
		if (other.gameObject.layer == 9 || other.gameObject.tag == "Player")
		{
			hasCollided = true;
		}

		if (!canGo)
			return;

		if (other.gameObject.tag == "Player")
		{
			// The PlayerController is read from other.collider, so the touching collider itself
			// has to carry that component.
			PickUp (other.collider.GetComponent<PlayerController> ().playerNum);
		}
	
	}

	private void PickUp (int playerNum)
	{
		//Pass to player

		GameObject obj = null;

		if (_Pickup.Type == Pickup.PickupType.Health)
		{
			// Refused if the player is full or if pending m_TempHealth plus Health already reaches
			// HealthMax; for example, Health 4, temp 2 and max 6 sum to 6, so the pickup is
			// skipped.
			if (PlayersManagementSystem.instance.GetPlayerManager (playerNum).Health >= PlayersManagementSystem.instance.GetPlayerManager (playerNum).HealthMax || PlayersManagementSystem.instance.GetPlayerManager (playerNum).m_TempHealth + PlayersManagementSystem.instance.GetPlayerManager (playerNum).Health >= PlayersManagementSystem.instance.GetPlayerManager (playerNum).HealthMax)
				return;
		}
		if (_Pickup.Type == Pickup.PickupType.Shield)
		{
			// Shield follows the same check against a fixed cap of 6.
			if (PlayersManagementSystem.instance.GetPlayerManager (playerNum).Shield >= 6 || PlayersManagementSystem.instance.GetPlayerManager (playerNum).m_TempShield + PlayersManagementSystem.instance.GetPlayerManager (playerNum).Shield >= 6)
				return;
		}

		ControllerRumble.Get.AddRumble (0.05f, new Vector2(0.05f, 0.05f), 0, 0);

		//Fly object
		GetComponent<BoxCollider> ().enabled = false;
		// The collider was turned off just above, so OnCollisionStay cannot collect this pickup
		// again while the shards and flight play.
		for (int i = 0; i < ToTurnOff.Length; ++i)
			ToTurnOff [i].SetActive (false);


		// FlyObj is reparented to this spot, and FlyToScreen eases it toward local zero, which
		// lands it on the camera's health fly spot.
		obj = CameraController.Get._HealthFlySpot; 

		ShrapnelManager.Get.AddShrapnel (gameObject);

		GetComponent<Rigidbody> ().velocity = Vector3.zero;
		GetComponent<Rigidbody> ().isKinematic = true;
		Shards.SetActive (true);
		Shards.GetComponent<ShrapnelObj> ().Initialize ();
		FlyObj.transform.SetParent (obj.transform);
		FlyObj.AddComponent (typeof(FlyToScreen));

		switch (_Pickup.Type)
		{
		case Pickup.PickupType.Health:
				PlayersManagementSystem.instance.GetPlayerManager (playerNum).HealthPickup ();
				// Each health pickup call is paired with lowering m_TempHealth by 2.
				PlayersManagementSystem.instance.GetPlayerManager (playerNum).m_TempHealth -= 2;
			AudioHQ.instance.Play_SX_Player_Pickup_Health ();
				break;
		case Pickup.PickupType.Shield:
				// When hasBiongonEffect is set, the shield pickup is applied twice, and each
				// application lowers m_TempShield by 2.
				if(PlayersManagementSystem.instance.GetPlayerManager (playerNum).hasBiongonEffect)
				{
					PlayersManagementSystem.instance.GetPlayerManager (playerNum).ShieldPickup ();
					PlayersManagementSystem.instance.GetPlayerManager (playerNum).m_TempShield -= 2;
				}
			PlayersManagementSystem.instance.GetPlayerManager (playerNum).ShieldPickup ();
				PlayersManagementSystem.instance.GetPlayerManager (playerNum).m_TempShield -= 2;
			AudioHQ.instance.Play_SX_Player_Pickup_Armor ();
				break;
		}

		// When the flight ends, the callback hides FlyObj and restores its parent and the recorded
		// pose.
		StartCoroutine (FlyObj.GetComponent<FlyToScreen> ().Fly (delegate 
			{
				FlyObj.SetActive (false);
				FlyObj.transform.SetParent (transform);
				FlyObj.transform.localPosition = startPos;
				FlyObj.transform.localRotation = Quaternion.Euler (startRot);
				FlyObj.transform.localScale = startScale;
			}));

	}
	#endregion

	#region Private Methods
	IEnumerator waitGrab ()
	{
		// Touch pickup is blocked at once, smashing opens after 0.5 seconds, and touch pickup
		// reopens only once a collision has been recorded.
		canGo = false;
		yield return new WaitForSeconds (0.5f);
		canSmash = true;

		while (!hasCollided)
			yield return null;

		canGo = true;
	}
	#endregion

}
