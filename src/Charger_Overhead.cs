/*
 * Pooling hooks for a charger's visuals: Deactivate turns off its capsule collider, stops the
 * Animator at the start of ChargingIdle and hides the listed objects and the Animator's object,
 * while Initialize plays the Animation and a spawn sound.
 */
using UnityEngine;
using DralaVia.Pooling;

public class Charger_Overhead : MonoBehaviour, iPoolable
{
    public Animation Animation;
    public Animator Anim;
    public GameObject[] ToTurnOff;

    public void Deactivate()
    {
        GetComponent<CapsuleCollider>().enabled = false;
        Anim.Play("ChargingIdle", 0, 0f);
        Anim.Stop();
        for(int i = 0; i < ToTurnOff.Length; i++)
        {
            ToTurnOff[i].SetActive(false);
        }
        Anim.gameObject.SetActive(false);
        Animation.gameObject.SetActive(true);
    }

    public void Initialize()
    {
        Animation.Play();
        if (AudioHQ.instance)
            AudioHQ.instance.Play_SX_Charger_Spawn(gameObject);
    }

}
