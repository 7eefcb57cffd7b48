// The dungeon sections, as the names of the objects that group their bosses and enemies (the bestiaries switch on them).
public static class DungeonSectionType
{
    public const string Farm = "Farm";
    public const string Forest = "Forest";
    public const string Dark_Forest = "Dark_Forest";
    public const string Overgrown_Ruin = "Overgrown_Ruin";
    public const string Coast = "Coast";
    public const string Swamp = "Swamp";
    public const string Ginfall = "Ginfall";
    public const string Hinterlands = "Hinterlands";
    public const string Summit = "Summit";
    public const string Magic = "Magic";
    public const string ArventianTomb = "ArventianTomb";
}
