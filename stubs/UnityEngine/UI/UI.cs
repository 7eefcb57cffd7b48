// Stand-in for Unity's UnityEngine.UI: value holders for the UI widgets the game sets and reads back (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int resizeTextMaxSize { get; set; } = 40;
    }

    public class Image : MaskableGraphic
    {
        private float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        private float min, max = 1f, val;
        public float minValue { get => min; set { min = value; val = Clamp(val); } }
        public float maxValue { get => max; set { max = value; val = Clamp(val); } }
        /// <summary>
        /// Setting it here only clamps and stores the value, while Unity's Slider also invokes
        /// onValueChanged when the value changes.
        /// </summary>
        public virtual float value { get => val; set => val = Clamp(value); }
        private float Clamp(float v) => Mathf.Clamp(v, min, max);
    }

    public abstract class LayoutGroup : UIBehaviour { }
    public class GridLayoutGroup : LayoutGroup { }
}
