/*
 * Each class below is a ScriptableObject that carries only one serialized field, so an item, armor
 * piece, base weapon or weapon core can live as its own asset; none has methods. Unity creates
 * them through ScriptableObject.CreateInstance, not with new.
 */
using UnityEngine;

//Graph nodes of the item editor: each holds the one item the master lists are built from.
namespace PlayerItems
{
    public class PlayerItemNode : ScriptableObject
    {
        public PlayerItem _Item;
    }

    public class StatBonusNode : ScriptableObject
    {
        public StatBonus _Item;
    }

    public class RuneNode : ScriptableObject
    {
        public PassiveBonus _Rune;
    }

    public class TrinketNode : ScriptableObject
    {
        public TrinketBonus _Trinket;
    }

    public class ArmorDyeNode : ScriptableObject
    {
        public ArmorDye _Dye;
    }

    /// <summary>
    /// There is one node class per PlayerArmorType slot, six in all, each typed to that slot's
    /// armor piece class.
    /// </summary>
    public class PlayerArmorHeadNode : ScriptableObject
    {
        public PlayerArmorPiece_Head _Piece;
    }

    public class PlayerArmorChestNode : ScriptableObject
    {
        public PlayerArmorPiece_Chest _Piece;
    }

    public class PlayerArmorCapeNode : ScriptableObject
    {
        public PlayerArmorPiece_Cape _Piece;
    }

    public class PlayerArmorArmsNode : ScriptableObject
    {
        public PlayerArmorPiece_Arms _Piece;
    }

    public class PlayerArmorShouldersNode : ScriptableObject
    {
        public PlayerArmorPiece_Shoulders _Piece;
    }

    public class PlayerArmorLegsNode : ScriptableObject
    {
        public PlayerArmorPiece_Legs _Piece;
    }
}

/// <summary>
/// These two are declared outside the PlayerItems namespace, so they are reached without its using.
/// </summary>
public class BaseWeaponNode : ScriptableObject
{
    public WeaponCreationManager.BaseWeapon _BaseWeapon;
}

public class WeaponCoreNode : ScriptableObject
{
    public WeaponCreationManager.WeaponCore _WeaponCore;
}
