// Stand-in for Unity's legacy Input: no device is attached, so nothing is ever pressed and every axis reads 0.
namespace UnityEngine
{
    public enum KeyCode { C = 99, F = 102, Z = 122, Mouse0 = 323 }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static float GetAxis(string axisName) => 0f;
        public static void ResetInputAxes() { }
    }
}
