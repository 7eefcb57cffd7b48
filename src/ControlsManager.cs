using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An override template for the controls system
/// </summary>
public class ControlsManager : MonoBehaviour
{
    private static ControlsManager _system;
    public static ControlsManager Get
    {
        get
        {
            if (_system == null)
            {
                _system = FindObjectOfType<ControlsManager>();
            }

            return _system;
        }
    }

    [SerializeField]
    private ControllerInput _curControllerType;

    /// <summary>
    /// The type of controller try to assign to that players input
    /// </summary>
    public ControllerInput curControllerInput
    {
        get { return _curControllerType; }
        set
        {
            _curControllerType = value;
        }
    }

    [SerializeField]
    private Platform _curPlatform;

    /// <summary>
    /// The OS the game is currently running on
    /// </summary>
    public Platform curPlatform
    {
        get { return _curPlatform; }
        private set { _curPlatform = value; }
    }

    private void Awake()
    {
        SetUpControls();
    }

    private void SetUpControls()
    {
        _curPlatform = Platform.MAC;
    }

    public void MouseMode(bool on)
    {

    }

    public enum ControllerInput
    {
        Xbox,
        PS4
    }

    public enum Platform
    {
        MAC,
        PC,
        LINUX
    }
}
