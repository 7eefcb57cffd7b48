// The final boss's scene (build index 3, "_FinalBoss") as Unity loads it: A*, the enemy and environment managers, the scene's manager
// (FinalBossSceneManager) with the four altars and the players' starting spots, the Adjudicator asleep until a weapon hits its heart,
// the end-of-run stage (EndGame.cs) and the managers every scene holds (Hub.Managers).
using UnityEngine;

public static class FinalBossScene
{
    public const int BuildIndex = 3;

    /// <summary>Builds the final boss's scene whenever the game loads build index 3.</summary>
    public static void Register() => SceneWiring.OnLoad(BuildIndex, Load);

    public static void Load()
    {
        EnemyGroups.Managers("FinalBossManagers");
        GameObject go = SceneWiring.Create("FinalBossSceneManager", typeof(FinalBossSceneManager));
        FinalBossSceneManager manager = go.GetComponent<FinalBossSceneManager>();
        manager.boss = Object.Instantiate(Resources.Load<GameObject>("Bosses/Adjudicator"), new Vector3(0, 0, 12), Quaternion.identity, go.transform).GetComponent<AjudDemo>();
        manager.OverAltarAnimators = new Animator[4];
        for (int i = 0; i < manager.OverAltarAnimators.Length; i++)
        {
            manager.OverAltarAnimators[i] = new GameObject("Altar" + i, typeof(Animator)).GetComponent<Animator>();
            manager.OverAltarAnimators[i].transform.SetParent(go.transform, false);
            manager.OverAltarAnimators[i].transform.localPosition = new Vector3(i * 6 - 9, 0, 20);
        }
        for (int i = 0; i < manager.playerStartPositions.Length; i++)
            manager.playerStartPositions[i].localPosition = new Vector3(i * 2 - 1, 0, 0);
        go.SetActive(true);
        Hub.Managers();
        EndGameStage.Load();
    }
}
