using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using LannoDor;

//Controls options: mouse mode (the cursor may leave the game screen) and controller rumble power.
//Writes the "MouseMode" and "RumblePower" PlayerPrefs that PlayerDataManager and GameplayOptionsManager read at start.
public class ControlOptionsManager : MonoBehaviour
{
    public GameObject MouseModeCheckMark;
    public Button RumblePowerButton;
    public Text RumblePowerText;

    public Color activeSettingColor;

    //Rumble power steps left/right
    const float RumbleStep = 0.1f;

    bool activated;
    bool mouseMode;
    float rumblePower;

    void Start()
    {
        Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);

        LoadFromPlayerPrefs();
    }

    public void ActivateOptions(bool activate)
    {
        activated = activate;
    }

    //For Rewired!
    void HorizontalInput(InputActionEventData action)
    {
        if (!activated || RumblePowerButton == null || EventSystem.current.currentSelectedGameObject == null)
            return;

        if (EventSystem.current.currentSelectedGameObject.name == RumblePowerButton.name)
        {
            float power = Mathf.Clamp01(rumblePower + (action.GetAxis() > 0 ? RumbleStep : -RumbleStep));
            power = Mathf.RoundToInt(power * 10f) / 10f;
            if (power != rumblePower)
            {
                AudioHQ.instance.Play_SX_UI_Menu_Slider();
                SetRumblePower(power);
            }
        }
    }

    public void MouseMode()
    {
        mouseMode = !mouseMode;
        ApplyMouseMode();
        PlayerPrefs.SetInt("MouseMode", (mouseMode ? 1 : 0));

        AudioHQ.instance.Play_SX_UI_Menu_Checkbox();
    }

    public void SetRumblePower(float power)
    {
        rumblePower = power;
        ControllerRumble.rumbleModifier = rumblePower;
        if (RumblePowerText != null)
        {
            RumblePowerText.text = Mathf.RoundToInt(rumblePower * 100) + "%";
            RumblePowerText.color = activeSettingColor;
        }
        PlayerPrefs.SetFloat("RumblePower", rumblePower);
    }

    void ApplyMouseMode()
    {
        if (MouseModeCheckMark != null)
            MouseModeCheckMark.SetActive(mouseMode);

        //Same cursor states PlayerDataManager sets on a scene start
        Cursor.lockState = mouseMode ? CursorLockMode.Confined : CursorLockMode.Locked;

        //The mouse belongs to player one
        if (PlayersManagementSystem.instance != null && PlayersManagementSystem.instance.playerCount > 0)
            PlayersManagementSystem.instance.GetPlayerController(0).mouseMode = mouseMode;
        if (ControlsManager.Get != null)
            ControlsManager.Get.MouseMode(mouseMode);
    }

    void LoadFromPlayerPrefs()
    {
        mouseMode = (PlayerPrefs.GetInt("MouseMode", 0) == 1);
        ApplyMouseMode();

        rumblePower = PlayerPrefs.GetFloat("RumblePower", 1.0f);
        ControllerRumble.rumbleModifier = rumblePower;
        if (RumblePowerText != null)
        {
            RumblePowerText.text = Mathf.RoundToInt(rumblePower * 100) + "%";
            RumblePowerText.color = activeSettingColor;
        }
    }
}
