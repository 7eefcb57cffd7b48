/*
 * Applies damage when a boss slam touches a player or a NugBuddy, using Unity collision and
 * trigger callbacks that all run the same checks. Every callback returns early until canHurtPlayer
 * is set true. Both Enter and Stay callbacks deal damage, so contact that lasts several physics
 * steps hits once per step.
 */
using UnityEngine;

public class BossSlamHitDetector : MonoBehaviour {
    /// <summary>
    /// When true, each player hit first overwrites _damage with BuilderBossController.fireDamage,
    /// replacing any value set through damage.
    /// </summary>
    public bool isFire;
    /// <summary>
    /// When true, a player at health 1 or lower is passed zero damage instead. For example, health
    /// 1 gets LoseHealth(0), while health 3 gets the full _damage.
    /// </summary>
    public bool isTut;

    private int _damage = 1;
    public int damage
    {
        get { return _damage; }
        set { _damage = value; }
    }

    public bool canHurtPlayer = false;

    void OnCollisionEnter(Collision other)
    {
        DetectCollision(other);
    }

    void OnCollisionStay(Collision other)
    {
        DetectCollision(other);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!canHurtPlayer)
            return;

        if (other.gameObject.tag == "Player")
        {
            if (isFire)
                _damage = BuilderBossController.fireDamage;

            // The Player-tagged object must carry a PlayerController, because its playerNum
            // selects which player manager takes the hit.
            if (!isTut || PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).Health > 1)
                PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).LoseHealth(_damage, gameObject, false);
            else
                PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).LoseHealth(0, gameObject, false);
        }
        else if(other.gameObject.GetComponent<NugBuddy>())
        {
			// The buddy always loses 1, ignoring _damage and isFire, and the hit goes through
			// NugBuddy.Get rather than the touched component.
			NugBuddy.Get.LoseHealth(1);
		}
    }

    void OnTriggerStay(Collider other)
    {
        if (!canHurtPlayer)
            return;

        if (other.gameObject.tag == "Player")
        {
            if (isFire)
                _damage = BuilderBossController.fireDamage;

            if (!isTut || PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).Health > 1)
                PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).LoseHealth(_damage, gameObject, false);
            else
                PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).LoseHealth(0, gameObject, false);
        }
        else if (other.gameObject.GetComponent<NugBuddy>())
        {
            NugBuddy.Get.LoseHealth(1);
        }
    }

    /// <summary>
    /// Both collision callbacks use this method, reaching components through other.gameObject
    /// because a Collision is not itself a Collider.
    /// </summary>
    protected void DetectCollision(Collision other)
    {
        if (!canHurtPlayer)
            return;

        if (other.gameObject.tag == "Player")
        {
            if (isFire)
                _damage = BuilderBossController.fireDamage;

            if (!isTut || PlayersManagementSystem.instance.GetPlayerManager(other.gameObject.GetComponent<PlayerController>().playerNum).Health > 1)
                PlayersManagementSystem.instance.GetPlayerManager(other.gameObject.GetComponent<PlayerController>().playerNum).LoseHealth(_damage, gameObject, false);
            else
                PlayersManagementSystem.instance.GetPlayerManager(other.gameObject.GetComponent<PlayerController>().playerNum).LoseHealth(0, gameObject, false);
        }
        else if (other.gameObject.GetComponent<NugBuddy>())
        {
            NugBuddy.Get.LoseHealth(1);
        }
    }
}
