/*
 * Drives two cape objects from four one-shot request flags polled every frame. Update runs the
 * turn-on pass and then the turn-off pass. Each request it handles shows or hides the capes and
 * clears its own flag, so setting a flag acts only once.
 */
using UnityEngine;

public class KickstarterItemEquipperPlayer : MonoBehaviour
{
	public static KickstarterItemEquipperPlayer instance;
	
		public bool activateDefenderCape;
        public bool deactivateDefenderCape;
		public bool activateBackerCape;
        public bool deactivateBackerCape;
		
		public GameObject defenderCape;
		public GameObject backerCape;
		
    private void Start()
    {
        
    }
    private void Update()
    {
        turnOnCapes();
		// The off pass runs after the on pass, so if an activate flag and a deactivate flag are
		// both set in one frame, both capes end up hidden.
		turnOffCapes();
        
    }
	
	public void turnOnCapes ()
    {
        // Activating one cape hides the other and cancels any pending request for it. If both
        // activate flags are set, this branch clears the backer flag first, so only the defender
        // cape appears.
        if (activateDefenderCape)
        {
            activateBackerCape = false;
			backerCape.SetActive(false);
            defenderCape.SetActive(true);
            activateDefenderCape = false;
        }
        if (activateBackerCape)
        {
            activateDefenderCape = false;
			defenderCape.SetActive(false);
            backerCape.SetActive(true);
            activateBackerCape = false;
		}
    }
    public void turnOffCapes()
    {
        // Either deactivate flag hides both capes and clears both flags.
        if (deactivateDefenderCape)
        {
            deactivateBackerCape = false;
            backerCape.SetActive(false);
            defenderCape.SetActive(false);
            deactivateDefenderCape = false;
        }
        if (deactivateBackerCape)
        {
            deactivateDefenderCape = false;
            backerCape.SetActive(false);
            defenderCape.SetActive(false);
            deactivateBackerCape = false;
        }
    }
}
