/*
 * Tracks which of two players stand inside this object's trigger and shows or hides each player's
 * interact button on entry and exit. The private equip method activates the assigned defenderCape
 * object only when equipsDefenderCape is set.
 */
using PlayerItems;
using LannoDor;
using UI;
using UnityEngine;

public class KickstarterItemEquipper : MonoBehaviour
{
	
	public bool equipsDashEffect;
	public bool equipsBackerCape;
	public bool equipsDefenderCape;
	public bool equipsDefenderHelmet;
	
	public GameObject interactingPlayer;
	public GameObject defenderCape;
	
	private PlayerController playerInteracting;
	/// <summary>
	/// Indexed by playerNum, with one slot each for players 0 and 1.
	/// </summary>
	private bool[] touchingPlayers = new bool[2];

	private void Start()
	{
		
	}
	private void Update()
	{
		
	}
	
	private void equipKickstarterItem()
	{
		if (equipsDefenderCape)
		{
			defenderCape.SetActive(true);
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Player")
		{
			// The flag is set before the button is shown; on exit the button is hidden first and
			// the flag is cleared after.
			touchingPlayers [other.GetComponent<PlayerController> ().playerNum] = true;
			UI_Manager.instance.ShowPlayerButton (true, other.GetComponent<PlayerController> ().playerNum);
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		if (other.tag == "Player")
		{
			UI_Manager.instance.ShowPlayerButton (false, other.GetComponent<PlayerController> ().playerNum);
			touchingPlayers [other.GetComponent<PlayerController> ().playerNum] = false;
		}
	}
}
