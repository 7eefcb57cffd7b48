/*
 * Applies and removes a totem buff on an enemy. Setup records the buff type, and Remove undoes it
 * using that same type. Only the Invulnerable type has an effect here: it shows the enemy's
 * shield. When a line renderer and target are set, Update draws a line to the target for Shock.
 * FixedUpdate raycasts toward the target and costs a player 1 health per physics step while the
 * first thing hit is tagged Player.
 */
using UnityEngine;

public class TotemBuffReceiver : MonoBehaviour
{
    private EnemyData _Data;
    private TotemEnemyController _Controller;

    private TotemEnemyController.BuffType _Type;

    private LineRenderer _Line;
    private GameObject _Target;

    public void Setup(TotemEnemyController controller, TotemEnemyController.BuffType type, GameObject target = null)
    {
        _Controller = controller;
        // Fetched on each Setup, so the receiver must sit on the same object as EnemyData or the
        // shield steps are skipped.
        _Data = GetComponent<EnemyData>();

        _Type = type;

        switch (_Type)
        {
            case TotemEnemyController.BuffType.Invulnerable:
                if (_Data && _Data._InvulnerableShield)
                    _Data._InvulnerableShield.SetActive(true);
                break;
            case TotemEnemyController.BuffType.Health:

                break;
            case TotemEnemyController.BuffType.Shock:

                break;
        }
    }

    /// <summary>
    /// Relies on _Type from the last Setup; calling it before Setup uses the enum's default value.
    /// </summary>
    public void Remove()
    {
        switch (_Type)
        {
            case TotemEnemyController.BuffType.Invulnerable:
                if (_Data && _Data._InvulnerableShield)
                    _Data._InvulnerableShield.SetActive(false);
                break;
            case TotemEnemyController.BuffType.Health:

                break;
            case TotemEnemyController.BuffType.Shock:
                
                break;
        }
    }

    private void Update()
    {
        if (_Type == TotemEnemyController.BuffType.Shock && _Line != null && _Target != null)
        {
            // Enabled lazily so the line appears only once a shock target exists.
            if (!_Line.enabled)
                _Line.enabled = true;

            _Line.SetPosition(0, transform.position);
            _Line.SetPosition(1, _Target.transform.position);
        }
        else if (_Line != null && _Target == null)
        {
            _Line.enabled = false;
        }
    }

    private void FixedUpdate()
    {
        // Runs for any buff type whenever a target is set.
        if (_Target == null)
            return;

        RaycastHit hit;
        // The ray has no length limit and stops at the first collider, so anything between this
        // enemy and the target blocks damage.
        if (Physics.Raycast(transform.position, _Target.transform.position - transform.position, out hit))
        {
            if (hit.transform.tag == "Player")
            {
                // Applies 1 damage on every physics step the ray keeps hitting a player.
                PlayersManagementSystem.instance.GetPlayerManager(hit.transform.GetComponent<PlayerController>().playerNum).LoseHealth(1);
            }
        }
    }
}
