/*
 * Pool hooks for a totem: Deactivate stops its animator and hides the listed objects, and
 * Initialize replays the "Assemble" state from its start on layer 0.
 */
using UnityEngine;
using DralaVia.Pooling;

public class Totem_Overhead : MonoBehaviour, iPoolable
{
    public Animator Anim;
    public GameObject[] ToTurnOff;

    public void Deactivate()
    {
        Anim.Stop();
        
        for (int i = 0; i < ToTurnOff.Length; i++)
            ToTurnOff[i].SetActive(false);
    }

    public void Initialize()
    {
        Anim.Play("Assemble", 0, 0);
    }
}
