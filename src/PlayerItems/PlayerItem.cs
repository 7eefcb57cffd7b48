/*
 * Serializable weapon definition. It holds identity and class data, prefab and display models, an
 * animator controller, hand and back placement offsets, an icon, and unlock flags. The node
 * constructor copies a template item and derives WeaponType from the animator controller's name.
 * ResetData later sets IsUnlocked back to the starting value stored in IsInitial.
 */
using UnityEngine;

namespace PlayerItems
{
    [System.Serializable]
    public class PlayerItem
    {
        [SerializeField]
        private PlayerWeaponType _WeaponType;
        [SerializeField]
        private string _Keycode = string.Empty;
        [SerializeField]
        private string _DisplayName = string.Empty;
        [SerializeField]
        private WeaponCreationManager.WeaponClass _Class;
        [SerializeField]
        private WeaponCreationManager.WeaponProficiencies _Proficiency;
        [SerializeField]
        private PlayerWeaponWeightType _WeightType;
        [SerializeField]
        private WeaponDescriptors _Descriptor;
        [SerializeField]
        private bool _IsUnlocked;
        [SerializeField]
        private bool _Is2H;
        [SerializeField]
        private GameObject _Object;              //Player prefab
        [SerializeField]
        private GameObject[] _InGameObject;         //Model the player sees on their back
        [SerializeField]
        private GameObject[] _InGameObjectSheathed; //Model the player sees on their back when sheathed
        [SerializeField]
        private RuntimeAnimatorController _AnimController;
        [SerializeField]
        private Vector3 _PosOffset;
        [SerializeField]
        private Vector3 _RotOffset;
        [SerializeField]
        private Vector3 _ScaleOffset;
        [SerializeField]
        private Sprite _Icon;
        [SerializeField]
        private Vector3 _BackPosOffset;
        [SerializeField]
        private Vector3 _BackRotOffset;
        [SerializeField]
        private bool _AllowInBuild;
        /// <summary>
        /// Holds whether the item starts unlocked. ResetData copies it into IsUnlocked.
        /// </summary>
        [SerializeField]
        private bool _IsInitial;

        public string Keycode {
            get { return _Keycode; }
            set { _Keycode = value; }
        }
        public string DisplayName {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }
        public PlayerWeaponType WeaponType {
            get { return _WeaponType; }
            set { _WeaponType = value; }
        }
        public WeaponCreationManager.WeaponClass Class {
            get { return _Class; }
            set { _Class = value; }
        }
        public WeaponCreationManager.WeaponProficiencies Proficiency {
            get { return _Proficiency; }
            set { _Proficiency = value; }
        }
        public PlayerWeaponWeightType WeightType {
            get { return _WeightType; }
            set { _WeightType = value; }
        }
        public WeaponDescriptors Descriptor {
            get { return _Descriptor; }
            set { _Descriptor = value; }
        }
        public bool IsUnlocked {
            get { return _IsUnlocked; }
            set { _IsUnlocked = value; }
        }
        public bool Is2H {
            get { return _Is2H; }
            set { _Is2H = value; }
        }
        public GameObject Object {
            get { return _Object; }
            set { _Object = value; }
        }
        public GameObject[] InGameObject {
            get { return _InGameObject; }
            set { _InGameObject = value; }
        }
        public GameObject[] InGameObjectSheathed {
            get { return _InGameObjectSheathed; }
            set { _InGameObjectSheathed = value; }
        }
        public RuntimeAnimatorController AnimController {
            get { return _AnimController; }
            set { _AnimController = value; }
        }
        /// <summary>
        /// Hand placement offsets are stored exactly as given. Nothing in this class reads or
        /// applies them.
        /// </summary>
        public Vector3 PosOffset {
            get { return _PosOffset; }
            set { _PosOffset = value; }
        }
        public Vector3 RotOffset
        {
            get { return _RotOffset; }
            set { _RotOffset = value; }
        }
        public Vector3 ScaleOffset {
            get { return _ScaleOffset; }
            set { _ScaleOffset = value; }
        }
        public Sprite Icon {
            get { return _Icon; }
            set { _Icon = value; }
        }
        /// <summary>
        /// Stored separately from the hand offsets, as the placement for the model on the player's
        /// back.
        /// </summary>
        public Vector3 BackPosOffset {
            get { return _BackPosOffset; }
            set { _BackPosOffset = value; }
        }
        public Vector3 BackRotOffset
        {
            get { return _BackRotOffset; }
            set { _BackRotOffset = value; }
        }
        public bool AllowInBuild {
            get { return _AllowInBuild; }
            set { _AllowInBuild = value; }
        }
        public bool IsInitial {
            get { return _IsInitial; }
            set { _IsInitial = value; }
        }


        /// <summary>
        /// Sets IsUnlocked to match IsInitial. Items unlocked from the start become unlocked again,
        /// and every other item becomes locked.
        /// </summary>
        public void ResetData()
        {
            if (IsInitial)
            {
                IsUnlocked = true;
            }
            else
            {
                IsUnlocked = false;
            }
        }
        public PlayerItem() { }

        /// <summary>
        /// Copies the template item's fields one by one. The template's IsUnlocked is stored as
        /// IsInitial, so this new instance's own IsUnlocked stays false until ResetData or other
        /// code sets it. WeaponType is not copied but derived below.
        /// </summary>
        public PlayerItem(PlayerItemNode node) {
            Class = node._Item.Class;
            Proficiency = node._Item.Proficiency;
            Keycode = node._Item.Keycode;
            Object = node._Item.Object;
            Is2H = node._Item.Is2H;
            AnimController = node._Item.AnimController;
            PosOffset = node._Item.PosOffset;
            RotOffset = node._Item.RotOffset;
            ScaleOffset = node._Item.ScaleOffset;
            Icon = node._Item.Icon;
            BackPosOffset = node._Item.BackPosOffset;
            BackRotOffset = node._Item.BackRotOffset;
            AllowInBuild = node._Item.AllowInBuild;
            IsInitial = node._Item.IsUnlocked;
            DisplayName = node._Item.DisplayName;
            WeightType = node._Item.WeightType;
            Descriptor = node._Item.Descriptor;

            // Compares the animator controller's name as an exact string. Example:
            // "PlayerAnimatorMedium2Handed" gives Medium2H. If no name matches, WeaponType keeps
            // its default value. The node must supply a controller, because reading .name from a
            // null reference throws. Is2H is copied on its own and is not checked against this
            // result.
            if (AnimController.name == "PlayerAnimatorLight") {
                WeaponType = PlayerWeaponType.Light;
            } else if (AnimController.name == "PlayerAnimatorMedium") {
                WeaponType = PlayerWeaponType.Medium;
            } else if (AnimController.name == "PlayerAnimatorMedium2Handed") {
                WeaponType = PlayerWeaponType.Medium2H;
            } else if (AnimController.name == "PlayerAnimatorHeavy") {
                WeaponType = PlayerWeaponType.Heavy;
            } else if (AnimController.name == "PlayerAnimatorHeavy2Handed") {
                WeaponType = PlayerWeaponType.Heavy2H;
            }
        }
    }
}
