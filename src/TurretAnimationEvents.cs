/*
 * Handlers called by name from turret animation events. Charge turns on the charge particles and
 * turns off the shoot particles. Shoot reverses that and fires the controller's attack.
 * chargeParticle must be assigned, while the shoot particles and controller are optional.
 */
using UnityEngine;

public class TurretAnimationEvents : MonoBehaviour
{
	public DiglettEnemyController Controller;

	public ParticlePlayground.PlaygroundParticlesC chargeParticle;
	public ParticlePlayground.PlaygroundParticlesC shootParticle;
	
	private void Charge()
	{
		chargeParticle.Emit(true);

		if (shootParticle)
			shootParticle.Emit(false);
	}

	private void Audio()
	{
		if (AudioHQ.instance)
			AudioHQ.instance.Play_SX_Turret_BulletAttack(gameObject);
	}

	private void Shoot()
	{
		chargeParticle.Emit(false);

		if (shootParticle)
			shootParticle.Emit(true);

		if (Controller)
			Controller.Attack();
	}
}
