/*
 * Pool hooks for a swarm enemy's overhead object. Deactivate disables all capsule colliders on
 * this object and hides the listed objects. Initialize re-enables the colliders and invokes _Event
 * one second later. The colliders are cached in Awake, which must run before the pool calls either
 * hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DralaVia.Pooling;

public class Swarm_Overhead : MonoBehaviour, iPoolable
{
    public GameObject _Root;
    public GameObject[] ToTurnOff;
    private CapsuleCollider[] cols;

    public UnityEvent _Event;

    private void Awake()
    {
        cols = GetComponents<CapsuleCollider>();
    }

    public void Deactivate()
    {
        for (int i = 0; i < cols.Length; i++)
            cols[i].enabled = false;
        
        for (int i = 0; i < ToTurnOff.Length; i++)
            ToTurnOff[i].SetActive(false);
    }

    public void Initialize()
    {
        for (int i = 0; i < cols.Length; i++)
            cols[i].enabled = true;
        
        StartCoroutine(DelayStart());
    }

    private IEnumerator DelayStart()
    {
        // If the object is disabled within this second, the coroutine stops and the event is not
        // fired.
        yield return new WaitForSeconds(1);

        _Event.Invoke();
    }
}
