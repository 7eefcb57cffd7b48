using UnityEngine;
using System.Collections;

public class ReturnProjectile : MonoBehaviour
{

    IEnumerator damagePlayer;

    void OnTriggerEnter(Collider other)
    {
            if (other.tag == "Player")
            {
                damagePlayer = DamagePlayer(other.GetComponent<PlayerController>().playerNum);
                StartCoroutine(damagePlayer);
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
                StopCoroutine(damagePlayer);
            }
        
    }

    IEnumerator DamagePlayer(int playerNum)
    {
        while (true)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseHealth(1);
            yield return null;
        }

    }
}
