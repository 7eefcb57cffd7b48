/*
 * Drives a two-handed boss through a repeating cycle. Awake starts a descent, and after that
 * SequenceEnded switches between a swipe-attack coroutine and a spawn animation played through
 * PlayAnim. SwipeAttack moves each hand that is present in turn, left first, through lift,
 * player-tracking, slam and sweep phases. It then swaps the leftHand and rightHand references and
 * returns both hands to the recorded starting positions, so the hands trade sides on every cycle.
 * handsSwapped tracks that exchange and picks the "Swapped" variant of each animation name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KingChargerController : MonoBehaviour
{
    const float ROOM_WIDTH = 25f;

    [Header("References")]
    public Transform enemySpawnLocationLeft;
    public Transform enemySpawnLocationRight;
    public GameObject leftHand;
    public GameObject rightHand;
    public GameObject player;

    /// <summary>
    /// Assigned in Awake just after IntroAnim starts; the first PlayAnim call only comes at the end
    /// of a swipe, so it is set by then.
    /// </summary>
    Animation anim;
    /// <summary>
    /// Flips after every swipe; while true, PlayAnim appends "Swapped" to each clip name.
    /// </summary>
    bool handsSwapped = false;

    [Header("Values")]
    public float swipeFollowTime = 2f;
    public float afterSwipeWaitTime = 2f;

    void Awake()
    {
        StartCoroutine(IntroAnim());
        anim = GetComponent<Animation>();

        // Falls back to player 0 when none was assigned; SwipeAttack reads this object's x
        // position every frame while tracking.
        if (!player)
        {
            player = PlayersManagementSystem.instance.GetPlayerController(0).gameObject;
        }
    }

    /// <summary>
    /// "Swipe" moves on to the spawn animation; any other name, including "Intro" from IntroAnim,
    /// starts a new SwipeAttack, so the boss alternates between the two.
    /// </summary>
    public void SequenceEnded(string name)
    {
        if (name.Equals("Swipe"))
        {
            PlayAnim("KingChargerSpawnEnemies");
        }
        else
        {
            StartCoroutine(SwipeAttack());
        }
    }

    /// <summary>
    /// For example "KingChargerSpawnEnemies" plays as "KingChargerSpawnEnemiesSwapped" after an odd
    /// number of swipes.
    /// </summary>
    public void PlayAnim(string name)
    {
        if (!handsSwapped)
        {
            anim.Play(name);
        }
        else
        {
            anim.Play(name + "Swapped");
        }
    }

    /// <summary>
    /// Lowers the boss to y = -6.48 at 0.1 × 59 ≈ 5.9 units per second; MoveTowards lands exactly
    /// on its target, so the exact inequality ends the loop.
    /// </summary>
    IEnumerator IntroAnim()
    {
        while (transform.position.y != -6.48f)
        {
            transform.position = Vector3.MoveTowards(transform.position,
                new Vector3(transform.position.x, -6.48f, transform.position.z), 0.1f * Time.deltaTime * 59f);
            yield return null;
        }
        SequenceEnded("Intro");
    }

    IEnumerator SwipeAttack()
    {
        // These are where the hands return at the end; a missing hand takes the other hand's start
        // so the return loop still has a target.
        Vector3 startingLeftHandPos = Vector3.zero;
        Vector3 startingRightHandPos = Vector3.zero;
        if (leftHand && startingLeftHandPos == Vector3.zero)
        {
            startingLeftHandPos = leftHand.transform.position;
        }
        if (rightHand && startingRightHandPos == Vector3.zero)
        {
            startingRightHandPos = rightHand.transform.position;
        }
        if (!leftHand) startingLeftHandPos = startingRightHandPos;
        if (!rightHand) startingRightHandPos = startingLeftHandPos;

        // Both hands share one rotation, taken from the left hand when present, and turn to 90°
        // about local y at 5 × 59 = 295° per second.
        Quaternion endRot = Quaternion.Euler(0f, 90f, 0f);
        Quaternion curHandRot;
        if (leftHand)
        {
            curHandRot = leftHand.transform.localRotation;
        }
        else
        {
            curHandRot = rightHand.transform.localRotation;
        }
        
        while (Mathf.Abs(curHandRot.eulerAngles.y - 90f) > 0.05f)
        {
            curHandRot = Quaternion.RotateTowards(curHandRot, endRot, 5f * Time.deltaTime * 59f);
            if (leftHand)
            {
                leftHand.transform.localRotation = curHandRot;
            }
            if (rightHand)
            {
                rightHand.transform.localRotation = curHandRot;
            }
            yield return null;
        }

        float t = 0;

        Vector3 endPos;
        if (leftHand)
        {
            // Lifts the hand 5 units, moves it into the boss's z plane and 10.5 units along
            // -transform.right, approached slowly at 5.9 units per second.
            endPos = new Vector3(leftHand.transform.position.x, leftHand.transform.position.y + 5f, transform.position.z) - transform.right * (10.5f);
            while (Vector3.Distance(leftHand.transform.position, endPos) > 0.1f)
            {
                leftHand.transform.position = Vector3.MoveTowards(leftHand.transform.position, endPos,
                    0.1f * Time.deltaTime * 59f);
                yield return null;
            }
            t = 0;
            // For swipeFollowTime seconds only the target x tracks the player, at 0.5 × 59 = 29.5
            // units per second.
            while (t < swipeFollowTime)
            {
                endPos.x = player.transform.position.x;

                leftHand.transform.position = Vector3.MoveTowards(leftHand.transform.position, endPos,
                    0.5f * Time.deltaTime * 59f);
                t += Time.deltaTime;
                yield return null;
            }
            // Slams down to y = 1, stopping within 1 unit, then shakes the camera and pauses 0.1 s
            // before sweeping.
            endPos.y = 1f;
            while (Vector3.Distance(leftHand.transform.position, endPos) > 1f)
            {
                leftHand.transform.position = Vector3.MoveTowards(leftHand.transform.position, endPos,
                    1f * Time.deltaTime * 59f);
                yield return null;
            }
            CameraController.Get.roomShake = true;
            yield return new WaitForSeconds(0.1f);

            // Sweeps 10.5 units past the boss's z; the right hand's sweep below goes the opposite
            // way.
            endPos.z = transform.position.z + 10.5f;
            while (Vector3.Distance(leftHand.transform.position, endPos) > 0.1f)
            {
                leftHand.transform.position = Vector3.MoveTowards(leftHand.transform.position, endPos,
                    1f * Time.deltaTime * 59f);
                yield return null;
            }
        }
        if (rightHand)
        {
            endPos = new Vector3(rightHand.transform.position.x, rightHand.transform.position.y + 5f, transform.position.z) + transform.right * (10.5f);
            while (Vector3.Distance(rightHand.transform.position, endPos) > 0.1f)
            {
                rightHand.transform.position = Vector3.MoveTowards(rightHand.transform.position, endPos,
                    0.1f * Time.deltaTime * 59f);
                yield return null;
            }
            t = 0;
            while (t < swipeFollowTime)
            {
                endPos.x = player.transform.position.x;

                rightHand.transform.position = Vector3.MoveTowards(rightHand.transform.position, endPos,
                    0.5f * Time.deltaTime * 59f);
                t += Time.deltaTime;
                yield return null;
            }

            endPos.y = 1f;
            while (Vector3.Distance(rightHand.transform.position, endPos) > 1f)
            {
                rightHand.transform.position = Vector3.MoveTowards(rightHand.transform.position, endPos,
                    1f * Time.deltaTime * 59f);
                yield return null;
            }
            CameraController.Get.roomShake = true;
            yield return new WaitForSeconds(0.1f);

            endPos.z = transform.position.z - 10.5f;
            while (Vector3.Distance(rightHand.transform.position, endPos) > 0.1f)
            {
                rightHand.transform.position = Vector3.MoveTowards(rightHand.transform.position, endPos,
                    1f * Time.deltaTime * 59f);
                yield return null;
            }
        }

        yield return new WaitForSeconds(afterSwipeWaitTime);

        // Swapping before the return loop sends each hand to the other side's recorded start, so
        // SpawnEnemies and the next swipe see the new assignment.
        GameObject tmpHand = leftHand;
        leftHand = rightHand;
        rightHand = tmpHand;

        // Repeats until every present hand is back at zero local y rotation (295° per second) and
        // within 0.1 of its start (11.8 units per second); any hand still off target keeps
        // notInPlace true.
        bool notInPlace = true;
        while (notInPlace)
        {
            notInPlace = false;

            if (leftHand)
            {
                if (Mathf.Abs(leftHand.transform.localRotation.eulerAngles.y) > 0.05f)
                {
                    leftHand.transform.localRotation = Quaternion.RotateTowards(leftHand.transform.localRotation, Quaternion.identity,
                        5f * Time.deltaTime * 59f);
                    notInPlace = true;
                }
            }
            if (rightHand)
            {
                if (Mathf.Abs(rightHand.transform.localRotation.eulerAngles.y) > 0.05f)
                {
                    rightHand.transform.localRotation = Quaternion.RotateTowards(rightHand.transform.localRotation, Quaternion.identity,
                        5f * Time.deltaTime * 59f);
                    notInPlace = true;
                }
            }

            if (leftHand && Vector3.Distance(leftHand.transform.position, startingLeftHandPos) > 0.1f)
            {
                leftHand.transform.position = Vector3.MoveTowards(leftHand.transform.position, startingLeftHandPos,
                    0.2f * Time.deltaTime * 59f);
                notInPlace = true;
            }
            if (rightHand && Vector3.Distance(rightHand.transform.position, startingRightHandPos) > 0.1f)
            {
                rightHand.transform.position = Vector3.MoveTowards(rightHand.transform.position, startingRightHandPos,
                    0.2f * Time.deltaTime * 59f);
                notInPlace = true;
            }

            yield return null;
        }
        handsSwapped = !handsSwapped;
        SequenceEnded("Swipe");
    }

    /// <summary>
    /// The spawn locations stay fixed while the hand references swap, so each pair depends on
    /// whether that side's slot holds a hand; minis appear 2 units ahead of and behind the
    /// location.
    /// </summary>
    public void SpawnEnemies()
    {
        if (leftHand)
        {
            EnemySpawnManager.instance.SpawnMini(enemySpawnLocationLeft.position + transform.forward * 2f,
                Enemies.Enemy.EnemyRarity.Normal, 1);
            EnemySpawnManager.instance.SpawnMini(enemySpawnLocationLeft.position - transform.forward * 2f,
                Enemies.Enemy.EnemyRarity.Normal, 1);
        }
        if (rightHand)
        {
            EnemySpawnManager.instance.SpawnMini(enemySpawnLocationRight.position + transform.forward * 2f, 
                Enemies.Enemy.EnemyRarity.Normal, 1);
            EnemySpawnManager.instance.SpawnMini(enemySpawnLocationRight.position - transform.forward * 2f,
                Enemies.Enemy.EnemyRarity.Normal, 1);
        }
    }
}
