/*
 * Shows an ArmorDye as a colour swatch by tinting the Image on this object's first child, which is
 * looked up once and cached, and keeps the dye for later reads.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayerItems;

public class DyeSwatchSlot : MonoBehaviour
{
    public ArmorDye dye { get; private set; }
    private Image swatchImage;

    public void SetColor(ArmorDye d)
    {
        if(swatchImage == null)
        {
            swatchImage = transform.GetChild(0).GetComponent<Image>();
        }
        swatchImage.color = d.Color.Color;
        dye = d;
    }
}
