/*
 * On Start, initializes this object's Slime_Overhead and then its EnemyMover.
 */
using UnityEngine;

public class SlimeTest : MonoBehaviour
{
    void Start()
    {
        GetComponent<Slime_Overhead>().Initialize();
        GetComponent<EnemyMover>().Initialize();
    }
}
