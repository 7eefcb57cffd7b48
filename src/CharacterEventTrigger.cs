/*
 * Forwards each public call to the player controller selected by playerNum, looking it up through
 * PlayersManagementSystem every time. On and Off open and close a sword-hit window by toggling the
 * hit detector object, its attack state and the weapon trail, and the remaining methods pass
 * straight through.
 */
using UnityEngine;
using Animations;

public class CharacterEventTrigger : MonoBehaviour {
	public GameObject swordsmanHitDetectorObj;
	private SwordHitDetector swordsmanHitDetector;

    [HideInInspector]
    public int playerNum;
    public Xft.XWeaponTrail swordsmanWeaponTrail;
	// Use this for initialization
	void Awake () {
		// swordsmanHitDetectorObj must carry a SwordHitDetector, which is cached once for On and
		// Off.
		swordsmanHitDetector = swordsmanHitDetectorObj.GetComponent<SwordHitDetector>();
	}
    /// <summary>
    /// Does nothing while the player is dead or dashing. Otherwise it activates the detector object
    /// before calling StartAttack, then starts the trail and plays the slash sound.
    /// </summary>
    public void On()
    {
        if (!PlayersManagementSystem.instance.GetPlayerController(playerNum).isAlive)
        {
            return;
        }
        if (PlayersManagementSystem.instance.GetPlayerController(playerNum).GetIsDashing())
        {
            return;
        }

        swordsmanHitDetectorObj.SetActive(true);
        swordsmanHitDetector.StartAttack();
        swordsmanWeaponTrail.Activate();
        PlayersManagementSystem.instance.GetPlayerController(playerNum).SlashSound();
    }

    /// <summary>
    /// Has no alive or dash check, so it always closes the window and calls EndSlash. The trail
    /// fades out over 0.1 seconds.
    /// </summary>
    public void Off()
    {
        swordsmanHitDetectorObj.SetActive(false);
        swordsmanHitDetector.EndAttack(true);
        swordsmanWeaponTrail.StopSmoothly(0.1f);

        PlayersManagementSystem.instance.GetPlayerController(playerNum).EndSlash();
    }
    public void EndCombo()
    {
        PlayersManagementSystem.instance.GetPlayerController(playerNum).ComboOver();
    }

    public void StartSlashMovement(float speed)
    {
        PlayersManagementSystem.instance.GetPlayerController(playerNum).AttackDashStart(speed);
    }

    public void EndSlashMovement()
    {
        PlayersManagementSystem.instance.GetPlayerController(playerNum).AttackDashEnd();
    }

    public void CombatOff()
    {
        PlayersManagementSystem.instance.GetPlayerController(playerNum).TurnCombatOff();
    }

    public void CheckForRecall()
    {
        PlayersManagementSystem.instance.GetPlayerController(playerNum).RecallCheck();
    }

    public void PlaceTheRecall()
    {
        PlayersManagementSystem.instance.GetPlayerController(playerNum).PlaceRecall();
    }

    public void Recall()
    {
        PlayersManagementSystem.instance.GetPlayerController(playerNum).Recall(false);
    }
}
