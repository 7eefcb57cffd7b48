/*
 * Fires the Animator trigger named by animBoolToPlay once, when the object starts.
 */
using UnityEngine;

public class NPCAnimation : MonoBehaviour
{
    public string animBoolToPlay;

    void Start()
    {
        GetComponent<Animator>().SetTrigger(animBoolToPlay);
    }

}
