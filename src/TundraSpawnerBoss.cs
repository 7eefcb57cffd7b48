/*
 * Replaces the boss's single protective shield with a random choice between two shields. Each
 * activation picks one of two collider/shield pairs by coin flip, and the shield visual and colour
 * overrides follow that choice. Deactivation turns both off.
 */
using UnityEngine;

public class TundraSpawnerBoss : SpawnerBoss
{
    public GameObject additionalProtectShield;
    public Collider bossCollider2;

    /// <summary>
    /// Set by the first ActivateColliders(true) and never cleared in this class, so after that only
    /// the chosen shield reacts.
    /// </summary>
    private bool oneShield;
    private bool firstShield;

    protected override void ActivateColliders(bool on)
    {
        if (on)
        {
            oneShield = true;

            // Random.value lies in [0,1], so either shield is chosen with about equal odds.
            firstShield = Random.value > 0.5f;
            if (firstShield)
            {
                base.ActivateColliders(on);
            }
            else
                bossCollider2.enabled = on;
        }
        else
        {
            // Switching off disables both colliders regardless of which one was chosen.
            base.ActivateColliders(on);
            bossCollider2.enabled = on;
        }
    }

    protected override void ChangeShield(float val)
    {
        if (oneShield)
        {
            if (firstShield)
            {
                base.ChangeShield(val);
            }
            else
                additionalProtectShield.GetComponent<Renderer>().material.SetFloat("_WhiteRimExp", val);
        }
        else
        {
            base.ChangeShield(val);
            additionalProtectShield.GetComponent<Renderer>().material.SetFloat("_WhiteRimExp", val);
        }
    }

    protected override void TurnOnShield(bool on)
    {
        if (oneShield)
        {
            if (firstShield)
            {
                base.TurnOnShield(on);
            }
            else
                additionalProtectShield.SetActive(on);
        }
        else
        {
            base.TurnOnShield(on);
            additionalProtectShield.SetActive(on);
        }
    }
}
