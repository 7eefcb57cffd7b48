namespace PlayerItems
{
    //The armor slots, in the order the save and the armor descriptors use.
    public enum PlayerArmorType
    {
        Head,
        Chest,
        Arms,
        Legs,
        Shoulders,
        Cape
    }

    //Same members, same order as WeaponCreationManager.WeaponType (the two are cast into each other).
    public enum PlayerWeaponType
    {
        Light,
        Medium,
        Medium2H,
        Heavy,
        Heavy2H
    }

    public enum PlayerWeaponWeightType
    {
        Light,
        Regular,
        Heavy
    }

    //The kind of weapon a skin is; the armor sets' masteries read it by name (PlayerManager.WeaponMasteryCheck).
    public enum WeaponDescriptors
    {
        Sword,
        Axe,
        Blunt,
        Polearm
    }
}
