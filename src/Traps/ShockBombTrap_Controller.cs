/*
 * Launches four shock bombs at 3 seconds and then every 8 seconds. One second after each volley,
 * Connect links the bombs and starts them. Off cancels only Shoot, so a pending Connect still
 * links the last volley.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Traps
{
    public class ShockBombTrap_Controller : BaseTrap
    {
        private List<ShockBomb> _List = new List<ShockBomb>();

        private void Awake()
        {
            base.Awake();
            delay = 8.0f;
            damageAmount = 1;
            InvokeRepeating("Shoot", 3, delay);
            InvokeRepeating("Connect", 4, delay);
        }

        private void Shoot()
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject g = Instantiate(Resources.Load("Projectiles/ShockBomb"), new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity) as GameObject;
                g.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.5f, 1.5f), Random.Range(-1.0f, 1.0f)) * 5.0f, ForceMode.Impulse);
                _List.Add(g.GetComponent<ShockBomb>());
            }
        }
        public override void Off()
        {
            CancelInvoke("Shoot");
        }

        private void Connect()
        {
            // Each bomb links to the next one with flag false, with the last wrapping to the
            // first. It also links to the bomb two ahead with flag true when that bomb exists.
            // With four bombs this gives the ring 0-1-2-3-0 plus the links 0-2 and 1-3.
            for (int i = 0; i < _List.Count; i++)
            {
                if (i < _List.Count - 1)
                {
                    _List[i].SetPos(_List[i + 1].gameObject, false);
                }
                else
                {
                    _List[i].SetPos(_List[0].gameObject, false);
                }
                if (_List.Count > i + 2)
                {
                    _List[i].SetPos(_List[i + 2].gameObject, true);
                }
                StartCoroutine(_List[i].Go());
            }
            // Clearing the list keeps each volley separate from the next.
            _List.Clear();
        }
    }
}
