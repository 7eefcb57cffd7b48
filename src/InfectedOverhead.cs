/*
 * A poolable piece that disables its collider and listed children when it returns to the pool. On
 * reuse it re-enables the collider and invokes _Event 1.5 seconds later.
 */
using UnityEngine.Events;
using UnityEngine;
using System.Collections;
using DralaVia.Pooling;

public class InfectedOverhead : MonoBehaviour, iPoolable
{
    public UnityEvent _Event;

    public GameObject[] ToTurnOff;
    public CapsuleCollider col;

    public void Deactivate()
    {
        col.enabled = false;
        for (int i = 0; i < ToTurnOff.Length; i++)
        {
            ToTurnOff[i].SetActive(false);
        }
    }

    public void Initialize()
    {
        col.enabled = true;
        StartCoroutine(DelayStart());      
    }

    IEnumerator DelayStart()
    {
        yield return new WaitForSeconds(1.5f);
        _Event.Invoke();
    }
}
