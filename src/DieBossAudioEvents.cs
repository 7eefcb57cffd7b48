using UnityEngine;

/// <summary>
/// Sounds of the Die boss raised by its animation events. NewDieBossController arms canDrop before the die drops onto
/// an attack and canLift when it lifts back up, so each plays once per attack; nothing plays during the intro.
/// </summary>
public class DieBossAudioEvents : MonoBehaviour
{
    public bool isIntro = true;
    public bool canDrop;
    public bool canLift;

    // Animation event: the die drops down to its attack.
    public void DieDrop()
    {
        if (isIntro || !canDrop)
        {
            return;
        }

        canDrop = false;
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Die_Stomp(gameObject);
        }
    }

    // Animation event: the die lifts back up after its attack.
    public void DieLift()
    {
        if (isIntro || !canLift)
        {
            return;
        }

        canLift = false;
        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Die_Spawn(gameObject);
        }
    }
}
