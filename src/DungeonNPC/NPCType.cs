namespace DungeonNPC
{
    //Where the NPC stands: hub NPCs walk the player to their spot.
    public enum NPCType
    {
        Dungeon,
        Hub
    }
}
