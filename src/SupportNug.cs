/*
 * Adds a support behaviour to the base burrowing enemy: in each attack it picks another enemy,
 * charges for 1.2 seconds, then links to that enemy with a line and turns on its invulnerable
 * shield for ShieldTime seconds. OverrideTarget, when set, replaces the chosen target. If
 * ChooseTarget finds too few enemies, it sets stop. The next attacks then only wait five seconds
 * each, until Initialize clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SupportNug : DiglettEnemyController
{
    public GameObject OverrideTarget;

    public ParticlePlayground.PlaygroundParticlesC ChargeParticle;
    public LineRenderer Line;
    public float ShieldTime = 5f;

    public GameObject target;
    public bool stop;

    public override void Initialize()
    {
        base.Initialize();

        stop = false;
    }

    /// <summary>
    /// While a target exists, the nug faces it on yaw alone instead of facing a player.
    /// </summary>
    protected override void FindPlayer()
    {
        if (target != null)
        {
            transform.LookAt(target.transform.position);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        }
        else
            base.FindPlayer();
    }

    protected override IEnumerator AttackRoutine()
    {
        // The override is applied before any check, so it wins even while stop is set.
        if (OverrideTarget != null)
        {
            target = OverrideTarget;
        }

        if (!stop)
        {
            if (target == null || !target.activeInHierarchy)
            {
                target = ChooseTarget();
            }
        }
        
        if (!stop)
        {
            ChargeParticle.Emit(true);

            float timer = 0;
            // Charge phase. A target lost during it is replaced, and a failed replacement sets
            // stop, which ends the loop early.
            while (timer < 1.2f && !stop)
            {
                if (target == null)
                {
                    target = ChooseTarget();
                }

                timer += Time.deltaTime;
                yield return null;
            }

            Line.SetPosition(0, Line.transform.position);
            Line.SetPosition(1, Line.transform.position);
            Line.enabled = true;

            if (target != null && target.activeInHierarchy)
            {
                target.GetComponent<EnemyData>()._InvulnerableShield.SetActive(true);
            }

            timer = 0;
            // The line's far end is kept at the line's own height, so the beam stays level.
            while (timer < ShieldTime && !stop && target != null)
            {
                Line.SetPosition(0, Line.transform.position);
                Line.SetPosition(1, new Vector3(target.transform.position.x, Line.transform.position.y, target.transform.position.z));

                timer += Time.deltaTime;

                yield return null;
            }

            if (target != null && target.activeInHierarchy)
            {
                target.GetComponent<EnemyData>()._InvulnerableShield.SetActive(false);
            }

            Line.enabled = false;
        }
        else
        {
            yield return new WaitForSeconds(5);
        }
    }

    /// <summary>
    /// Picks only when more than one enemy is listed, choosing uniformly from the whole list.
    /// Otherwise it marks the nug as stopped.
    /// </summary>
    private GameObject ChooseTarget()
    {
        if (EnemySpawnManager.AvailableEnemies.Count > 1)
        {
            return EnemySpawnManager.AvailableEnemies[UnityEngine.Random.Range(0, EnemySpawnManager.AvailableEnemies.Count)];
        }
        
        stop = true;
        return null;
    }
}
