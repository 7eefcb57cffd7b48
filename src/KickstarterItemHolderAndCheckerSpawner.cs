/*
 * Makes sure one copy of the assigned checker prefab exists when this object starts. It also
 * provides methods that show one cape object while hiding the other.
 */
using UnityEngine;

public class KickstarterItemHolderAndCheckerSpawner : MonoBehaviour
{
	public GameObject KickstarterItemChecker;
	public GameObject backerCape;
	public GameObject defenderCape;
	
    private void Start ()
    {	
		spawnKickstarterItemChecker();
	}
	private void Update ()
	{
		
	}
	
	public void spawnKickstarterItemChecker ()
	{
		// An existing copy is found by the name Unity gives an instantiated clone, the prefab name
		// with "(Clone)" appended, so this relies on that prefab name and on the clone not being
		// renamed.
		if (GameObject.Find("KickstarterItemChecker(Clone)") == null)
		{
			Instantiate(this.KickstarterItemChecker);
		}
	}
	
	public void activateBackerCape ()
	{
		// Each activate method hides the other cape first, so these methods show at most one cape
		// at a time.
		deactivateDefenderCape();
        backerCape.SetActive(true);
	}
	
	public void deactivateBackerCape ()
	{
		backerCape.SetActive(false);
	}
	
	public void activateDefenderCape ()
	{
		deactivateBackerCape();
        defenderCape.SetActive(true);
	}
	
	public void deactivateDefenderCape ()
	{
		defenderCape.SetActive(false);
	}
}
