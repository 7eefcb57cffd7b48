/*
 * Drives one floor row: switching it on runs the belt tread, opens the hatch, enables its
 * colliders and plays a sound, and switching it off reverses all four.
 */
using UnityEngine;

public class FoundryFloorRow : MonoBehaviour 
{
	public Animator Belt;
	public Animator Hatch;
	public GameObject Grinder;
	public GameObject Colliders;
	public bool flip;
	private Component[] pushZones;

	/// <summary>
	/// Last state applied through flip in Update; Activate and Deactivate called from outside do
	/// not change it.
	/// </summary>
	bool on;

	public float speedMultiplier = 1.5f;

	void Start()
	{
		pushZones = Colliders.GetComponentsInChildren<PlayerPushZone>();
	}

	void Update()
	{
		if(flip && !on)
		{
			Activate();
			on = true;
		}
		if(!flip && on)
		{
			Deactivate();
			on=false;
		}
	}

	public void Activate()
	{
		Belt.SetBool("TreadOn", true);
		Hatch.SetBool("Open", true);
		Colliders.SetActive(true);
		AudioHQ.instance.Play_SX_Boss_Foundry_Grinder_Open(this.gameObject);
	}

	public void Deactivate()
	{
		Belt.SetBool("TreadOn", false);
		Hatch.SetBool("Open", false);
		Colliders.SetActive(false);
		AudioHQ.instance.Play_SX_Boss_Foundry_Grinder_Close(this.gameObject);
	}

	public void GrindOn()
	{
		Grinder.SetActive(true);
	}

	public void GrindOff()
	{
		Grinder.SetActive(false);
	}

	public void Enrage()
	{
		Belt.SetFloat("Speed", speedMultiplier);

		foreach(PlayerPushZone zone in pushZones)
		{
			// Multiplies in place, so each extra Enrage call compounds the push speed (1.5, then
			// 2.25) while the belt Speed stays at speedMultiplier.
			zone.zoneSpeed *= speedMultiplier;
		}
	}
}
