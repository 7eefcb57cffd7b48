/*
 * Base class holding the input enums and a static ControlsType shared by every subclass and scene.
 * It starts at None, and Game_InputManager sets it when the active controller type changes.
 */
using Rewired;
using UnityEngine;

namespace LannoDor
{
    public class InputData : MonoBehaviour
    {
        public enum ControlType { Controller, Keyboard, None}
        public enum GameActions { Melee, Slam, Dash, Recall, None }
        public enum UIActions { Submit, Cancel, Interact }

        static ControlType _ControlsType = ControlType.None;
        public static ControlType ControlsType
        {
            get
            {
                return _ControlsType;
            }
            set
            {
                _ControlsType = value;
            }
        }
    }
}
