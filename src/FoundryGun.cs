/*
 * Drives a boss gun that charges up and then sweeps a laser back and forth along its local Y axis.
 * NextPattern waits for its delay, starts a one-cycle PingPong sweep and sets the head animator's
 * firing flag. PingPong moves the gun every frame and, when the sweep ends, calls PatternEnded,
 * which messages ancestor objects with "GunPatternEnded". Die halts all coroutines, hides the
 * laser and triggers the death visuals. The gun position and sweep direction are kept in fields
 * between patterns.
 */
using UnityEngine;
using System.Collections;

public class FoundryGun : MonoBehaviour 
{
	public ParticlePlayground.PlaygroundParticlesC LaserChargeParticle;
	public GameObject Laser;
	public Animator headAnimator;
	public Light muzzleFlashLight;
	public Renderer[] powerLines;
	public Animator trackController;
	public GameObject[] deathParticles;
	public GameObject laserDetails_1;
	public GameObject laserDetails_2;
	public float gunSlideSpeed = 0.01f;

	[HideInInspector]
	public TheMachineBoss machineBoss;

	/// <summary>
	/// Sweep position, written to the transform each frame; Y stays within -1 to 1.
	/// </summary>
	Vector3 localGunPos = new Vector3(0, 0, 0);

	float gunDeviation = 0;

	bool pingPongDirectionRight = true;

	float muzzleFlashLightStartIntensity;
	FoundryGun.AttackTypes curAttackType = AttackTypes.PingPong;

	private enum AttackTypes
	{
		Follow,
		PingPong,
	}

	void Awake()
	{
		machineBoss = this.GetComponentInParent<TheMachineBoss>();
		transform.localPosition = localGunPos;
		// The laser's flash brightness is fixed at 1, and the light stays off until a sweep fires.
		muzzleFlashLightStartIntensity = 1.0f;
		muzzleFlashLight.intensity = 0.0f;
		LaserChargeParticle.emit = false;
		if(AudioHQ.instance)
		AudioHQ.instance.Play_SX_Boss_Foundry_Spawn(this.gameObject);
	}

	public void Die()
	{
		if(AudioHQ.instance)
		{
			AudioHQ.instance.Stop_SX_Boss_Foundry_Movement(this.gameObject);
			AudioHQ.instance.Stop_SX_Boss_Foundry_Laser(this.gameObject);
			AudioHQ.instance.Play_SX_Boss_Foundry_Death_Gun(this.gameObject);
		}
		Laser.SetActive(false);
		LaserChargeParticle.emit = false;
		this.StopAllCoroutines();
		StopCoroutine("PingPong");
		headAnimator.SetTrigger("Death");
		for(int i=0; i<powerLines.Length; i++)
		{
			powerLines[i].material.SetFloat("_FlickerRate", 0);
			powerLines[i].material.SetColor("_EmissionColor", Color.black);
		}
		laserDetails_1.gameObject.SetActive(false);
		laserDetails_2.gameObject.SetActive(false);
		trackController.SetTrigger("died");
		for(int i=0; i<deathParticles.Length; i++)
		{
			deathParticles[i].SetActive(true);
		}
	}


	public IEnumerator NextPattern(float delay)
	{
		yield return new WaitForSeconds(delay);

		StartCoroutine(PingPong(1));
		headAnimator.SetBool("isFire", true);
	}

	IEnumerator PingPong(int times)
	{
		if(AudioHQ.instance)
		{
			AudioHQ.instance.Play_SX_Boss_Foundry_Movement(this.gameObject);
			AudioHQ.instance.Play_SX_Boss_Foundry_Laser(this.gameObject);
		}
		LaserChargeParticle.emit = true;
		// Charge particles play for one second before the sweep begins.
		yield return new WaitForSeconds(1);

		LaserChargeParticle.emit = false;
		int timesSoFar = 0;
		bool hitLeftEdge = false;

		while(timesSoFar < times)
		{
			muzzleFlashLight.intensity = muzzleFlashLightStartIntensity;
			Laser.SetActive(true);
			
			if(pingPongDirectionRight)
			{
				// The step is scaled by deltaTime times 59, so at 59 fps and a gunSlideSpeed of
				// 0.01 the gun moves 0.01 per frame.
				localGunPos.y += gunSlideSpeed * Time.deltaTime * 59.0f;
				if(localGunPos.y > 1.0f)
				{
					localGunPos.y = 1.0f;
					pingPongDirectionRight = false;
				}
			}
			else
			{
				localGunPos.y -= gunSlideSpeed * Time.deltaTime * 59.0f;
				if(localGunPos.y < -1.0f)
				{
					localGunPos.y = -1.0f;
					pingPongDirectionRight = true;
					hitLeftEdge = true;
				}
			}

			// One cycle counts only after the gun has reached -1 and crossed back past 0 (for
			// example 0, up to 1, down to -1, back to 0). Snapping Y to 0 makes each pattern end
			// centered.
			if(pingPongDirectionRight && hitLeftEdge && localGunPos.y > 0.0f)
			{
				timesSoFar++;
				localGunPos.y = 0.0f;
				hitLeftEdge = false;
			}

			this.gameObject.transform.localPosition = localGunPos;
			
			gunDeviation += gunSlideSpeed;

			yield return null;
		}

		muzzleFlashLight.intensity = 0.0f;
		Laser.SetActive(false);

		if(AudioHQ.instance)
		{
			AudioHQ.instance.Stop_SX_Boss_Foundry_Movement(this.gameObject);
			AudioHQ.instance.Stop_SX_Boss_Foundry_Laser(this.gameObject);
		}
		PatternEnded();
	}

	void PatternEnded()
	{
		SendMessageUpwards("GunPatternEnded");
		headAnimator.SetBool("isFire", false);
	}
}
