/*
 * A turret that turns every frame to face its current target player on the horizontal plane. Every
 * rateOfFire seconds it fires if a raycast straight ahead first hits a Player-tagged collider. It
 * then asks PlayersManagementSystem for a visible player to target next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretController : SpawnProjectile {

    private PlayerController player;
    private IEnumerator shootLoop;
    private RaycastHit hit;
    private int raycastMask;
    public float rateOfFire = 1f;
    private bool isAlive = true;

    // Use this for initialization
    void Start() {
        player = PlayersManagementSystem.instance.CanSeeAnyPlayer(0, transform.position);
        shootLoop = ShootLoop();
        StartCoroutine(shootLoop);
        // The inverted mask covers every layer except layer 8, so the raycast ignores that layer.
        raycastMask = (1 << 8);
        raycastMask = ~raycastMask;
    }

    public void SetStats() {
        damage = GetComponent<EnemyData>().Damage;
    }

    // Update is called once per frame
    void Update() {
        FindPlayer();
    }

    private void FindPlayer() {
        transform.LookAt(player.transform.position);
        // Keeping only the yaw stops the turret from tilting when the player is higher or lower
        // than it.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }

    private IEnumerator ShootLoop() {
        while (isAlive) {
            if (Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, raycastMask)) {
				if (hit.collider.gameObject.tag == "Player") {
                    Shoot(.5f, 0f);
				}
            }
            yield return new WaitForSeconds(rateOfFire);
            player = PlayersManagementSystem.instance.CanSeeAnyPlayer(player.playerNum, transform.position);
        }
    }
}
