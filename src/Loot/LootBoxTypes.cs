namespace Loot
{
    //The chest rarities: Common gives dyes, Uncommon runes, Rare armor, Epic weapons (ordinals 0-3, as the counters).
    public enum LootBoxTypes
    {
        Common,
        Uncommon,
        Rare,
        Epic
    }
}
