/*
 * On Start, switches on emission for every assigned Playground particle system; Update is empty.
 */
using UnityEngine;
using ParticlePlayground;

public class StartParticlesOnSpawn : MonoBehaviour
{
    public PlaygroundParticlesC[] particles;

    void Start()
    {
        for (int i = 0; i < particles.Length; ++i)
        {
            particles[i].emit = true;
        }
    }

    void Update()
    {

    }
}
