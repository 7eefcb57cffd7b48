using UnityEngine;

public class AnimTrigger : MonoBehaviour {

    public Animator targetController;
    public string TriggerName;

    //Specifically for end of trailer - Bosss Three
    public Animator[] grinderControllers;
    public string endTrigger;



    public void triggerHit()
    {
        targetController.SetTrigger(TriggerName);
    }


    //Specifically for end of trailer - Bosss Three
    public void fightEnd()
    {
        grinderControllers[0].SetTrigger(endTrigger);
        grinderControllers[1].SetTrigger(endTrigger);
        grinderControllers[2].SetTrigger(endTrigger);
        grinderControllers[3].SetTrigger(endTrigger);
        grinderControllers[4].SetTrigger(endTrigger);
    }


}
