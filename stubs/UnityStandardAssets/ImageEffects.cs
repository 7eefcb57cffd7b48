// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): camera components that keep the values set on them; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity = 0.036f;
    }

    public class Antialiasing : MonoBehaviour { }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }

    public class ColorCorrectionLookup : MonoBehaviour
    {
        public string basedOnTempTex = "";

        public void Convert(Texture2D temp2DTex, string path)
        {
            if (temp2DTex == null) { Debug.LogError("Couldn't color correct with 3D LUT texture. Image Effect will be disabled."); return; }
            basedOnTempTex = path;
        }
    }
}
