//The choices the video options step through (VideoOptionsManager). Not Unity's UnityEngine.Rendering.GraphicsSettings.
public static class GraphicsSettings
{
    //Width, height; VideoOptionsManager starts at index 5 (1920x1080)
    public static readonly int[,] screenResolutionNumbers =
    {
        { 1024, 576 },
        { 1152, 648 },
        { 1280, 720 },
        { 1366, 768 },
        { 1600, 900 },
        { 1920, 1080 },
        { 2560, 1440 },
        { 3840, 2160 }
    };

    /// <summary>
    /// Same order and length as screenResolutionNumbers, so one index picks the same entry in both.
    /// A new resolution has to go into both arrays.
    /// </summary>
    public static readonly string[] screenResolutionText =
    {
        "1024x576", "1152x648", "1280x720", "1366x768", "1600x900", "1920x1080", "2560x1440", "3840x2160"
    };

    //One per UnityEngine.ShadowResolution (Low, Medium, High, VeryHigh)
    public static readonly string[] shadowQualityText = { "Low", "Medium", "High", "Very High" };

    //Most shrapnel pieces kept in the scene (ShrapnelManager); starts at index 4
    public static readonly int[] maxShrapnel = { 0, 25, 50, 100, 200, 400 };
}
