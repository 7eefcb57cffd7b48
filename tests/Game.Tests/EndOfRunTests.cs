using System.Collections.Generic;
using System.Linq;
using DungeonData;
using EndGame;
using Enemies;
using PlayerData;
using Training;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The end of a run: the hub's portal into the floor (the dungeon scene with its results stage), a run's records, then its end.</summary>
public class EndOfRunTests : HubTest
{
    GameData Data => PlayerDataManager.instance.Data;
    EndGame_UI Results => EndGameManager.instance.UI;

    public EndOfRunTests()
    {
        // Registered before the portal is taken, so the load can find the scene.
        DungeonScene.Register();
        Player.transform.position = Object.FindObjectOfType<DistortPortal>().transform.position;
        Engine.Step(60);
        Push("Interact");
        // Up to 1500 frames. The instance is checked first, so the wait does not touch a missing
        // one.
        for (int i = 0; i < 1500 && !(SceneManager.GetActiveScene().buildIndex == DungeonScene.BuildIndex && LocalDungeonData.instance && LocalDungeonData.instance.DungeonBuildComplete); i++)
            Engine.Step(1);
        Assert.True(LocalDungeonData.instance.DungeonBuildComplete);
        // the run: twelve slimes and an elite charger killed, seven common boxes and an epic one found, one boss beaten
        var room = new Room { _Type = RoomTypes.Enemy, Center = Player.transform.position + new Vector3(0, 0, 6), _Enemies = new List<EnemyObj>() };
        for (int i = 0; i < 12; i++) room._Enemies.Add(EnemyDataManager.instance.FindEnemy(Enemy.EnemyType.Slime, Enemy.EnemyRarity.Normal));
        room._Enemies.Add(EnemyDataManager.instance.FindEnemy(Enemy.EnemyType.Charger, Enemy.EnemyRarity.Elite));
        // A copy is iterated, so changes Death makes to AvailableEnemies cannot disturb the loop.
        EnemySpawnManager.instance.SpawnEnemies(room, -1);
        foreach (GameObject enemy in EnemySpawnManager.AvailableEnemies.ToArray()) enemy.GetComponent<EnemyData>().Death(false, 0);
        Engine.Step(2);
        // 7 + 1 = 8 boxes in the results.
        Data.LootBoxEndGameGroups[0].Amount = 7;
        Data.LootBoxEndGameGroups[3].Amount = 1;
        PlayerDataManager.bossNamesThisRun.Clear();
        // One boss name, so the results show "1".
        PlayerDataManager.bossNamesThisRun.Add("Ancient Assembler");
        Data.BossesThisRun[0] = "Ancient Assembler";     // as the boss lair writes it
        PlayerDataManager.instance.AddBoss();
    }

    // Back in the hub: the player walks to the portal and takes it, and the next floor generates
    void TheHubWorks()
    {
        Engine.Step(100);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Vector3 start = Player.transform.position, portal = Object.FindObjectOfType<DistortPortal>().transform.position;
        // Actions 7 and 6 held together, for up to 300 frames, until the player reaches the
        // portal's z.
        pad.SetActionState(7, false, -1f);
        pad.SetActionState(6, false, 1f);
        for (int i = 0; i < 300 && Player.transform.position.z < portal.z; i++) Engine.Step(1);
        pad.SetActionState(7, false, 0f);
        pad.SetActionState(6, false, 0f);
        // More than 8 units walked, so the player moved and did not just stand at the portal.
        Assert.True(Vector3.Distance(start, Player.transform.position) > 8f);
        Push("Interact");
        for (int i = 0; i < 1500 && !(LocalDungeonData.instance && LocalDungeonData.instance.DungeonBuildComplete); i++) Engine.Step(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    void Push(string action)
    {
        pad.SetActionState(action, true, 1f);
        Engine.Step(1);
        pad.SetActionState(action, false, 0f);
        Engine.Step(2);
    }

    /// <summary>
    /// Counts only the active direct children.
    /// </summary>
    static int Shown(Transform holder) => holder.Cast<Transform>().Count(t => t.gameObject.activeSelf);

    [Fact]
    public void ThePlayersDeathEndsTheRunAndItsResultsCountUpItsKillsBoxesAndBosses()
    {
        PlayersManagementSystem.instance.GetPlayerManager(0).Death();     // as the hit that empties its health calls it
        Engine.Step(5);

        Assert.True(PlayerManager.GameOver);
        Assert.Equal("Defeat", Results.WinText.text);
        Assert.True(Results.gameObject.activeSelf);
        // "0" at first, because the figures count up.
        Assert.Equal("0", Results.EnemiesText.text);
        // Up to 3000 frames for the count to finish.
        for (int i = 0; i < 3000 && !Results.ContinuePrompt.activeSelf; i++) Engine.Step(1);
        Engine.Step(60);    // the last count lands after its delay

        Assert.Equal("13", Results.EnemiesText.text);
        Assert.Equal("8", Results.LootBoxesText.text);
        Assert.Equal("1", Results.BossesText.text);
        // a figure per enemy (the slimes from two piles of ten), at most five boxes shown per rarity, the boss's trophy
        Assert.Equal(13, Object.FindObjectsOfType<Transform>().Count(t => t.parent && t.parent.name.EndsWith("(Clone)") && t.parent.parent == null
            && (t.name.StartsWith("Slime") || t.name.StartsWith("Charger")) && t.gameObject.activeSelf));
        // Seven common boxes were found, but only five are shown.
        Assert.Equal(5, Shown(EndGameManager.instance.CommonLootHolder));
        Assert.Equal(0, Shown(EndGameManager.instance.RareLootHolder));
        Assert.Equal(1, Shown(EndGameManager.instance.EpicLootHolder));
        Assert.StartsWith("Ancient Assembler", EndGameManager.instance.BossHolders[0].GetChild(0).name);
    }

    [Fact]
    public void AVictorysResultsSkipToTheTotalsThenContinueBackToTheHub()
    {
        PlayersManagementSystem.instance.EndGameVictory();    // as the Tombs seal's portal ends the run
        Engine.Step(40);
        // Submit skips the count to its totals.
        Push("Submit");

        Assert.Equal("Victory", Results.WinText.text);
        Assert.Equal("13", Results.EnemiesText.text);
        Assert.Equal("8", Results.LootBoxesText.text);
        Assert.Equal("1", Results.BossesText.text);
        Assert.True(Results.ContinuePrompt.activeSelf);
        Assert.False(Results.SkipPrompt.activeSelf);

        // A second Submit leaves for the hub with time running at normal speed again.
        Push("Submit");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1f, Time.timeScale);
        TheHubWorks();
    }

    [Fact]
    public void AResetOfTheSaveOpensAWorkingHub()
    {
        Object.FindObjectOfType<OptionsManager>().ConfirmResetData();    // the reset prompt's Yes
        TheHubWorks();
    }
}

/// <summary>The training arena (its scene as the start builds it): a choice at the station, the fight behind the door, the way out.</summary>
public class TrainingArenaTests : SceneTest
{
    readonly Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
    ArenaTrainingManager Arena => ArenaTrainingManager.instance;
    Transform Player => PlayersManagementSystem.instance.GetPlayerController(0).transform;
    /// <summary>
    /// Locked means the door's BoxCollider is on.
    /// </summary>
    bool DoorLocked => Arena.Opener.GetComponent<ArenaEntrance>().Door.GetComponent<BoxCollider>().enabled;

    public TrainingArenaTests()
    {
        PlayerDataManager.coopMode = false;
        PlayerDataManager._CurrentDifficulty = PlayerDataManager.DifficultyTypes.Easy;
        TrainingArena.Load();
        Engine.Step(60);
    }

    void Push(string action, float axis = 1f)
    {
        pad.SetActionState(action, true, axis);
        Engine.Step(1);
        pad.SetActionState(action, false, 0f);
        Engine.Step(2);
    }

    // At the station: interact, move right through the choices, submit
    void Choose(int rightPresses)
    {
        Push("Interact");
        Engine.Step(30);
        // 20 frames between presses, so each one moves a single choice.
        for (int i = 0; i < rightPresses; i++) { Push("Horizontal"); Engine.Step(20); }
        Push("Submit");
        Engine.Step(10);
    }

    // Holds the stick up until the player is past the door, in the lock trigger
    void WalkIn()
    {
        pad.SetActionState(6, false, 1f);
        // Up to 300 frames, until z reaches 11 short of the arena's centre.
        for (int i = 0; i < 300 && Player.position.z < TrainingArena.Center.z - 11; i++) Engine.Step(1);
        pad.SetActionState(6, false, 0f);
        Engine.Step(5);
    }

    void LeaveByTheOpener()
    {
        Engine.Step(60);
        // Placed on the opener, then a Melee hits it.
        Player.position = Arena.Opener.transform.position;
        Engine.Step(3);
        Push("Melee");
        Engine.Step(3);
    }

    [Fact]
    public void TheChosenEnemyIsFoughtBehindTheLockedDoorAgainAndAgainUntilTheWayOutResetsTheArena()
    {
        Assert.True(DoorLocked);
        Choose(1);
        Assert.False(DoorLocked);
        Assert.True(Arena.LockerOutside.activeSelf);

        WalkIn();
        Assert.True(DoorLocked);
        EnemyData charger = Assert.Single(EnemySpawnManager.AvailableEnemies).GetComponent<EnemyData>();
        Assert.Equal(Enemy.EnemyType.Charger, charger._Data.Type);
        Assert.Equal(TrainingArena.SpawnPos, charger.transform.position);

        charger.Death(false, 0);
        // 75 frames, enough for the second's wait.
        Engine.Step(75);    // the next one a second after the last fell
        Assert.Equal(Enemy.EnemyType.Charger, Assert.Single(EnemySpawnManager.AvailableEnemies).GetComponent<EnemyData>()._Data.Type);

        LeaveByTheOpener();
        Engine.Step(100);
        Assert.Empty(EnemySpawnManager.AvailableEnemies);
        Assert.False(DoorLocked);
        Assert.True(Arena.LockerOutside.activeSelf);
        Assert.False(Arena.Opener.activeSelf);
    }

    [Fact]
    public void CancelAtTheStationLeavesItAndThePlayerWalksOn()
    {
        Push("Interact");
        Engine.Step(30);
        Push("Cancel");
        Engine.Step(10);

        Assert.Equal(UI.UI_Manager.UIState.None, UI.UI_Manager.instance.currentState);
        Assert.False(DoorLocked);
        float z = Player.position.z;
        WalkIn();
        Assert.True(Player.position.z - z > 5f);
    }

    [Theory]
    [InlineData(PlayerAbilityManager.AbilityType.Laser)]
    [InlineData(PlayerAbilityManager.AbilityType.LaserSphere)]
    [InlineData(PlayerAbilityManager.AbilityType.Shotgun)]
    [InlineData(PlayerAbilityManager.AbilityType.Continous)]
    [InlineData(PlayerAbilityManager.AbilityType.SphereBurst)]
    public void AnAbilityFromThePadDamagesTheEnemyInFrontAndWithoutAChargeIsRefused(PlayerAbilityManager.AbilityType ability)
    {
        Choose(1);
        WalkIn();
        PlayerManager player = PlayersManagementSystem.instance.GetPlayerManager(0);
        PlayersManagementSystem.instance.GetPlayerController(0).abilityManager.ChangeAbility(ability);

        // Facing -x, the shot misses and the charger keeps all its health.
        Assert.Equal(1f, FireAtTheCharger(new Vector3(-1, 0, 0)));      // the charge spent away from it
        Assert.False(player.canUseBeam);
        Assert.Equal(1f, FireAtTheCharger(Vector3.forward));
        // Up to 1000 frames for the charge to return.
        for (int i = 0; i < 1000 && !player.canUseBeam; i++) Engine.Step(1);
        Assert.True(FireAtTheCharger(Vector3.forward) < 1f);
    }

    // Stands before the charger facing a way and fires the ability: what is left of the charger's health once the shot is over
    float FireAtTheCharger(Vector3 facing)
    {
        EnemyData charger = EnemySpawnManager.AvailableEnemies[0].GetComponent<EnemyData>();
        // Four units to -z of the charger.
        Player.position = charger.transform.position - new Vector3(0, 0, 4);
        Player.forward = facing;
        Push("Slam");
        // Up to 200 frames, until a hit or a death.
        for (int i = 0; i < 200 && charger.isAlive && charger.Health == charger.HealthMax; i++) Engine.Step(1);
        // A dead charger gives 0.
        return charger.isAlive ? charger.Health / charger.HealthMax : 0f;
    }

    [Fact]
    public void AGroupChoiceSpawnsAGroupOfItsDifficultyAndABossChoiceOpensItsPortal()
    {
        Choose(11);     // after the five enemies and five bosses (by difficulty): the easy group, then the medium one
        WalkIn();
        Assert.True(Arena.spawnGroup);
        var types = EnemySpawnManager.AvailableEnemies.Select(e => e.GetComponent<EnemyData>()._Data.Type).OrderBy(t => t).ToArray();
        Assert.True(types.SequenceEqual(new[] { Enemy.EnemyType.Slime, Enemy.EnemyType.Slime, Enemy.EnemyType.Charger })
            || types.SequenceEqual(new[] { Enemy.EnemyType.JellyFish, Enemy.EnemyType.Automaton }), string.Join(",", types));
        LeaveByTheOpener();
        Assert.Empty(EnemySpawnManager.AvailableEnemies);

        // 23 units to -z of the centre, back at the station.
        Player.position = TrainingArena.Center + new Vector3(0, 0, -23);
        Engine.Step(5);
        Choose(11);     // on round to the builder boss (Hard)
        WalkIn();
        DistortPortal portal = Object.FindObjectOfType<DistortPortal>();
        Assert.Equal(TrainingArena.SpawnPos, portal.transform.position);
        // The boss choice sets the difficulty, and leaving sets it back to Easy.
        Assert.Equal(PlayerDataManager.DifficultyTypes.Hard, PlayerDataManager._CurrentDifficulty);
        Assert.Empty(EnemySpawnManager.AvailableEnemies);

        LeaveByTheOpener();
        Assert.True(portal == null);
        Assert.Equal(PlayerDataManager.DifficultyTypes.Easy, PlayerDataManager._CurrentDifficulty);
    }

    [Fact]
    public void ABossChoiceSpawnsTheChosenBossThroughItsPortalAndItsReturnPortalRebuildsTheArenaForTheNextChoice()
    {
        Choose(7);      // the third boss (Hard): the builder
        WalkIn();
        Engine.Step(60);
        Vector3 portal = Object.FindObjectOfType<DistortPortal>().transform.position;
        pad.SetActionState(6, false, 1f);   // on up to the portal
        // Up to 300 frames, until within 0.5 of the portal's z.
        for (int i = 0; i < 300 && Player.position.z < portal.z - 0.5f; i++) Engine.Step(1);
        pad.SetActionState(6, false, 0f);
        Engine.Step(2);
        Push("Interact");
        Engine.Step(120);
        Assert.Equal(BossLair.BossType.Builder, BossLair.instance.curBoss);
        Assert.True(BossLair.instance.builderBoss.activeSelf);
        Assert.NotNull(BossLair.instance.builderBoss.GetComponent<BuilderBossController>());

        Engine.Step(130);   // past the intro
        EnemyData boss = BossLair.instance.builderBoss.GetComponent<EnemyData>();
        boss.SetHealth(10); // the fight shortened to a sword hit
        for (int i = 0; i < 60 && boss && boss.Health > 0; i++) BossesTests.SwingAt(pad, boss);
        for (int i = 0; i < 600 && !BossLair.instance.tp1; i++) Engine.Step(1);
        // Kept so the assert below can tell that a new manager was built.
        ArenaTrainingManager before = Arena;
        Program.WalkTo(pad, BossLair.instance.tp1.transform.position + new Vector3(0, 0, 3));
        Program.WalkTo(pad, BossLair.instance.tp1.transform.position);
        Push("Interact");
        Engine.Step(250);
        Assert.Equal(TrainingArena.Name, SceneManager.GetActiveScene().name);
        Assert.True(Arena && Arena != before);     // built anew
        Assert.True(Vector3.Distance(Object.FindObjectOfType<Selector.EnemySelect>().transform.position, Player.position) < 2f);

        Choose(1);          // the charger
        WalkIn();
        Assert.Equal(Enemy.EnemyType.Charger, Assert.Single(EnemySpawnManager.AvailableEnemies).GetComponent<EnemyData>()._Data.Type);
    }
}
