/*
 * On Start, runs Initialize on the DiglettEnemyController attached to this same object.
 */
using UnityEngine;

public class Nugz_Test : MonoBehaviour
{
    void Start()
    {
        GetComponent<DiglettEnemyController>().Initialize();
    }
}
