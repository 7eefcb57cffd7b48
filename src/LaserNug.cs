/*
 * Runs a laser enemy's attack as one timed coroutine. It shows charge particles and an aiming
 * indicator while the enemy can still turn, then locks rotation and casts the beam each frame for
 * three seconds. Deactivate stops the coroutine and hides the charge, indicator and beam objects,
 * so an interrupted attack leaves none of them on.
 */
using Enemies;
using ParticlePlayground;
using System.Collections;
using UnityEngine;

public class LaserNug : DiglettEnemyController {
    public PlaygroundParticlesC ChargeParticle;
    public GameObject LaserDebug;
    public GameObject LaserObj;
    public GameObject lazerCollider;

    public LayerMask lazerLayerMask;

    public ParticleSystem LaserHitParticle;
    public LineRenderer LaserLine;



    public override void Initialize() {
        base.Initialize();
        this.canRotate = true;
    }

    public override void Deactivate() {
        base.Deactivate();
        // This stops a running AttackRoutine, which could otherwise turn LaserObj back on after
        // deactivation.
        StopAllCoroutines();
        LaserDebug.SetActive(false);
        this.ChargeParticle.Emit(false);
        LaserObj.SetActive(false);
    }

    protected override IEnumerator AttackRoutine() {
        this.ChargeParticle.Emit(true);
        yield return new WaitForSeconds(0.25f);

        LaserDebug.SetActive(true);
        yield return new WaitForSeconds(2.5f);

        // Rotation locks 0.25 s before firing, so the beam keeps the aim reached during the 2.5 s
        // indicator phase. NugDownFinished sets it back to true.
        this.canRotate = false;
        yield return new WaitForSeconds(0.25f);

        LaserDebug.SetActive(false);
        this.ChargeParticle.Emit(false);
        LaserObj.SetActive(true);

        float timer = 0;
        while (timer < 3) {
            RaycastHit hit;
            // The return value is ignored, so on a miss within 100 units hit keeps its default
            // value and its distance is 0.
            Physics.Raycast(lazerCollider.transform.position, -lazerCollider.transform.up, out hit, 100, lazerLayerMask);

            // The beam end and the impact particle both sit at hit.distance along local x. For
            // example, a hit 12 units away gives (12,0,0).
            LaserLine.SetPosition(1, new Vector3(hit.distance, 0, 0));
            LaserHitParticle.transform.localPosition = new Vector3(hit.distance, 0, 0);

            // Counting frame time makes the beam last about 3 s at any frame rate.
            timer += Time.deltaTime;
            yield return null;
        }

        LaserObj.SetActive(false);
    }

    protected override void NugDownFinished() {
        this.canRotate = true;
    }


    public override void Attack() {
    }

}
