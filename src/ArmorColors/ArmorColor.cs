using UnityEngine;

namespace ArmorColors
{
    //The dye colours, in the order of the dye shop's bottles (DungeonNPCmanager picks them by range).
    public enum ColorsToSet
    {
        White, LightGrey, Grey, DarkGrey, Black, Silver,
        Red, Crimson, Maroon,
        Orange, Rust, Brown, Tan,
        Yellow, Gold, Bronze, Cream,
        Lime,
        Green, Forest, Olive,
        Teal,
        Blue, Navy, Sky,
        Cyan,
        Purple, Violet, Lavender,
        Pink, Magenta, Rose, Plum, Copper,
        Ivory
    }

    //A named dye colour and its hex code ("#RRGGBB").
    [System.Serializable]
    public class ArmorColor
    {
        public ColorsToSet Name;
        public string Hexcode = "#FFFFFF";

        public ArmorColor(ColorsToSet name, string hexcode)
        {
            Name = name;
            Hexcode = hexcode;
        }

        public Color Color
        {
            get
            {
                Color color;
                if (ColorUtility.TryParseHtmlString(Hexcode, out color))
                    return color;
                return Color.white;
            }
        }
    }
}
