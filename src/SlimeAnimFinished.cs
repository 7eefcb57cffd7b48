/*
 * When an animation finishes, invokes the configured event and re-enables the first two capsule
 * colliders on the root. The root needs at least two of them.
 */
using UnityEngine;
using UnityEngine.Events;

public class SlimeAnimFinished : MonoBehaviour
{
    public GameObject _Root;
    
    public UnityEvent _Event;

    public void AnimDone()
    {
        _Event.Invoke();

        CapsuleCollider[] col = _Root.GetComponents<CapsuleCollider>();

        col[0].enabled = true;
        col[1].enabled = true;
    }
}
