/*
 * Turns particle emission on or off for the assigned Particle Playground system.
 */
using UnityEngine;
using ParticlePlayground;

public class DieBossFireController : MonoBehaviour
{
    public PlaygroundParticlesC _Particles;

	public void On ()
    {
        _Particles.emit = true;
    }
	
    public void Off()
    {
        _Particles.emit = false;
    }
}
