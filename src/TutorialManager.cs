using PlayerData;
using UnityEngine;

// The tutorial dungeon's manager (only that scene holds one, so Get is null elsewhere): opens the tutorial once its scene has
// loaded, notes the steps the player has done (hitting the dummy, using the laser) and marks the tutorial completed when the
// player takes its portal.
public class TutorialManager : MonoBehaviour
{
    private static TutorialManager _system;

    public static TutorialManager Get
    {
        get
        {
            if (_system == null)
            {
                _system = FindObjectOfType<TutorialManager>();
            }
            return _system;
        }
    }

    bool hitDummy;
    bool usedLazer;
    bool tutDone;

    void Start()
    {
        UI.UI_Manager.instance.EnableLoading(false);
        PlayerDataManager.instance.Analytics.StartTutorial();
    }

    public void HitDummy()
    {
        if (!hitDummy)
            PlayerDataManager.instance.Analytics.Melee();
        hitDummy = true;
    }

    public void UsedLazer()
    {
        if (!usedLazer)
            PlayerDataManager.instance.Analytics.Beam();
        usedLazer = true;
    }

    public void TutDone()
    {
        tutDone = true;
        PlayerDataManager.instance.Data.TutorialCompleted = true;
        PlayersManagementSystem.instance.SaveStats();
    }
}
