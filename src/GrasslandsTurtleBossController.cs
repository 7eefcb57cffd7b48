/*
 * Gives the grasslands turtle boss a slam that spawns a mud ring at its feet and opens a
 * 0.05-second damage window, with following resuming afterSlamTime seconds later.
 */
using UnityEngine;
using System.Collections;

public class GrasslandsTurtleBossController : TurtleBossController 
{
	public GameObject mudSlamPrefab;


	public override void AOESlam()
	{
		if(isDead)	return;
		Transform spawnedRing = (Instantiate(mudSlamPrefab) as GameObject).transform;
		// Keeps the prefab's own height and takes only the boss's x and z.
		spawnedRing.position = new Vector3(transform.position.x, spawnedRing.position.y, transform.position.z);

		CameraController.Get.roomShake = true;
		// In easy mode the collider is switched on only for the slam window and off again in
		// SlamTimer.
		if(easyMode)
			aoeSlamHitDetector.GetComponent<Collider>().enabled = true;
		aoeSlamHitDetector.canHurtPlayer = true;
		StartCoroutine(SlamTimer());
	}

	override protected IEnumerator SlamTimer()
	{
		yield return new WaitForSeconds(0.05f);
		if(easyMode)
			aoeSlamHitDetector.GetComponent<Collider>().enabled = false;
		aoeSlamHitDetector.canHurtPlayer = false;
		yield return new WaitForSeconds(afterSlamTime);
		followPlayer = true;
	}
}
