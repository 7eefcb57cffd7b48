/*
 * A pulse-enemy variant whose loop fires beams instead of pulses. A warning object shows for one
 * second, then the loop waits until canUseAttack is set. For 2.25 seconds each beam is raycast
 * every frame, and its collider, line end and hit particle are stretched to the hit distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JellyFishLaser : PulseEnemyAttack {
	public GameObject LaserDebug;
	public GameObject LaserObj;
	public CapsuleCollider[] lazerCollider;
	public LayerMask lazerLayerMask;
	public ParticleSystem[] LaserHitParticle;
	public LineRenderer[] LaserLine;

	/// <summary>
	/// Captured at Initialize so that Deactivate can restore the speed if the loop is stopped while
	/// it is halved.
	/// </summary>
	private float baseAnimatorSpeed;
	public override void Initialize() {
		base.Initialize();
		baseAnimatorSpeed = jellyAnimator.speed;
	}
	public override void Deactivate() {
		base.Deactivate();
		StopAllCoroutines();
		if (AudioHQ.instance)
		{
			AudioHQ.instance.Stop_SX_Boss_Die_Laser(gameObject);
		}
		LaserObj.SetActive(false);
		LaserDebug.SetActive(false);
		jellyAnimator.speed = baseAnimatorSpeed;
	}
	protected override IEnumerator PulseLoop() {
		while (isAlive) {
			LaserDebug.SetActive(true);
			yield return new WaitForSeconds(1f);
			jellyAnimator.SetTrigger("Attack");
            while (!canUseAttack)
            {
                yield return null;
            }
            canUseAttack = false;
			LaserDebug.SetActive(false);
			LaserObj.SetActive(true);
			// The animation runs at half speed while the beams are on. Doubling the speed after
			// the beam phase restores it.
			jellyAnimator.speed = jellyAnimator.speed / 2;
			float timer = 0;
			if (AudioHQ.instance)
			{
				AudioHQ.instance.Play_SX_Boss_Die_Laser(gameObject);
			}
			while (timer < 2.25f) {
				for (int i = 0; i < LaserLine.Length; i++)
				{
					// A missed raycast leaves hit.distance at 0, which collapses the beam to its
					// origin. Index i is shared, so lazerCollider and LaserHitParticle need at
					// least as many entries as LaserLine.
					Physics.Raycast(lazerCollider[i].transform.position, -lazerCollider[i].transform.up, out RaycastHit hit, 100, lazerLayerMask);
					lazerCollider[i].height = hit.distance;
					lazerCollider[i].center = new Vector3(0, -hit.distance / 2, 0);
					LaserLine[i].SetPosition(1, new Vector3(hit.distance, 0, 0));
					LaserHitParticle[i].transform.localPosition = new Vector3(hit.distance, 0,0);
				}
				timer = timer + Time.deltaTime;
				yield return null;
			}
			if (AudioHQ.instance)
			{
				AudioHQ.instance.Stop_SX_Boss_Die_Laser(gameObject);
			}
			LaserObj.SetActive(false);
			jellyAnimator.speed = jellyAnimator.speed * 2;
			yield return new WaitForSeconds(rateOfFire - 1);
		}
	}

}
