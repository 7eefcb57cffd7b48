/*
 * Relays a hit on this object to the demo's HeartHit and plays the turtle boss damage sound here.
 */
using UnityEngine;


public class AjudicatorHeart : MonoBehaviour {

    [SerializeField] private AjudDemo AjudicatorDemo;

    public void Hit()
    {
        AjudicatorDemo.HeartHit();

        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_turtle", this.gameObject);
    }

}
