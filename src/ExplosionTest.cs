/*
 * Pushes an array of rigidbodies away from a hit point. It runs on its own in Awake unless the
 * root object has a PoolID, and in that case Go must be called. The hit point comes from inPos
 * when setPos or noPlayer is set, or from SetHitPos. Otherwise it falls back to the closest
 * player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionTest : MonoBehaviour
{
    public Rigidbody[] targets;
    private Rigidbody[] tmpTargets;
    public int strength = 1000;
    private Vector3 hitPos = Vector3.zero;
    public bool setPos;
    public bool noPlayer;
    public Transform inPos;

    public void SetHitPos(Vector3 pos)
    {
        hitPos = pos;
    }

    private void Awake()
    {
        if(transform.root.GetComponent<DralaVia.Pooling.PoolID>() == null)
            StartCoroutine(Explode());
    }

    public void Go()
    {
        StartCoroutine(Explode());
    }

    IEnumerator Explode()
    {
        if(setPos)
            hitPos = inPos.transform.position;

        if(noPlayer)
        {
            hitPos = inPos.transform.position;
        } 

        // Reading hitPos after this wait lets a SetHitPos call made later in the same frame take
        // effect.
        yield return new WaitForEndOfFrame();

        // Zero means unset, so a real hit at the world origin is replaced by the closest player's
        // position.
        if (hitPos == Vector3.zero)
            hitPos = PlayersManagementSystem.instance.GetClosestPlayer(transform.position).gameObject.transform.position;

        for (int i = 0; i < targets.Length; i++)
        {
            // noPlayer is checked before setPos, so it wins when both are set, and the
            // single-argument Min just returns strength.
            if (noPlayer)
            {
                targets[i].isKinematic = false;
                targets[i].AddExplosionForce(Mathf.Min(strength), hitPos, 50f);
            }
            else if (setPos)
            {
                targets[i].isKinematic = false;
                // The force is the closest player's Damage times 10, capped by strength. With
                // strength 1000, Damage 50 gives 500 and Damage 150 gives 1000.
                targets[i].AddExplosionForce(Mathf.Min(strength, PlayersManagementSystem.instance.GetPlayerManager(PlayersManagementSystem.instance.GetClosestPlayer(transform.position).playerNum).Damage * 10), hitPos, 50f);
            }
            else
            {
                targets[i].isKinematic = false;
                // Same formula, but the cap is fixed at 1000 whatever strength holds.
                targets[i].AddExplosionForce(Mathf.Min(1000, PlayersManagementSystem.instance.GetPlayerManager(PlayersManagementSystem.instance.GetClosestPlayer(transform.position).playerNum).Damage * 10), hitPos, 50f);
            }
        }
    } 
}
