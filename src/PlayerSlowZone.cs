/*
 * Slows a player while they are inside this trigger. On entry it stores the player's current Speed
 * by player number, flags the controller as slow-zoned and passes Speed times zoneSpeed to
 * ChangeSpeed. On exit it clears the flag and passes the stored Speed back.
 */
using UnityEngine;

public class PlayerSlowZone : MonoBehaviour
{
    public float zoneSpeed;
    /// <summary>
    /// Indexed by playerNum, so only player numbers 0 and 1 fit.
    /// </summary>
    float[] oSpeed = new float[2];

	void Start ()
    {
		
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            int id = other.GetComponent<PlayerData.PlayerManager>().playerNum;

            oSpeed[id] = PlayersManagementSystem.instance.GetPlayerManager(id).Speed;

            PlayersManagementSystem.instance.GetPlayerController(id).isSlowZoned = true;

			float animSpeed = oSpeed[id] * zoneSpeed;
			// Example: Speed 10 and zoneSpeed 0.5 give animSpeed 5 and lerpSpeed 0.45.
			float lerpSpeed = animSpeed * 0.09f;
			PlayersManagementSystem.instance.GetPlayerController(id).SlowAnimSpeed = animSpeed;
			PlayersManagementSystem.instance.GetPlayerController(id).ChangeSpeed (lerpSpeed, animSpeed, true);
		}
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            int id = other.GetComponent<PlayerData.PlayerManager>().playerNum;

			PlayersManagementSystem.instance.GetPlayerController(id).isSlowZoned = false;

			float lerpSpeed = oSpeed[id] * 0.09f;
			PlayersManagementSystem.instance.GetPlayerController(id).ChangeSpeed (lerpSpeed, oSpeed[id], true );
		}
    }
}
