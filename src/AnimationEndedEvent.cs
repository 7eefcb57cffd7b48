/*
 * Forwards an animation event's attack string to the builder boss controller's
 * WarningAnimationEnded.
 */
using UnityEngine;

public class AnimationEndedEvent : MonoBehaviour {

    public BuilderBossController builderController;

    public void NotifyBoss(string attack)
    {
        builderController.WarningAnimationEnded(attack);
    }
}
