/*
 * Hooks for animation events: AttackAnim fires the UnityEvent assigned in the inspector, and
 * StartAudio plays a discharge sound chosen from the enemy's modifier.
 */
using UnityEngine;

public class PulseAnimEvent : MonoBehaviour
{
    public EnemyData Data;

    public UnityEngine.Events.UnityEvent _Event;
    public void AttackAnim()
    {
        _Event.Invoke();
    }

    public void StartAudio()
    {
        // None plays the green sound, ExplosiveShot the blue and Bullet the red. Any other
        // modifier plays nothing, and each sound is skipped when the audio manager is absent.
        switch (Data._Data.Modifier)
        {
            case Enemies.Enemy.EnemyModifier.None:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Floater_Green_Discharge(Data.gameObject);
                }
                break;
            case Enemies.Enemy.EnemyModifier.ExplosiveShot:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Floater_Blue_Discharge(Data.gameObject);
                }
                break;
            case Enemies.Enemy.EnemyModifier.Bullet:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Floater_Red_Discharge(Data.gameObject);
                }
                break;

        }//end of switch
    }
}
