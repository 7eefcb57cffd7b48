using UnityEngine;


/// <summary>
/// Called when Throw State or Flip State ends
/// Allows for easy flow from Skitterling's animations
/// </summary>
public class SkitterbotStateBehavior : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<SlimeAnimFinished>().AnimDone();
    }//end of OnStateExit()
}//end of SkitterbotStateBehavior
