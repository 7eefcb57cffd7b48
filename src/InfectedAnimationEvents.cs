/*
 * Animation events open the linked attack controller's damage window; closing it also ends its
 * attacking state.
 */
using UnityEngine;

public class InfectedAnimationEvents : MonoBehaviour {

	public InfectedEnemyAttackController infectedController;

	public void StartDamage() {
        infectedController.canDamage = true;
	}

    public void StopDamage()
    {
        infectedController.canDamage = false;
        infectedController.attacking = false;
    }
}
