using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    protected EnemyMover enemyMover;

    [HideInInspector]
    public PlayerController player;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetMover(EnemyMover mover)
    {
        enemyMover = mover;
        player = mover.player.GetComponent<PlayerController>();
    }

    public virtual void Attack() { }


}
