/*
 * Switches every active fire controller in the scene on or off together, and publishes itself
 * through a static instance set in Awake.
 */
using UnityEngine;


public class DieBossTowerAttack : MonoBehaviour
{
    public static DieBossTowerAttack instance { get; private set; }

    public GameObject _Center;

    private bool canGo;

    private void Awake()
    {
        instance = this;
    }

    public void On ()
    {
        canGo = true;
        // Searches the scene on each call, so controllers on inactive objects are skipped.
        DieBossFireController[] controllers = (DieBossFireController[])FindObjectsOfType(typeof(DieBossFireController));
        for(int i = 0; i < controllers.Length; i++)
        {
            controllers[i].On();
        }
    }

    public void Off()
    {
        canGo = false;
        DieBossFireController[] controllers = (DieBossFireController[])FindObjectsOfType(typeof(DieBossFireController));

        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i].Off();
        }
    }
}
