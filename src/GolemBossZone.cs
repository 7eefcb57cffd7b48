/*
 * Controls one hazard zone of the golem fight that warns, rises and then damages players standing
 * in it. On starts the warning particles and a coroutine that raises the zone after warnTime and
 * enables damage 0.3 seconds later, so a warnTime of 2 means damage from 2.3 seconds on. Off and
 * Dead lower it again. Trigger callbacks track which players overlap the zone, so that a player
 * also inside closerZone is only hurt there.
 */
using UnityEngine;
using System.Collections;

public class GolemBossZone : MonoBehaviour 
{
	public Animator animator;

	public GolemBossZone closerZone;

	public ParticlePlayground.PlaygroundParticlesC onParticle;
	[HideInInspector]
	public bool hurtPlayer = false;

	bool isUp = false;

	public void On(float warnTime)
	{
		if(onParticle)
		{
			onParticle.emit = true;
			if(AudioHQ.instance)
				AudioHQ.instance.Play_SX_Boss_FracturedGuardian_GroundSpike(this.gameObject);
		}
		StartCoroutine(Up(warnTime));
	}

	IEnumerator Up(float warnTime)
	{
		yield return new WaitForSeconds(warnTime);
		animator.SetBool("ZoneActive", true);
		isUp = true;
		yield return new WaitForSeconds(0.3f);
		hurtPlayer = true;
		if(AudioHQ.instance)
			AudioHQ.instance.Play_SX_Boss_FracturedGuardian_GroundSpike_Activate(this.gameObject);
	}

	/// <summary>
	/// Indexed by playerNum, so only player numbers 0 and 1 fit.
	/// </summary>
	bool[] isTouchingPlayer = new bool[2];

	public void Dead()
	{
		StopAllCoroutines();
		hurtPlayer = false;
		onParticle.emit = false;
		animator.SetBool("ZoneActive", false);
		isUp = false;
	}

	public void Off()
	{
		// Off does nothing before Up has raised the zone, so it does not cancel a pending Up
		// coroutine; Dead does, through StopAllCoroutines.
		if(!isUp)	return;
		if(onParticle)
		{
			onParticle.emit = false;
		}
		hurtPlayer = false;
		animator.SetBool("ZoneActive", false);
		isUp = false;
		if(AudioHQ.instance)
			AudioHQ.instance.Stop_SX_Boss_FracturedGuardian_GroundSpike(this.gameObject);
	}


	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.tag != "Player")	return;

		int playerNum = other.GetComponent<PlayerController>().playerNum;

		if(!isUp)
		{
			isTouchingPlayer[playerNum] = true;
			return;
		}

		if(hurtPlayer)
		{

			// Reads as (closerZone set and player not touching it) or no closerZone, so overlap
			// with the closer zone suppresses damage here; damage repeats each time Unity calls
			// OnTriggerStay.
			if(closerZone && !closerZone.isTouchingPlayer[playerNum] || !closerZone)
			{
				PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseHealth(1, this.gameObject, false);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag != "Player")	return;

		isTouchingPlayer[other.GetComponent<PlayerController>().playerNum] = false;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag != "Player")	return;

		isTouchingPlayer[other.GetComponent<PlayerController>().playerNum] = true;
	}

}
