/*
 * Relays an animation event call to the assigned UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimFinished : MonoBehaviour
{
    public UnityEvent _Event;

    public void AnimDone()
    {
        _Event.Invoke();
    }
}
