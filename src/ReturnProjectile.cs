/*
 * Damages whatever enters this trigger: a "Player" loses one health every frame until it leaves,
 * through a per-collider coroutine that enter and exit share via the dictionary, while a NugBuddy
 * loses one health once, through its shared instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReturnProjectile : MonoBehaviour
{

    Dictionary<Collider, IEnumerator> damagePlayers = new Dictionary<Collider, IEnumerator>();

    void OnTriggerEnter(Collider other)
    {
            if (other.tag == "Player")
            {
                // Stored per collider so OnTriggerExit can stop this exact coroutine.
                damagePlayers[other] = DamagePlayer(other.GetComponent<PlayerController>().playerNum);
                StartCoroutine(damagePlayers[other]);
            }
            else if (other.gameObject.GetComponent<NugBuddy>())
            {
                NugBuddy.Get.LoseHealth(1f);
            }
        
    }

    void OnTriggerExit(Collider other)
    {
        
        if (other.tag == "Player")
            {
                IEnumerator running;
                if (damagePlayers.TryGetValue(other, out running))
                {
                    StopCoroutine(running);
                    damagePlayers.Remove(other);
                }
            }
        
    }

    IEnumerator DamagePlayer(int playerNum)
    {
        while (true)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseHealth(1);
            // Yielding null resumes next frame, so damage depends on frame rate.
            yield return null;
        }

    }
}
