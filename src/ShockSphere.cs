/*
 * Trigger volume that damages what stays inside it, on every physics step. A Player-tagged
 * collider loses 1 health through its player manager, and a NugBuddy loses 1 through NugBuddy.Get.
 * Touching a Wall-tagged object destroys the sphere.
 */
using UnityEngine;
using System.Collections;

public class ShockSphere : MonoBehaviour
{


    IEnumerator damagePlayer;

    void OnTriggerStay(Collider other)
    {
        
            if (other.tag == "Player")
            {
                PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).LoseHealth(1);
            }
            else if (other.gameObject.GetComponent<NugBuddy>())
            {
                NugBuddy.Get.LoseHealth(1f);
            }
            if (other.gameObject.tag == "Wall")
            {
                Destroy(gameObject);
            }

        
    }

    void OnTriggerExit(Collider other)
    {
        
            if (other.tag == "Player")
            {
                StopCoroutine(damagePlayer);
            }
        
    }

    /// <summary>
    /// Takes 1 health from the given player every frame until the coroutine is stopped.
    /// </summary>
    IEnumerator DamagePlayer(int playerNum)
    {
        while (true)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseHealth(1);
            yield return null;
        }

    }
}
