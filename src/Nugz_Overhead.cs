/*
 * Pooled enemy part: Deactivate hides each listed object, calls Emit(false) on each Playground
 * particle system and, if the audio manager exists, stops this object's turret hum. Initialize
 * does nothing.
 */
using UnityEngine;
using ParticlePlayground;

using DralaVia.Pooling;

public class Nugz_Overhead : MonoBehaviour, iPoolable
{
    public PlaygroundParticlesC[] Particles;
    public GameObject[] ToTurnOff;

    public void Deactivate()
    {
        for (int i = 0; i < ToTurnOff.Length; ++i)
        {
            ToTurnOff[i].SetActive(false);
        }

        for (int i = 0; i < Particles.Length; ++i)
        {
            Particles[i].Emit(false);
        }

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Stop_SX_Turret_Hum(this.gameObject);
        }
    }

    public void Initialize()
    {
        
    }
}
