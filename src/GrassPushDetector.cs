/*
 * Makes a grass object swing back and forth when a player or enemy enters its trigger. Each
 * qualifying entry restarts the Rock coroutine from the resting rotation. Rock tilts the grass
 * away from the entrant's facing and then swings it the other way with shrinking angle and
 * duration until the swing dies out. The isInside flag is set only by enemies; it blocks new
 * swings while an enemy stays inside and holds the lean until that enemy leaves.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class GrassPushDetector : MonoBehaviour
{
    public float force;

    private IEnumerator rock;
    private Quaternion startingRotation;

    private bool isInside = false;

    /// <summary>
    /// Tilt in degrees for a swing of speed 1; the actual tilt is this times the current signed
    /// speed.
    /// </summary>
    [SerializeField, Range(0, 90)] private float maxFallBack = 75;
    [SerializeField, Range(0, 1)] private float damping = 0.75f;
    [SerializeField] private float moveDuration = 0.5f;
    /// <summary>
    /// The swing stops once the speed magnitude is at or below this.
    /// </summary>
    private float minSpeedTillStop = 0.001f;

    private void Awake()
    {
        startingRotation = transform.rotation;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Enemy")
        {
            // An enemy already inside blocks re-triggering; players are never blocked and restart
            // the swing on each entry.
            if (isInside)
                return;

            if (other.tag == "Enemy")
                isInside = true;

            if (rock != null)
                StopCoroutine(rock);

            rock = Rock(other.transform, force);
            StartCoroutine(rock);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Enemy")
            isInside = false;
    }

    private IEnumerator Rock(Transform trans, float force)
    {
        bool firstRock = true;

        // Reset to default rotation
        transform.rotation = startingRotation;

        float curHitSpeed = force;

        // The tilt axis comes from the entrant's backward direction at the moment of entry, so the
        // swing direction stays fixed even if the entrant turns.
        Vector3 originalForward = -trans.forward;

        float curMoveDuration = moveDuration;

        // Keep rocking until the hit speed drops below the speed to stop
        while (Mathf.Abs(curHitSpeed) > minSpeedTillStop)
        {
            float timeSoFar = 0;

            Quaternion fromRot = transform.rotation;

            Vector3 axis = Vector3.Cross(originalForward, Vector3.up);

            // Return to default rotation and rotate to calculated rotation
            transform.rotation = startingRotation;
            // The target rotation is always built from the resting rotation, so the angles do not
            // add up across swings.
            transform.RotateAround(transform.position, axis, maxFallBack * curHitSpeed);

            Quaternion toRot = transform.rotation;

            // Rotate the object from original to falled rotation
            while(timeSoFar < curMoveDuration)
            {
                transform.rotation = Quaternion.Slerp(fromRot, toRot, timeSoFar / curMoveDuration);
                timeSoFar += Time.deltaTime;

                yield return null;
            }

            //Slow down hit speed
            curHitSpeed *= -damping;

            // Slow down rotation timer
            curMoveDuration *= damping;

            // While an enemy is inside, the grass holds its lean after the swing until the enemy
            // leaves or its transform is destroyed.
            if(firstRock && isInside)
            {
                while (isInside && trans != null)
                    yield return null;
            }
        }

        transform.rotation = startingRotation;
    }
}
