/*
 * Groups up to six armor pieces under one keycode, one field per body slot, and AddPiece files
 * each incoming piece into the slot named by its own Type.
 */
using System;
using UnityEngine;

namespace PlayerItems
{
    [Serializable]
    public class PlayerArmorSet
    {
        #region Save Variables

        [SerializeField]
        PlayerArmorPiece _HeadPiece;
        [SerializeField]
        PlayerArmorPiece _ChestPiece;
        [SerializeField]
        PlayerArmorPiece _ArmsPiece;
        [SerializeField]
        PlayerArmorPiece _LegsPiece;
        [SerializeField]
        PlayerArmorPiece _ShouldersPiece;
        [SerializeField]
        PlayerArmorPiece _CapePiece;

        /// <summary>
        /// Starts as an empty string, so a set made with the parameterless constructor has a
        /// non-null key until someone assigns one.
        /// </summary>
        [SerializeField]
        string _Keycode = string.Empty;

        #endregion	        // Save Variables

        /// <summary>
        /// Leaves Keycode empty and every slot null, so readers of a slot must allow for no piece.
        /// </summary>
        public PlayerArmorSet()
        { }
        public PlayerArmorSet(string keycode)
        {
            Keycode = keycode;
        }

        #region Properties

        public string Keycode { get { return _Keycode; } set { _Keycode = value; } }

        public PlayerArmorPiece HeadPiece { get { return _HeadPiece; } set { _HeadPiece = value; } }
        public PlayerArmorPiece ChestPiece { get { return _ChestPiece; } set { _ChestPiece = value; } }
        public PlayerArmorPiece ArmsPiece { get { return _ArmsPiece; } set { _ArmsPiece = value; } }
        public PlayerArmorPiece LegsPiece { get { return _LegsPiece; } set { _LegsPiece = value; } }
        public PlayerArmorPiece ShouldersPiece { get { return _ShouldersPiece; } set { _ShouldersPiece = value; } }
        public PlayerArmorPiece CapePiece { get { return _CapePiece; } set { _CapePiece = value; } }

        #endregion	        // Properties

        /// <summary>
        /// Overwrites whatever piece already fills the matching slot, so adding two heads keeps
        /// only the second. A Type that matches no case changes nothing, and a null piece throws
        /// when its Type is read.
        /// </summary>
        public void AddPiece(PlayerArmorPiece piece)
        {
            switch(piece.Type)
            {
                case PlayerArmorType.Head:
                    HeadPiece = piece;
                    break;
                case PlayerArmorType.Chest:
                    ChestPiece = piece;
                    break;
                case PlayerArmorType.Arms:
                    ArmsPiece = piece;
                    break;
                case PlayerArmorType.Legs:
                    LegsPiece = piece;
                    break;
                case PlayerArmorType.Shoulders:
                    ShouldersPiece = piece;
                    break;
                case PlayerArmorType.Cape:
                    CapePiece = piece;
                    break;
            }
        }
    }
}
