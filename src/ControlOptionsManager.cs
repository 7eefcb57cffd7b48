using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using LannoDor;

//Controls options: mouse mode (the cursor may leave the game screen) and controller rumble power.
//Writes the "MouseMode" and "RumblePower" PlayerPrefs that PlayerDataManager, PlayerController and GameplayOptionsManager read at start.
public class ControlOptionsManager : MonoBehaviour
{
    public GameObject MouseModeCheckMark;
    public Button RumblePowerButton;
    public Text RumblePowerText;

    bool activated, mouseMode;
    float rumblePower;

    void Start()
    {
        Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);

        // With no saved key, mouse mode is off and rumble is at full power.
        mouseMode = (PlayerPrefs.GetInt("MouseMode", 0) == 1);
        MouseModeCheckMark.SetActive(mouseMode);
        rumblePower = PlayerPrefs.GetFloat("RumblePower", 1.0f);
        RumblePowerText.text = Mathf.RoundToInt(rumblePower * 100) + "%";
    }

    public void ActivateOptions(bool activate)
    {
        activated = activate;
    }

    //For Rewired! Left/right on the rumble power button steps it by 10%
    void HorizontalInput(InputActionEventData action)
    {
        // Acts only while the panel is open and the rumble button, matched by name, is selected.
        if (activated && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.name == RumblePowerButton.name)
        {
            // The value is rounded to tenths before stepping, then clamped to 0..1. From 0.7,
            // right gives 0.8, and a stored 0.73 also gives 0.8.
            float power = Mathf.Clamp01(Mathf.RoundToInt(rumblePower * 10 + (action.GetAxis() > 0 ? 1 : -1)) / 10f);
            // At either end the value doesn't change, so nothing plays and nothing is saved.
            if (power != rumblePower)
            {
                AudioHQ.instance.Play_SX_UI_Menu_Slider();
                rumblePower = power;
                // Applies to running rumbles at once, before it is saved.
                ControllerRumble.rumbleModifier = rumblePower;
                RumblePowerText.text = Mathf.RoundToInt(rumblePower * 100) + "%";
                PlayerPrefs.SetFloat("RumblePower", rumblePower);
            }
        }
    }

    public void MouseMode()
    {
        mouseMode = !mouseMode;
        MouseModeCheckMark.SetActive(mouseMode);
        //The same cursor states PlayerDataManager sets on a scene start; the mouse belongs to player one
        Cursor.lockState = mouseMode ? CursorLockMode.Confined : CursorLockMode.Locked;
        PlayersManagementSystem.instance.GetPlayerController(0).mouseMode = mouseMode;
        ControlsManager.Get.MouseMode(mouseMode);
        PlayerPrefs.SetInt("MouseMode", (mouseMode ? 1 : 0));

        AudioHQ.instance.Play_SX_UI_Menu_Checkbox();
    }
}
