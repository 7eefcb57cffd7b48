/*
 * Forwards spin start and stop animation events to the assigned AutomatonEnemyAttack's hurting and
 * spinning methods.
 */
using UnityEngine;

public class AutomatonAnimationEvents : MonoBehaviour
{
    public AutomatonEnemyAttack automatonEnemyAttack;
    public void StartedSpinning()
    {
        automatonEnemyAttack.StartHurting();
    }
    public void StoppedSpinning()
    {
        automatonEnemyAttack.StopSpinning();
    }
}
