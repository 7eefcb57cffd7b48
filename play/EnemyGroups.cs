// The dungeon scene's enemy groups (EnemyDataManager._Groups, set on its object in the scene): the base enemies that fill a room
// together. EnemyDataManager.Awake swaps each entry for the master list's enemy of that type and rarity.
using System.Collections.Generic;
using Enemies;
using static Enemies.Enemy.EnemyType;

public static class EnemyGroups
{
    static readonly Enemy.EnemyType[][] groups =
    {
        new[] { Slime, Slime }, new[] { Charger, Slime }, new[] { JellyFish, Nugz },
        new[] { Automaton, Charger }, new[] { Nugz, Slime, Slime }, new[] { JellyFish, JellyFish, Charger },
    };

    /// <summary>Sets the groups on the (not yet awake) manager, as the scene holds them.</summary>
    public static void Fill(EnemyDataManager manager)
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
