/*
 * Pooled enemy shell. Initialize replays the Intro animation from the start, enables the capsule
 * collider, turns shine on and dig off, and invokes the assigned UnityEvent one second later.
 * Deactivate disables the collider, stops the animator, hides each listed object and turns off
 * both particle systems. Either particle system may be unassigned.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using DralaVia.Pooling;
using ParticlePlayground;

public class Skitterbot_Overhead : MonoBehaviour, iPoolable
{
    public Animator Anim;
    public UnityEvent _Event;
    public CapsuleCollider Col;
    public GameObject[] ToTurnOff;
    public PlaygroundParticlesC shine;
    public PlaygroundParticlesC dig;

    public void Deactivate()
    {
        Col.enabled = false;
        Anim.Stop();
        for (int i = 0; i < ToTurnOff.Length; ++i)
        {
            ToTurnOff[i].SetActive(false);
        }

        if (shine != null)
        { shine.emit = false; }

        if (dig != null)
        { dig.emit = false; }
    }

    public void Initialize()
    {
        Anim.Play("Intro", 0, 0f);
        Col.enabled = true;
        if (shine != null)
        { shine.emit = true; }

        if (dig != null)
        { dig.emit = false; }

        StartCoroutine(DelayStart());
    }

    IEnumerator DelayStart()
    {
        yield return new WaitForSeconds(1);

        _Event.Invoke();
    }
}
