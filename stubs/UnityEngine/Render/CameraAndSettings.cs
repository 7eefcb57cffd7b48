// Stand-in for Unity's Camera, Light, Projector, RenderSettings, QualitySettings, Screen, Cursor, Gizmos and GUI: plain values, nothing drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; }
        public float farClipPlane { get; set; } = 100f;
        public float fieldOfView { get; set; } = 60f;
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
        public static Color fogColor { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        // Not read by src/ directly; for the fog settings the game's EnvironmentManager applies.
        public static bool fog { get; set; }
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }

    public enum ShadowResolution { Low, Medium, High, VeryHigh }

    public static class QualitySettings
    {
        static int level = 5;
        /// <summary>
        /// This is a fixed list of six names here, while Unity reads them from the project's
        /// quality settings.
        /// </summary>
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int vSyncCount { get; set; } = 1;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.VeryHigh;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public static class Screen
    {
        internal static int height = 1080;
        public static int width { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// Width and height change at once here, while Unity applies a new resolution only when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// These draw nothing here, while Unity draws them in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class GUI
    {
        public static void Label(Rect position, string text) { }
    }
}
