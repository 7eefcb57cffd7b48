/*
 * Pool hooks for a stone enemy. Deactivate disables the collider, hides the listed objects and
 * stops particle emission. Initialize re-enables only the collider, so restoring anything else is
 * left to other code.
 */
using UnityEngine;
using DralaVia.Pooling;

public class LivingStone_Overhead : MonoBehaviour, iPoolable
{
    public ParticlePlayground.PlaygroundParticlesC[] Particles;
    public GameObject[] ToTurnOff;

    public CapsuleCollider col;

    public void Deactivate()
    {
        col.enabled = false;

        for (int i = 0; i < ToTurnOff.Length; i++)
            ToTurnOff[i].SetActive(false);
            
        for (int i = 0; i < Particles.Length; i++)
            Particles[i].Emit(false);
    }

    public void Initialize()
    {
        col.enabled = true;
    }
}
