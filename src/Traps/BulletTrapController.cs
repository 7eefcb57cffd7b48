/*
 * A turret trap that fires one projectile every delay seconds. Each cycle hides Charge, waits
 * delay minus 1.3 seconds, plays Shoot and shows Charge for 1.3 seconds, then shows Fire and
 * spawns a projectile 0.5 units ahead with speed bulletSpeed and damage 1. Off ends the loop by
 * stopping all coroutines.
 */
using UnityEngine;
using System.Collections;

namespace Traps
{
    public class BulletTrapController : BaseTrap
    {
        public GameObject Fire;
        public GameObject Charge;

        [SerializeField] private GameObject projectilePrefab;
        public float bulletSpeed;
        private Animator animator;

        private float gizmoTime;
        private float maxGizmoTime = 10f;

        private void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
            canDamage = true;
            // A delay of 4 splits into a 2.7-second idle phase and a 1.3-second charge phase.
            // Delay needs to stay at or above 1.3 for the idle wait to be positive.
            delay = 4;
        }

        private void Start()
        {
            StartCoroutine(ShootLoop());
        }

        private void OnDrawGizmosSelected()
        {
            // The sphere moves bulletSpeed units along forward on each editor redraw and wraps
            // back at 10 units, previewing the shot's path.
            if (gizmoTime >= maxGizmoTime)
                gizmoTime = 0;
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position + (transform.forward * gizmoTime), 0.25f);
            gizmoTime += bulletSpeed;
        }

        private IEnumerator ShootLoop()
        {
            while (canDamage)
            {
                Charge.SetActive(false);
                yield return new WaitForSeconds(delay - 1.3f);
                Fire.SetActive(false);
                if (animator)
                    animator.SetTrigger("Shoot");
                Charge.SetActive(true);
                yield return new WaitForSeconds(1.3f);
                Fire.SetActive(true);
                Shoot(0.5f, 0.0f);
            }
        }

        public override void Off()
        {
            StopAllCoroutines();
        }

        private void Shoot(float forwardOffset, float heightOffset)
        {
            GameObject projectileInstance = (GameObject)Instantiate(
                projectilePrefab,
                transform.position + transform.forward * forwardOffset + new Vector3(0, heightOffset, 0),
                transform.rotation);
            projectileInstance.GetComponent<Projectile>().speed = bulletSpeed;
            projectileInstance.GetComponent<Projectile>().damage = 1;
        }
    }
}
