/*
 * Drives a fire trap on a repeating coroutine: sparks warn, flames emit, the hitbox opens for one
 * second, then everything winds down and the cycle restarts. Each cycle can hurt the player once
 * and the buddy once, and Off halts it.
 */
using System.Collections;
using UnityEngine;
using ParticlePlayground;

namespace Traps
{
    public class FireTrapController : BaseTrap
    {
        public GameObject Sparks;
        public PlaygroundParticlesC _Particles;
        private BoxCollider _Col;
        private bool _buddyHit;

        private void Awake()
        {
            base.Awake();
            // With a 3 s delay, one cycle lasts 5 s: 3 s of sparks, 0.25 s of flame before the
            // hitbox, 1 s of hitbox, then 0.75 s winding down.
            delay = 3.0f;
            _Col = GetComponent<BoxCollider>();
            _Col.enabled = false;
            damageAmount = 1;
            if (gameObject.activeSelf)
                StartCoroutine(waitGo(delay));
        }

        private IEnumerator waitGo(float time)
        {
            Sparks.SetActive(true);

            yield return new WaitForSeconds(time / 2.0f);

            yield return new WaitForSeconds(time / 2.0f);
            _Particles.emit = true;
            yield return new WaitForSeconds(0.25f);
            _Col.enabled = true;
            yield return new WaitForSeconds(1.0f);
            _Col.enabled = false;
            canDamage = false;
            _buddyHit = false;
            yield return new WaitForSeconds(0.25f);
            _Particles.emit = false;
            yield return new WaitForSeconds(0.5f);
            Sparks.SetActive(false);

            // Each cycle starts a fresh coroutine for the next, so the loop runs until Off stops
            // all coroutines.
            StartCoroutine(waitGo(delay));
        }

        private void OnTriggerStay(Collider other)
        {
            // canDamage is inverted: false still allows a hit, and true blocks further damage
            // until the cycle clears it.
            if (other.tag == "Player" && !canDamage)
            {
                PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).LoseHealth(damageAmount, gameObject);
                canDamage = true;
            }
            else if (!_buddyHit && other.gameObject.GetComponent<NugBuddy>())
            {
                NugBuddy.Get.LoseHealth(1);
                _buddyHit = true;
            }
        }
        public override void Off()
        {
            StopAllCoroutines();
            _Particles.emit = false;

            if (_Col != null)
                _Col.enabled = false;
        }
    }
}
