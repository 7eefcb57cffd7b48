/*
 * Pooled falling debris that can hurt the player until it first touches the floor, then shrinks
 * away and is released. Initialize re-arms canHurtPlayer and starts LifeTimer, and Deactivate
 * restores the scale and stops that timer. Floor contact in either collision callback disarms the
 * debris, shakes the camera, adds rumble using the distance to player 0 and hides child 0. Every
 * collision is also passed to DetectCollision.
 */
using System.Collections;
using UnityEngine;
using DralaVia.Pooling;

public class BossDebris : BossSlamHitDetector, iPoolable
{
    private Vector3 startingSize;

    private void Awake()
    {
        canHurtPlayer = true;
        startingSize = transform.localScale;
    }

    public void Initialize()
    {
        canHurtPlayer = true;
        StartCoroutine(LifeTimer(3f));
    }

    public void Deactivate()
    {
        transform.localScale = startingSize;
        StopAllCoroutines();
    }

    /// <summary>
    /// Waits for floor contact for up to about 10 seconds, then shrinks linearly to zero over
    /// lifeTime seconds. For example, with lifeTime 3 the scale is half its starting size at 1.5 s.
    /// </summary>
    private IEnumerator LifeTimer(float lifeTime)
    {
        yield return new WaitForEndOfFrame(); //one frame grace period

        transform.GetChild(0).gameObject.SetActive(true);

        float timeSoFar = 0f;
        while (canHurtPlayer)
        {
            //Max life without hitting player
            if (timeSoFar > 10f) break;

            timeSoFar += Time.deltaTime;
            yield return null;
        }

        timeSoFar = 0;
        while (timeSoFar < lifeTime)
        {
            transform.localScale = Vector3.Lerp(startingSize, Vector3.zero, (timeSoFar / lifeTime));

            timeSoFar += Time.deltaTime;
            yield return null;
        }

        // Pooled instances carry a PoolID and go back through the pooling manager. Others are
        // destroyed outright.
        if (GetComponent<PoolID>())
        {
            ObjectPoolingManager.instance.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Floor" && canHurtPlayer)
        {
            if (AudioHQ.instance != null)
            {
                if (transform.position.y > -2)
                {
                    AudioHQ.instance.Play_SX_Boss_Worm_RockDig_GroundHit(this.gameObject);
                }
            }
            canHurtPlayer = false;
            CameraController.Get.swordShake = true;
            ControllerRumble.Get.AddRumble(.1f, new Vector2(.25f, .25f), 0, Vector3.Distance(PlayersManagementSystem.instance.GetPlayerController(0).transform.position, transform.position));
            transform.GetChild(0).gameObject.SetActive(false);
        }

        DetectCollision(other);
    }

    /// <summary>
    /// Catches a floor contact that is still ongoing when canHurtPlayer is set back to true, which
    /// OnCollisionEnter would not report again. Unlike that callback, it plays no ground-hit sound.
    /// </summary>
    void OnCollisionStay(Collision other)
    {
        if (other.gameObject.tag == "Floor" && canHurtPlayer)
        {
            canHurtPlayer = false;
            CameraController.Get.swordShake = true;
            ControllerRumble.Get.AddRumble(.1f, new Vector2(.25f, .25f), 0, Vector3.Distance(PlayersManagementSystem.instance.GetPlayerController(0).transform.position, transform.position));
            transform.GetChild(0).gameObject.SetActive(false);
        }

        DetectCollision(other);
    }
}
