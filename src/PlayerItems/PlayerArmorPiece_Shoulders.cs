/*
 * Stores the data for one shoulders entry in Unity-serialized private fields, matching the arms
 * entry field for field: a shared key, sort value, icon and build flag, plus separate _L and _R
 * prefabs and offsets. Each property reads or writes its field directly, with no validation.
 */
using System;
using UnityEngine;

namespace PlayerItems
{
    [Serializable]
    public class PlayerArmorPiece_Shoulders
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
        /// The _L and _R values are set independently, so one side may be assigned while the other
        /// stays null.
        /// </summary>
        [SerializeField]
        GameObject _Prefab_L;
        [SerializeField]
        GameObject _Prefab_R;

        [SerializeField]
        PositionOffset _Position_L;
        [SerializeField]
        PositionOffset _Position_R;

        #endregion          // Save Variables

        #region Properties

        public string Keycode { get { return _Keycode; } set { _Keycode = value; } }
        public int SortNumber { get { return _SortNumber; } set { _SortNumber = value; } }

        public Sprite Icon { get { return _Icon; } set { _Icon = value; } }

        public bool AllowInBuild { get { return _AllowInBuild; } set { _AllowInBuild = value; } }

        public GameObject Prefab_L { get { return _Prefab_L; } set { _Prefab_L = value; } }
        public GameObject Prefab_R { get { return _Prefab_R; } set { _Prefab_R = value; } }

        public PositionOffset Position_L { get { return _Position_L; } set { _Position_L = value; } }
        public PositionOffset Position_R { get { return _Position_R; } set { _Position_R = value; } }

        #endregion          // Properties
    }
}
