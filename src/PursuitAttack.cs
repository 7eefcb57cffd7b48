using UnityEngine;

/// <summary>
/// The Adjudicator's launched hands. quePursuit picks a player; while the pursuit lasts the container slides after
/// them on the ground, so the hands its animator plays come down where the player runs.
/// </summary>
public class PursuitAttack : MonoBehaviour
{
    public float followSpeed = 6f;
    public float pursuitDuration = 3f;

    Transform target;
    float timeLeft;

    public void quePursuit()
    {
        target = PlayersManagementSystem.instance.GetRandomPlayerController().transform;
        timeLeft = pursuitDuration;
    }

    void Update()
    {
        if (target == null || timeLeft <= 0)
        {
            return;
        }

        timeLeft -= Time.deltaTime;
        Vector3 goal = new Vector3(target.position.x, transform.position.y, target.position.z);
        transform.position = Vector3.MoveTowards(transform.position, goal, followSpeed * Time.deltaTime);
    }
}
