/*
 * A poolable effect object for a floating enemy. Initialize restarts the Entry animation from its
 * first frame and plays a spawn sound, and HumSound starts the hum sound. Deactivate stops the
 * hum, particles and animator, disables the sphere collider and listed objects, and zeroes the
 * local pose of each child of Parent.
 */
using UnityEngine;
using ParticlePlayground;
using DralaVia.Pooling;

public class JellyFish_Overhead : MonoBehaviour, iPoolable
{

    public Animator Anim;
    public Transform Parent;
    public GameObject[] ToTurnOff;
    public PlaygroundParticlesC[] Particles;

    public void Deactivate()
    {
        GetComponent<SphereCollider>().enabled = false;
        Anim.Stop();
        // Only the direct children of Parent are reset; deeper descendants keep their pose.
        foreach (Transform child in Parent)
        {
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        for (int i = 0; i < ToTurnOff.Length; i++)
        {
            ToTurnOff[i].SetActive(false);
        }
        for (int i = 0; i < Particles.Length; i++)
        {
            Particles[i].Emit(false);
        }
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Stop_SX_Floater_Hum(gameObject);
        }
    }

    public void Initialize()
    {
        Anim.Play("Entry", 0, 0);
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Floater_Spawn(gameObject);
        }
    }

    public void HumSound()
    {
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Floater_Hum(gameObject);
        }
    }
}
