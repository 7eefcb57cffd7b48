using UnityEngine;

//The machine bosses' spider: its clips' events, passed up to the boss (TheMachineBoss) that runs the drop
public class SpiderEventTrigger : MonoBehaviour {

    public void Dropped() {
        SendMessageUpwards("SpiderDropped");
    }

    public void HurtOff() {
        SendMessageUpwards("SpiderHurtOff");
    }

    public void ColliderOff() {
        SendMessageUpwards("SpiderColliderOff");
    }

    public void Ascended() {
        SendMessageUpwards("SpiderAscended");
    }

    public void Died() {
        SendMessageUpwards("SlamSpiderDied");
    }
}
