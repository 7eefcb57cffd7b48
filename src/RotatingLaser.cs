/*
 * In Awake, sets up each beam with player 0 and ratio 0 and starts it. Awake runs once per
 * instance, not on each pool reuse.
 */
using UnityEngine;

public class RotatingLaser : MonoBehaviour, DralaVia.Pooling.iPoolable
{
    public ContinuousBeamShot[] beams;


    void Awake()
    {
        for (int i = 0; i < beams.Length; i++)
        {
            beams[i].Setup(0, 0);
            beams[i].Fire();
        }
    }

    public void Initialize()
    {
    }

    public void Deactivate()
    {
    }
}
