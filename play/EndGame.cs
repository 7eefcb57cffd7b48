// The end-of-run results stage as the dungeon scene holds it (EndGameManager, shown by UI_Manager.EndGame): the stage hidden, five
// spots per loot box rarity, a holder per boss a run can meet, the results UI and its camera off until the run ends.
using EndGame;
using UnityEngine;

public static class EndGameStage
{
    const int BoxSpots = 5, BossSpots = 9;

    /// <summary>Builds the stage in the current scene, awake and waiting for the end of the run.</summary>
    public static EndGameManager Load()
    {
        GameObject go = SceneWiring.Create("EndGameManager", typeof(EndGameManager));
        EndGameManager manager = go.GetComponent<EndGameManager>();
        foreach (Transform holder in new[] { manager.CommonLootHolder, manager.UncommonLootHolder, manager.RareLootHolder, manager.EpicLootHolder })
            for (int i = 0; i < BoxSpots; i++) new GameObject("Box" + i).transform.SetParent(holder, false);
        manager.BossHolders = new Transform[BossSpots];
        for (int i = 0; i < BossSpots; i++)
        {
            manager.BossHolders[i] = new GameObject("Boss" + i).transform;
            manager.BossHolders[i].SetParent(manager.Container.transform, false);
        }
        manager.UI.gameObject.SetActive(false);
        manager.Cam.enabled = false;
        manager.NewPortalNotification.SetActive(false);
        go.SetActive(true);
        return manager;
    }
}
