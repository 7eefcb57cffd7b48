/*
 * A training dummy that rocks when hit. Hit reports tutorial progress, plays a damage sound and
 * restarts Rock. Rock swings the dummy about an axis derived from the hitter's forward direction,
 * with alternating and shrinking amplitude, then snaps it back to its starting rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetDummyHit : MonoBehaviour
{
    [SerializeField, Range(0, 90)] private float maxFallBack = 75f;
    [Range(0, 1), SerializeField] private float damping = 0.75f;
    private float minSpeedTillStop = 0.01f;
    private float moveDuration = 0.1f;

    private IEnumerator rock;
    public bool isTutObj;

    private Quaternion startingRotation;

    private void Awake()
    {
        startingRotation = transform.rotation;
    }

    public void Hit(Transform hitObj, float hitForce)
    {
        if (isTutObj)
        {
            TutorialManager.Get.HitDummy();
        }

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_charger", gameObject);
        }
        // Stopping the previous rock keeps two coroutines from writing the rotation at once. Rock
        // resets to the starting rotation before its first swing.
        if (rock != null)
        {
            StopCoroutine(rock);
        }
        rock = Rock(hitObj, hitForce);
        StartCoroutine(rock);
    }

    private IEnumerator Rock(Transform trans, float force)
    {
        transform.rotation = startingRotation;
        Vector3 localPlayerForward = transform.InverseTransformDirection(trans.forward);
        float curHitSpeed = 1;
        while (Mathf.Abs(curHitSpeed) > minSpeedTillStop)
        {
            float curMoveDuration = moveDuration;
            float timeSoFar = 0;


            Quaternion fromRot = transform.rotation;
            Vector3 axis = Vector3.Cross(localPlayerForward, Vector3.up);

            transform.rotation = startingRotation;
            transform.RotateAround(transform.position, axis, maxFallBack * curHitSpeed);

            Quaternion toRot = transform.rotation;

            while (timeSoFar < curMoveDuration)
            {
                transform.rotation = Quaternion.Slerp(fromRot, toRot, timeSoFar / curMoveDuration);
                timeSoFar += Time.deltaTime;
                yield return null;
            }

            // The amplitude flips sign and shrinks on each swing: with damping 0.75 it goes 1,
            // -0.75, 0.5625 and so on, and it stops after 17 swings once its size falls below
            // 0.01. Each swing lasts 0.1 s, because curMoveDuration is reassigned from
            // moveDuration at the start of every pass.
            curHitSpeed *= -damping;
            curMoveDuration *= damping;
        }
        transform.rotation = startingRotation;
    }
}
