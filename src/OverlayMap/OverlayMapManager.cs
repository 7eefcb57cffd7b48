using UnityEngine;

namespace OverlayMap
{
    //The dungeon's overlay map: the full map the player toggles, the always-on mini map option, and the map's rotation.
    public class OverlayMapManager : MonoBehaviour
    {
        public static OverlayMapManager instance { get; private set; }

        //The full overlay map (its camera/canvas)
        public GameObject OverlayMapObject;
        //The small corner map shown while the full map is closed, when "mini map always on" is chosen
        public GameObject MiniMapObject;
        //Turned to the map's yaw: 0 when rotated, 45 otherwise (the same yaws LockRotation gives the map icons)
        public Transform MapRotationPivot;

        bool isShowing;
        bool forcedOff;
        bool miniMapAlwaysOn;

        void Awake()
        {
            instance = this;
            Apply();
        }

        //Toggles the full map; returns whether it is now shown.
        public bool Show()
        {
            isShowing = !isShowing;
            forcedOff = false;
            Apply();
            return isShowing;
        }

        public void ForceOn()
        {
            isShowing = true;
            forcedOff = false;
            Apply();
        }

        //Hides every map (menus, cutscenes, boss fights)
        public void ForceOff()
        {
            isShowing = false;
            forcedOff = true;
            Apply();
        }

        public void ForceMiniMap(bool on)
        {
            miniMapAlwaysOn = on;
            Apply();
        }

        public void RotateMap(bool rotate)
        {
            Vector3 euler = MapRotationPivot.localEulerAngles;
            MapRotationPivot.localEulerAngles = new Vector3(euler.x, rotate ? 0 : 45, euler.z);
        }

        void Apply()
        {
            OverlayMapObject.SetActive(isShowing);
            MiniMapObject.SetActive(!isShowing && !forcedOff && miniMapAlwaysOn);
        }
    }
}
