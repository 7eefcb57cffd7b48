/*
 * Pooled slime shell. Initialize plays the legacy Animation, resets the splitter particle's
 * scatter scale to one and plays the spawn sound. Deactivate disables every capsule collider on
 * the object and hides each listed object. It also stops the movement sound when the EnemyMover's
 * slimeMove flag is set.
 */
using UnityEngine;

using DralaVia.Pooling;
using Enemies;
using ParticlePlayground;

public class Slime_Overhead : MonoBehaviour, iPoolable
{
    public Animation Anim;
    public GameObject[] ToTurnOff;

    public void Deactivate()
    {
        CapsuleCollider[] col = GetComponents<CapsuleCollider>();
        for (int i = 0; i < col.Length; ++i)
        {
            col[i].enabled = false;
        }

        for (int i = 0; i < ToTurnOff.Length; ++i)
        {
            ToTurnOff[i].SetActive(false);
        }

        if (AudioHQ.instance && GetComponent<EnemyMover>().slimeMove)
        {
            AudioHQ.instance.Stop_SX_Slime_Movement(gameObject);
        }
    }

    public void Initialize()
    {
        Anim.Play();

        if (GetComponent<EnemySplitter>().Particle)
        {
            GetComponent<EnemySplitter>().Particle.scatterScale = new Vector3(1, 1, 1);
        }

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Slime_Spawn(gameObject);
        }
    }
}
