/*
 * Serializable record of one armor dye: its keycode, sort order, color, icon, build flag and
 * unlock state. It can be built from an ArmorDyeNode's template dye. ResetData clears only the
 * unlock flag and leaves everything else in place.
 */
using ArmorColors;
using UnityEngine;

namespace PlayerItems
{
    [System.Serializable]
    public class ArmorDye
    {
        [SerializeField]
        private int _SortNumber;
        [SerializeField]
        private bool _IsUnlocked;
        [SerializeField]
        private ArmorColor _Color;
        [SerializeField]
        private Sprite _Icon;
        [SerializeField]
        private bool _AllowInBuild;
        [SerializeField]
        private string _Keycode = string.Empty;

        public string Keycode {
            get { return _Keycode; }
            set { _Keycode = value; }
        }
        public int SortNumber {
            get { return _SortNumber; }
            set { _SortNumber = value; }
        }
        public bool IsUnlocked {
            get { return _IsUnlocked; }
            set { _IsUnlocked = value; }
        }
        public ArmorColor Color
        {
            get { return _Color; }
            set { _Color = value; }
        }
        public Sprite Icon {
            get { return _Icon; }
            set { _Icon = value; }
        }
        public bool AllowInBuild {
            get { return _AllowInBuild; }
            set { _AllowInBuild = value; }
        }



        public void ResetData()
        {
            IsUnlocked = false;
        }


        /// <summary>
        /// Copies the template's keycode, icon, sort number and build flag. The color is a new
        /// ArmorColor made from the template's name and hex code. IsUnlocked is not copied and
        /// starts false.
        /// </summary>
        public ArmorDye(ArmorDyeNode node)
        {
            Keycode = node._Dye.Keycode;
            Icon = node._Dye.Icon;
            SortNumber = node._Dye.SortNumber;
            AllowInBuild = node._Dye.AllowInBuild;
            Color = new ArmorColor(node._Dye.Color.Name, node._Dye.Color.Hexcode);
        }
    }
}
