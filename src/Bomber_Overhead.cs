/*
 * Pooled bomber lifecycle: Deactivate disables the capsule collider and the listed objects, and
 * Initialize re-enables the collider, starts the glow and starts movement a second later.
 */
using UnityEngine;
using DralaVia.Pooling;

public class Bomber_Overhead : MonoBehaviour, iPoolable
{
    public GameObject[] ToTurnOff;

    public void Deactivate()
    {
        GetComponent<CapsuleCollider>().enabled = false;
        for (int i = 0; i < ToTurnOff.Length; i++)
        {
            ToTurnOff[i].SetActive(false);
        }
    }
    public void Initialize()
    {
        GetComponent<CapsuleCollider>().enabled = true;
        GetComponent<PulseByDistance>().StartGlow();
        // Invoke looks the method up by its string name, so Go must keep that exact name.
        Invoke("Go", 1);
    }

    void Go()
    {
        GetComponent<EnemyMover>().StartMovement();
    }

}
