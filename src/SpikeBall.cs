/*
 * Pooled spike that can hurt the player for lifetime seconds, then stops and shrinks to near zero
 * over disappearDuration. Non-boss spikes then return to the pool. Boss spikes start this cycle
 * themselves whenever enabled, while others need Initialize called. The timer ends early once
 * player 0 is outside the boss room and the current room is cleared.
 */
using UnityEngine;
using System.Collections;
using DralaVia.Pooling;

public class SpikeBall : MonoBehaviour, iPoolable
{

    public bool bossSpike;
    public BossSlamHitDetector hitDetector;

    public Transform poolableParent;
    [HideInInspector]
    public PoolID parentPoolID;
    
    //Lifetime
    public float lifetime = 5.0f;
    public float disappearDuration = 0.5f;

    private Vector3 origScale = Vector3.one;

    void Awake()
    {
        // The scale is captured once, so every reuse restores the original size before shrinking
        // again.
        origScale = transform.localScale;
        if(poolableParent)
        {
            // The PoolID is looked up only when a poolableParent is assigned.
            parentPoolID = poolableParent.GetComponent<PoolID>();
        }
    }

    public void OnEnable()
    {
        if (bossSpike)
        {
            Initialize();
        }
    }
     
    public void Initialize()
    {
        transform.localScale = origScale;
        hitDetector.canHurtPlayer = true;
        StartCoroutine(Timer());
    }

    public void Deactivate()
    {
        hitDetector.canHurtPlayer = false;
        transform.localScale = origScale;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        StopCoroutine(Timer());
        StopCoroutine(Disappear());
    }

    IEnumerator Timer()
    {
        float timeSoFar = 0.0f;
        while (timeSoFar < lifetime)
        {
            // Ends hurting early once player 0 is out of the boss room and the current room is
            // cleared; this is skipped when no LocalDungeonData instance exists.
            if(!PlayersManagementSystem.instance.GetPlayerController(0).inBossRoom && DungeonData.LocalDungeonData.instance && DungeonData.LocalDungeonData.instance.CurrentRoom.isCleared)
            {
                break;
            }
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        this.hitDetector.canHurtPlayer = false;
        StartCoroutine(Disappear());
    }

    IEnumerator Disappear()
    {
        float timeSoFar = 0.0f;
        while (timeSoFar < disappearDuration)
        {
            // Halfway through a 0.5-second disappear, the scale sits midway between origScale and
            // 0.01.
            this.transform.localScale = Vector3.Lerp(origScale, new Vector3(0.01f,0.01f,0.01f), timeSoFar / disappearDuration);
            timeSoFar += Time.deltaTime;
            yield return null;
        }
        // Boss spikes are not returned to the pool and stay shrunk until re-enabled, when OnEnable
        // restarts them at full size.
        if (!bossSpike)
        {
            ObjectPoolingManager.instance.Destroy(this.gameObject);
        }
    }
}
