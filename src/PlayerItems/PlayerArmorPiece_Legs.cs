/*
 * Serializable source data for a leg armor piece: keycode, sort order, icon, build flag, and seven
 * prefab and offset pairs named Hip, UL, UR, LL, LR, FL and FR. Every property passes straight
 * through to its serialized field with no checks, so any slot may hold null. The PlayerArmorPiece
 * constructor for legs nodes reads properties with these names in that order, and that order
 * becomes the index layout of a legs piece.
 */
using System;
using UnityEngine;

namespace PlayerItems
{
    [Serializable]
    public class PlayerArmorPiece_Legs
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

        /// <summary>
        /// Each _Prefab_X field pairs with the _Position_X field of the same suffix; the consumer
        /// adds both at the same list index, so a prefab without its matching offset shifts nothing
        /// but leaves a null or default entry.
        /// </summary>
        [SerializeField]
        GameObject _Prefab_Hip;
        [SerializeField]
        GameObject _Prefab_UL;
        [SerializeField]
        GameObject _Prefab_UR;
        [SerializeField]
        GameObject _Prefab_LL;
        [SerializeField]
        GameObject _Prefab_LR;
        [SerializeField]
        GameObject _Prefab_FL;
        [SerializeField]
        GameObject _Prefab_FR;

        /// <summary>
        /// Offsets are stored as they are given and copied into the piece's Positions list without
        /// any conversion or range check.
        /// </summary>
        [SerializeField]
        PositionOffset _Position_Hip;
        [SerializeField]
        PositionOffset _Position_UL;
        [SerializeField]
        PositionOffset _Position_UR;
        [SerializeField]
        PositionOffset _Position_LL;
        [SerializeField]
        PositionOffset _Position_LR;
        [SerializeField]
        PositionOffset _Position_FL;
        [SerializeField]
        PositionOffset _Position_FR;

        #endregion          // Save Variables

        #region Properties

        public string Keycode { get { return _Keycode; } set { _Keycode = value; } }
        public int SortNumber { get { return _SortNumber; } set { _SortNumber = value; } }

        public Sprite Icon { get { return _Icon; } set { _Icon = value; } }

        public bool AllowInBuild { get { return _AllowInBuild; } set { _AllowInBuild = value; } }

        /// <summary>
        /// The hip prefab becomes index 0 in the built piece, so its ArmorColorSetPiece supplies
        /// the piece's default colors.
        /// </summary>
        public GameObject Prefab_Hip { get { return _Prefab_Hip; } set { _Prefab_Hip = value; } }
        public GameObject Prefab_UL { get { return _Prefab_UL; } set { _Prefab_UL = value; } }
        public GameObject Prefab_UR { get { return _Prefab_UR; } set { _Prefab_UR = value; } }
        public GameObject Prefab_LL { get { return _Prefab_LL; } set { _Prefab_LL = value; } }
        public GameObject Prefab_LR { get { return _Prefab_LR; } set { _Prefab_LR = value; } }
        public GameObject Prefab_FL { get { return _Prefab_FL; } set { _Prefab_FL = value; } }
        public GameObject Prefab_FR { get { return _Prefab_FR; } set { _Prefab_FR = value; } }

        public PositionOffset Position_Hip { get { return _Position_Hip; } set { _Position_Hip = value; } }
        public PositionOffset Position_UL { get { return _Position_UL; } set { _Position_UL = value; } }
        public PositionOffset Position_UR { get { return _Position_UR; } set { _Position_UR = value; } }
        public PositionOffset Position_LL { get { return _Position_LL; } set { _Position_LL = value; } }
        public PositionOffset Position_LR { get { return _Position_LR; } set { _Position_LR = value; } }
        public PositionOffset Position_FL { get { return _Position_FL; } set { _Position_FL = value; } }
        public PositionOffset Position_FR { get { return _Position_FR; } set { _Position_FR = value; } }

        #endregion          // Properties
    }
}
