using UnityEngine;

//Keeps this object (e.g. the audio listener) on a player; switches to another living player when its target dies.
public class Follow : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    void LateUpdate()
    {
        if (target == null && PlayersManagementSystem.instance && PlayersManagementSystem.instance.playerCount > 0)
        {
            target = PlayersManagementSystem.instance.GetPlayerController(0).transform;
        }
        if (target)
        {
            transform.position = target.position + offset;
        }
    }

    public void switchFollowTarget()
    {
        for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
        {
            PlayerController p = PlayersManagementSystem.instance.GetPlayerController(i);
            if (p && p.isAlive && p.transform != target)
            {
                target = p.transform;
                return;
            }
        }
    }
}
