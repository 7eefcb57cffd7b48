namespace Shrines
{
    //The shrine kinds; ShrineObj loads "Shrines/DungeonShrine{Type}Statue" and "UI/ShrineOverlay{Type}".
    public enum ShrineType
    {
        Trade,
        Regular,
        SacrificeH,
        SacrificeA,
        Gambler,
        Challenge,
        Chance,
        Soul
    }
}
