/*
 * Receives animation events and forwards them: particle eruption goes to the assigned controller,
 * and the dig sound starts or stops only when an audio manager instance exists.
 */
using UnityEngine;

public class LivingStoneAnimationEvents : MonoBehaviour
{
	public LivingStoneController livingStoneController;

	public void EruptParticles()
	{
		livingStoneController.EruptParticles();
	}

	public void DigStart()
	{
		if (AudioHQ.instance)
			AudioHQ.instance.Play_SX_Turret_Dig(gameObject);
	}

	public void DigStop()
	{
		if (AudioHQ.instance)
			AudioHQ.instance.Stop_SX_Turret_Dig(gameObject);
	}
}
