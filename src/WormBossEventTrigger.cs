/*
 * Turns animation events into calls on parent components. Most methods forward by name with
 * SendMessageUpwards, which reaches this GameObject and its ancestors, including private methods
 * such as those in WormBoss. A few also play AudioHQ sounds, some only on the Coastal track, and
 * SlamShake also shakes the room camera.
 */
using UnityEngine;

public class WormBossEventTrigger : MonoBehaviour {
    //Audio
    public GameObject AudioLocation;


    /// <summary>
    /// Makes the first RockDig_Emerge call silent.
    /// </summary>
    private bool isFirstEmerge = true;


    public void AttackEndedEvent() {
        // This is the only relay here that tolerates having no receiver.
        SendMessageUpwards("AttackEnded", null, SendMessageOptions.DontRequireReceiver);
    }

    public void DugDown() {
        SendMessageUpwards("DigAction");
    }

    /// <summary>
    /// 0 disables slam damage; any other value enables it.
    /// </summary>
    public void CanDamage(int i) {
        if (i == 0) {
            SendMessageUpwards("DoNotLetDamage");
        } else {
            SendMessageUpwards("LetDamage");
        }
    }

    public void ShrinkMound() {
        SendMessageUpwards("ShrinkDirtMound");
    }

    public void RockOn() {
        SendMessageUpwards("DirtMoundOn");
    }

    public void RockOff() {
        SendMessageUpwards("DirtMoundOff");
    }

    public void spawnStelag() {
        // Passes 5 as the times argument of stelagFall.
        SendMessageUpwards("stelagFall", 5);
    }

    public void SlamShake() {
        CameraController.Get.roomShake = true;
        // Each slam impact also checks whether a dead, fallen boss should finish.
        SendMessageUpwards("CheckDead");

        if (AudioHQ.instance != null) {
            AudioHQ.instance.Play_SX_Boss_Worm_Slam_Impact(AudioLocation);
        }
    }

    public void SlamAgain() {
        SendMessageUpwards("SlamAttack");
    }

    public void StopFollow() {
        SendMessageUpwards("StopFollowing");
    }

    public void ShowSlamProjector() {
        SendMessageUpwards("SlamProjectorOn");

        //Audio - coastal shadow of the chain
        if (AudioHQ.instance != null) {
            // The chain shadow sound plays only on the Coastal track, while the projector is shown
            // on every track.
            if ( PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Coastal ) { 
                AudioHQ.instance.Play_SX_Boss_WS_Lash_Attack_Shadowcast(AudioLocation);
            }
        }
    }

    public void HideSlamProjector() {
        SendMessageUpwards("SlamProjectorOff");
    }

    public void showBreathProjector() {
        SendMessageUpwards("breathProjectorOn");
    }

    public void hideBreathProjector() {
        SendMessageUpwards("breathProjectorOff");
    }

    public void ContinueFollow() {
        SendMessageUpwards("ContinueFollowing");
    }

    public void Spit() {
        SendMessageUpwards("SpitAttackTrigger");
    }

    public void SpitAgain() {
        SendMessageUpwards("SpitAttack");
    }

    public void Falling() {
        SendMessageUpwards("HasFallen");
    }

    public void Breath() {
        SendMessageUpwards("BreathAttack");
    }

    public void lashOn() {
        SendMessageUpwards("electricLashOn");
    }

    public void lashOff() {
        SendMessageUpwards("electricLashOff");
    }

    public void dyingSplash() {
        SendMessageUpwards("deathSplash");
    }


    //Audio
    public void RockDig_Initial() {
        if (AudioHQ.instance != null) {
            AudioHQ.instance.Play_SX_Boss_Worm_RockDig_Initial(AudioLocation);
        }
    }

    public void RockDig_Emerge() {
        // The first call only clears isFirstEmerge, so the emerge sound plays from the second call
        // on; a null AudioHQ.instance also falls to the else branch.
        if ( AudioHQ.instance != null && !isFirstEmerge) {
            AudioHQ.instance.Play_SX_Boss_Worm_RockDig_Emerge(AudioLocation);
        }
        else{
            isFirstEmerge = false;
        }
    }

    public void Audio_Lash_Return() {
        if (AudioHQ.instance != null ) {
            if ( PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Coastal ) { 
                AudioHQ.instance.Play_SX_Boss_WS_Lash_Attack_Return(AudioLocation);
            }
        }
    }

    public void Audio_Lash_Emerge() {
        if (AudioHQ.instance != null ) {
            if ( PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Coastal ) { 
                AudioHQ.instance.Play_SX_Boss_WS_Lash_Attack_Emerge(AudioLocation);
            }
        }
    }

    public void Audio_Mortar_Ready() {
        if (AudioHQ.instance != null ) {
            if ( PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Coastal ) { 
                AudioHQ.instance.Play_SX_Boss_WS_Mortar_Ready(AudioLocation);
            }
        }
    }
}
