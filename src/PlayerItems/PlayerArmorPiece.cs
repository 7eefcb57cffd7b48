/*
 * Builds one equippable armor piece from an editor node for a single body slot, copying its
 * keycode, sort order, icon, build flag, prefabs and offsets. Each constructor fills Prefabs and
 * Positions in the same order, so the offset at index i belongs to the prefab at index i. Head,
 * chest and cape pieces get one entry, arms and shoulders get two (left, then right), and legs get
 * seven. Colors holds two groups of three colors, and ResetColors seeds them from the first
 * prefab's ArmorColorSetPiece. PlayerArmorSet later files the piece into a slot by its Type.
 */
using System.Collections.Generic;
using ArmorColors;
using UnityEngine;

namespace PlayerItems
{
    [System.Serializable]
    public class PlayerArmorPiece
    {
        #region Save Variables

        [SerializeField]
        string _Keycode;
        [SerializeField]
        int _SortNumber;

        /// <summary>
        /// Fixed by whichever constructor ran; PlayerArmorSet.AddPiece reads it to pick the slot
        /// this piece fills.
        /// </summary>
        [SerializeField]
        PlayerArmorType _Type;

        [SerializeField]
        Sprite _Icon;

        /// <summary>
        /// No constructor sets this, so it stays false until assigned; ResetData puts it back to
        /// false.
        /// </summary>
        [SerializeField]
        bool _IsUnlocked;

        [SerializeField]
        bool _AllowInBuild;

        [SerializeField]
        List<GameObject> _Prefabs = new List<GameObject>();
        /// <summary>
        /// Two lists, both empty at construction; nothing in this class adds to them.
        /// </summary>
        [SerializeField]
        List<GameObject>[] _InGameobjects = new[] { new List<GameObject>(), new List<GameObject>() };
        [SerializeField]
        List<PositionOffset> _Positions = new List<PositionOffset>();

        /// <summary>
        /// Starts with two holders of three default entries, the same shape that ResetColors
        /// builds; ResetColors replaces this whole array rather than editing it.
        /// </summary>
        [SerializeField]
        ColorsHolder[] _Colors = 
            new[]
            {
                new ColorsHolder 
                {
                    _Colors = new ColorsToSet[3]
                },
                new ColorsHolder
                {
                    _Colors = new ColorsToSet[3]
                }
            };
        #endregion          // Save Variables

        #region Public Structs

        /// <summary>
        /// Wraps each group of three colors in a struct, because Unity's serializer does not store
        /// arrays of arrays directly.
        /// </summary>
        [System.Serializable]
        public struct ColorsHolder
        {
            public ColorsToSet[] _Colors;
        }

        #endregion          // Public Structs

        #region Constructor 

        /// <summary>
        /// Copies one prefab and one offset from node._Piece, then seeds colors from that prefab.
        /// If the prefab lacks an ArmorColorSetPiece, GetComponent returns null and ResetColors
        /// throws when it reads the colors.
        /// </summary>
        public PlayerArmorPiece(PlayerArmorHeadNode node)
        {
            Keycode = node._Piece.Keycode;
            SortNumber = node._Piece.SortNumber;

            Type = PlayerArmorType.Head;

            Icon = node._Piece.Icon;

            AllowInBuild = node._Piece.AllowInBuild;

            Prefabs.Add(node._Piece.Prefab);

            Positions.Add(node._Piece.Position);

            // Must come after Prefabs.Add, because ResetColors does nothing while Prefabs is
            // empty.
            ResetColors();
        }
        public PlayerArmorPiece(PlayerArmorChestNode node)
        {
            Keycode = node._Piece.Keycode;
            SortNumber = node._Piece.SortNumber;

            Type = PlayerArmorType.Chest;

            Icon = node._Piece.Icon;

            AllowInBuild = node._Piece.AllowInBuild;

            Prefabs.Add(node._Piece.Prefab);

            Positions.Add(node._Piece.Position);

            ResetColors();
        }
        /// <summary>
        /// There is no ResetColors call here, so Colors keeps the field initializer's two holders
        /// of default entries until ResetColors or ResetData runs.
        /// </summary>
        public PlayerArmorPiece(PlayerArmorCapeNode node)
        {
            Keycode = node._Piece.Keycode;
            SortNumber = node._Piece.SortNumber;

            Type = PlayerArmorType.Cape;

            Icon = node._Piece.Icon;

            AllowInBuild = node._Piece.AllowInBuild;

            Prefabs.Add(node._Piece.Prefab);

            Positions.Add(node._Piece.Position);
            
        }
        /// <summary>
        /// The left prefab and offset go in at index 0 and the right ones at index 1; only the left
        /// prefab supplies the colors.
        /// </summary>
        public PlayerArmorPiece(PlayerArmorArmsNode node)
        {
            Keycode = node._Piece.Keycode;
            SortNumber = node._Piece.SortNumber;

            Type = PlayerArmorType.Arms;

            Icon = node._Piece.Icon;

            AllowInBuild = node._Piece.AllowInBuild;

            Prefabs.Add(node._Piece.Prefab_L);
            Prefabs.Add(node._Piece.Prefab_R);

            Positions.Add(node._Piece.Position_L);
            Positions.Add(node._Piece.Position_R);
            
            ResetColors();
        }
        public PlayerArmorPiece(PlayerArmorShouldersNode node)
        {
            Keycode = node._Piece.Keycode;
            SortNumber = node._Piece.SortNumber;

            Type = PlayerArmorType.Shoulders;

            Icon = node._Piece.Icon;

            AllowInBuild = node._Piece.AllowInBuild;

            Prefabs.Add(node._Piece.Prefab_L);
            Prefabs.Add(node._Piece.Prefab_R);

            Positions.Add(node._Piece.Position_L);
            Positions.Add(node._Piece.Position_R);

            ResetColors();
        }
        /// <summary>
        /// The seven prefabs go in the fixed order Hip, UL, UR, LL, LR, FL, FR, and Positions uses
        /// the same order so the indices line up; the hip prefab at index 0 is the one whose colors
        /// are read.
        /// </summary>
        public PlayerArmorPiece(PlayerArmorLegsNode node)
        {
            Keycode = node._Piece.Keycode;
            SortNumber = node._Piece.SortNumber;

            Type = PlayerArmorType.Legs;

            Icon = node._Piece.Icon;

            AllowInBuild = node._Piece.AllowInBuild;

            Prefabs.Add(node._Piece.Prefab_Hip);
            Prefabs.Add(node._Piece.Prefab_UL);
            Prefabs.Add(node._Piece.Prefab_UR);
            Prefabs.Add(node._Piece.Prefab_LL);
            Prefabs.Add(node._Piece.Prefab_LR);
            Prefabs.Add(node._Piece.Prefab_FL);
            Prefabs.Add(node._Piece.Prefab_FR);

            Positions.Add(node._Piece.Position_Hip);
            Positions.Add(node._Piece.Position_UL);
            Positions.Add(node._Piece.Position_UR);
            Positions.Add(node._Piece.Position_LL);
            Positions.Add(node._Piece.Position_LR);
            Positions.Add(node._Piece.Position_FL);
            Positions.Add(node._Piece.Position_FR);

            ResetColors();
        }
        #endregion          // Constructor 

        #region Properties

        public string Keycode { get { return _Keycode; } set { _Keycode = value; } }
        public int SortNumber { get { return _SortNumber; } set { _SortNumber = value; } }

        public PlayerArmorType Type { get { return _Type; } set { _Type = value; } }

        public Sprite Icon { get { return _Icon; } set { _Icon = value; } }

        public List<GameObject> Prefabs { get { return _Prefabs; } set { _Prefabs = value; } }
        public List<GameObject>[] InGameObjects { get { return _InGameobjects; } set { _InGameobjects = value; } }
        public List<PositionOffset> Positions { get { return _Positions; } set { _Positions = value; } }

        public ColorsHolder[] Colors { get { return _Colors; } set { _Colors = value; } }
        public bool IsUnlocked { get { return _IsUnlocked; } set { _IsUnlocked = value; } }

        public bool AllowInBuild { get { return _AllowInBuild; } set { _AllowInBuild = value; } }

        #endregion          // Properties

        #region Functionality Methods

        /// <summary>
        /// Replaces Colors with two new holders and fills both with the same primary, secondary and
        /// tertiary colors from Prefabs[0], so the two groups start identical. When Prefabs is
        /// empty, Colors is left exactly as it was.
        /// </summary>
        public void ResetColors()
        {
            if (Prefabs.Count > 0)
            {
                Colors = new ColorsHolder[2];

                Colors[0]._Colors = new ColorsToSet[3];
                Colors[1]._Colors = new ColorsToSet[3];

                Colors[0]._Colors[0] = Prefabs[0].GetComponent<ArmorColorSetPiece>().PrimaryColor;
                Colors[0]._Colors[1] = Prefabs[0].GetComponent<ArmorColorSetPiece>().SecondaryColor;
                Colors[0]._Colors[2] = Prefabs[0].GetComponent<ArmorColorSetPiece>().TertiaryColor;
                Colors[1]._Colors[0] = Prefabs[0].GetComponent<ArmorColorSetPiece>().PrimaryColor;
                Colors[1]._Colors[1] = Prefabs[0].GetComponent<ArmorColorSetPiece>().SecondaryColor;
                Colors[1]._Colors[2] = Prefabs[0].GetComponent<ArmorColorSetPiece>().TertiaryColor;
            }
        }

        /// <summary>
        /// Keeps the keycode, type, prefabs and offsets, and only clears the unlock flag and
        /// reseeds the colors.
        /// </summary>
        public void ResetData()
        {
            IsUnlocked = false;
            ResetColors();
        }
        #endregion          // Functionality Methods
    }
}
