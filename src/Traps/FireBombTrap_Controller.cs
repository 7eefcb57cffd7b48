/*
 * Every 3 seconds, starting after 3 seconds, loads the FireBomb_Trap prefab from Resources and
 * lobs it from 0.5 above the trap. The impulse has x and z between -5 and 5 and y between 2.5 and
 * 7.5. Off cancels the repeats.
 */
using UnityEngine;

namespace Traps
{
    public class FireBombTrap_Controller : BaseTrap
    {
        private void Awake()
        {
            base.Awake();
            delay = 3.0f;
            damageAmount = 1;
            InvokeRepeating("Shoot", delay, delay);
        }

        private void Shoot()
        {
            GameObject g = Instantiate(Resources.Load("Projectiles/FireBomb_Trap"), new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity) as GameObject;
            g.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.5f, 1.5f), Random.Range(-1.0f, 1.0f)) * 5.0f, ForceMode.Impulse);
        }
        public override void Off()
        {
            CancelInvoke("Shoot");
        }
    }
}
