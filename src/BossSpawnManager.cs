// The name the floor and the players reach the boss lair by: the lair (BossLair) chooses the floor's boss, spawns it and holds
// its teleport spots.
public static class BossSpawnManager
{
    public static BossLair instance
    {
        get { return BossLair.instance; }
    }
}
