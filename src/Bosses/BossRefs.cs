using UnityEngine;

namespace Bosses
{
    /// <summary>
    /// The lair's scene pieces and look for one boss: BossLair turns the objects on, applies the fog, ambient light and
    /// colour LUT, pans the camera to introPanSpot and opens the exit portals at endTeleporterSpots.
    /// </summary>
    [System.Serializable]
    public class BossRefs
    {
        public GameObject[] gameObjects;
        public Transform[] endTeleporterSpots;
        public FogSettings fogSettings;
        public Color ambientLight;
        public Texture2D LUT;
        public Transform introPanSpot;
    }

    /// <summary>The fog of a boss room, as EnvironmentManager.SetFog applies it to RenderSettings.</summary>
    [System.Serializable]
    public class FogSettings
    {
        public bool fog = true;
        public Color fogColor = Color.gray;
        public FogMode fogMode = FogMode.Linear;
        public float fogDensity = 0.01f;
        public float fogStartDistance;
        public float fogEndDistance = 300f;
    }
}
