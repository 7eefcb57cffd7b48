/*
 * A spike trap armed by a player entering its trigger. It plays Primed, plays Go after delay (0.5
 * seconds), becomes harmful 0.25 seconds later for one second, then lowers again. While it is
 * harmful, every trigger-stay call takes damageAmount from a player, or 1 from NugBuddy through
 * NugBuddy.Get.
 */
using UnityEngine;
using System.Collections;

namespace Traps
{
    public class SpikeTrapController : BaseTrap
    {
        private Animator _Animator;
        private bool activated;

        private void Awake()
        {
            base.Awake();
            _Animator = GetComponent<Animator>();
            delay = 0.5f;
            damageAmount = 1;
        }

        public override void Off()
        {
            Down();
            // Disabling the collider stops further enter and stay calls, so the trap cannot arm
            // again.
            GetComponent<Collider>().enabled = false;
        }

        public void Down()
        {
            activated = false;
            canDamage = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player" && !activated)
            {
                StartCoroutine(waitGo(delay));
                // activated blocks re-arming until Down runs at the end of waitGo.
                activated = true;
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (activated && canDamage)
            {
                if (other.tag == "Player" && canDamage)
                {
                    PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).LoseHealth(damageAmount, gameObject);
                }
                else if (other.gameObject.GetComponent<NugBuddy>())
                {
                    NugBuddy.Get.LoseHealth(1);
                }
            }
        }

        private IEnumerator waitGo(float time)
        {
            _Animator.SetTrigger("Primed");

            yield return new WaitForSeconds(time);
            _Animator.SetTrigger("Go");
            yield return new WaitForSeconds(0.25f);
            canDamage = true;
            yield return new WaitForSeconds(1.0f);
            Down();
        }
    }
}
