// The enemy managers a fighting scene holds (the dungeon, the final boss's scene, the training arena), with A*, and their groups
// (EnemyDataManager._Groups, set on its object in the scene): the base enemies that fill a room together. EnemyDataManager.Awake swaps
// each entry for the master list's enemy of that type and rarity.
using System.Collections.Generic;
using DungeonData;
using Enemies;
using UnityEngine;
using static Enemies.Enemy.EnemyType;

public static class EnemyGroups
{
    static readonly Enemy.EnemyType[][] groups =
    {
        new[] { Slime, Slime }, new[] { Charger, Slime }, new[] { JellyFish, Nugz },
        new[] { Automaton, Charger }, new[] { Nugz, Slime, Slime }, new[] { JellyFish, JellyFish, Charger },
    };

    /// <summary>A* and the enemy, spawn and environment managers on an object of the given name, with their groups, awake.</summary>
    public static void Managers(string name)
    {
        SceneWiring.Create("A*", typeof(AstarPath)).SetActive(true);
        GameObject managers = SceneWiring.Create(name, typeof(EnemyDataManager), typeof(EnemySpawnManager), typeof(EnvironmentManager));
        Fill(managers.GetComponent<EnemyDataManager>());
        managers.SetActive(true);
    }

    // Sets the groups on the (not yet awake) manager, as the scene holds them
    static void Fill(EnemyDataManager manager)
    {
        manager._Groups = new List<SpawnGroup>();
        foreach (Enemy.EnemyType[] types in groups)
        {
            var group = new SpawnGroup();
            foreach (Enemy.EnemyType t in types)
                group._EnemyList.Add(new EnemyObj(new Enemy(t, Enemy.EnemyRarity.Normal, Enemy.EnemyModifier.None, Enemy.EnemyPassive.None, 0, 0)));
            manager._Groups.Add(group);
        }
    }
}
