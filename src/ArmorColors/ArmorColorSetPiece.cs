using UnityEngine;

namespace ArmorColors
{
    //On an armor model: its default colours, and the dyes that paint its meshes.
    public class ArmorColorSetPiece : MonoBehaviour
    {
        public ColorsToSet PrimaryColor;
        public ColorsToSet SecondaryColor;
        public ColorsToSet TertiaryColor;

        [HideInInspector]
        public ArmorColor PrimaryDye;
        [HideInInspector]
        public ArmorColor SecondaryDye;
        [HideInInspector]
        public ArmorColor TertiaryDye;

        //Paints the three colour channels of every mesh of the piece with the dyes set (a missing dye leaves its channel as it is).
        public void SetMeshColors()
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                Material mat = renderers[i].material;
                if (PrimaryDye != null)
                    mat.SetColor("_PrimaryColor", PrimaryDye.Color);
                if (SecondaryDye != null)
                    mat.SetColor("_SecondaryColor", SecondaryDye.Color);
                if (TertiaryDye != null)
                    mat.SetColor("_TertiaryColor", TertiaryDye.Color);
            }
        }
    }
}
