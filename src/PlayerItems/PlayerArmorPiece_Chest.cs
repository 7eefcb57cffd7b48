/*
 * Stores the data for one chest entry in Unity-serialized private fields with one prefab and one
 * PositionOffset; every property is a direct pass-through, so setting one simply overwrites the
 * saved value.
 */
using System;
using UnityEngine;

namespace PlayerItems
{
    [Serializable]
    public class PlayerArmorPiece_Chest
    {
        #region Save Variables

        [SerializeField]
        string _Keycode;
        [SerializeField]
        int _SortNumber;

        [SerializeField]
        Sprite _Icon;

        [SerializeField]
        bool _AllowInBuild;

        [SerializeField]
        GameObject _Prefab;

        [SerializeField]
        PositionOffset _Position;

        #endregion          // Save Variables

        #region Properties

        /// <summary>
        /// Nothing checks Keycode or SortNumber, so empty, duplicate or negative values are stored
        /// as given.
        /// </summary>
        public string Keycode { get { return _Keycode; } set { _Keycode = value; } }
        public int SortNumber { get { return _SortNumber; } set { _SortNumber = value; } }

        public Sprite Icon { get { return _Icon; } set { _Icon = value; } }

        public bool AllowInBuild { get { return _AllowInBuild; } set { _AllowInBuild = value; } }

        public GameObject Prefab { get { return _Prefab; } set { _Prefab = value; } }
        public PositionOffset Position { get { return _Position; } set { _Position = value; } }

        #endregion          // Properties
    }
}
