/*
 * Each frame, finds the objects named Player1 and Player2 and, for every request flag that is set,
 * calls the matching cape activate or deactivate method on that player's
 * KickstarterItemHolderAndCheckerSpawner component. Player 2 flags are cleared after one call,
 * while player 1 flags stay set. The static instance and DontDestroyOnLoad keep one reachable
 * checker across scene loads.
 */
using UnityEngine;

public class KickstarterItemChecker : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start, so it is null for anything reading it before this object's first Start
    /// runs.
    /// </summary>
    public static KickstarterItemChecker instance;
	
	public GameObject player1;
	public GameObject player2;
	
	public bool player1ActivateBackerCape;
	public bool player1DeactivateBackerCape;
	public bool player1ActivateDefenderCape;
    public bool player1DeactivateDefenderCape;
 
    public bool player2ActivateBackerCape;
    public bool player2DeactivateBackerCape;
    public bool player2ActivateDefenderCape;
    public bool player2DeactivateDefenderCape;

   private void Start ()
    {
        instance = this;

        DontDestroyOnLoad(this.gameObject);
	}
	private void Update ()
	{
		// Looked up by name every frame rather than cached, so players recreated in a new scene
		// are picked up.
		player1 = GameObject.Find("Player1");
		player2 = GameObject.Find("Player2");
		
		// Player 1 flags are never reset here, so the call repeats each frame while the flag stays
		// true.
		if (player1ActivateBackerCape)
		{
			player1.GetComponent<KickstarterItemHolderAndCheckerSpawner>().activateBackerCape();
			
		}
		if (player1DeactivateBackerCape)
		{
			player1.GetComponent<KickstarterItemHolderAndCheckerSpawner>().deactivateBackerCape();
		}
		if (player1ActivateDefenderCape)
		{
			player1.GetComponent<KickstarterItemHolderAndCheckerSpawner>().activateDefenderCape();
		}
        if (player1DeactivateDefenderCape)
		{
			player1.GetComponent<KickstarterItemHolderAndCheckerSpawner>().deactivateDefenderCape();
		}
        if (player2ActivateBackerCape)
		{
			player2.GetComponent<KickstarterItemHolderAndCheckerSpawner>().activateBackerCape();
			// Clearing the flag after one call makes each player 2 request run once.
			player2ActivateBackerCape = false;
		}
		if (player2DeactivateBackerCape)
		{
			player2.GetComponent<KickstarterItemHolderAndCheckerSpawner>().deactivateBackerCape();
			player2DeactivateBackerCape = false;
		}
		if (player2ActivateDefenderCape)
		{
			player2.GetComponent<KickstarterItemHolderAndCheckerSpawner>().activateDefenderCape();
			player2ActivateDefenderCape = false;
		}
        if (player2DeactivateDefenderCape)
		{
			player2.GetComponent<KickstarterItemHolderAndCheckerSpawner>().deactivateDefenderCape();
			player2DeactivateDefenderCape = false;
		}
		
	}
}
