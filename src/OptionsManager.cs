/*
 * Drives the options menu. Each Open method plays the select sound, hides the main button group,
 * shows one sub-panel, moves controller selection to that panel's top button and sets a flag
 * exposed by a read-only property; each Close reverses this and reselects the button that opened
 * it. The video, control and audio managers are switched on and off alongside their panels. Reset
 * uses a separate confirm prompt, and confirming wipes saved data and restarts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UI;

public class OptionsManager : MonoBehaviour
{
    public VideoOptionsManager _VideoOptionsManager;
    public AudioOptionsManager _AudioOptionsManager;
    public ControlOptionsManager _ControlOptionsMenu;
    public CanvasGroup VideoOptionsUI;
    public CanvasGroup ControlsOptionUI;
    public CanvasGroup AudioOptionsUI;
    public CanvasGroup GameplayOptionsUI;
    public CanvasGroup ResetConfirm;
    public CanvasGroup ButtonsHolder;

    public GameObject VideoOptionsButton;
    public GameObject ControlOptionsButton;
    public GameObject AudioOptionsButton;
    public GameObject GameplayOptionsButton;
    public GameObject VideoOptionsTopButton;
    public GameObject ControlOptionsTopButton;
    public GameObject AudioOptionsTopButton;
    public GameObject ResetDataButton;
    public GameObject NoResetButton;
    public GameObject GameplayOptionsTopButton;
    public GameObject RemapperButton;

    /// <summary>
    /// These flags record which panel or prompt is open; they change only in the Open, Close and
    /// reset prompt methods, and outside code reads them through the properties below.
    /// </summary>
    bool _resetPromptUp = false;
    bool _videoOptionsUp = false;
    bool _gameplayOptionsUp = false;
    bool _audioOptionsUp = false;
    bool _controlsOptionsUp = false;

    public bool resetPromptUp
    {
        get { return _resetPromptUp; }
    }

    public bool videoOptionsUp
    {
        get { return _videoOptionsUp; }
    }

    public bool gameplayOptionsUp
    {
        get { return _gameplayOptionsUp; }
    }
    public bool audioOptionsUp
    {
        get { return _audioOptionsUp; }
    }
    public bool controlsOptionsUp
    {
        get { return _controlsOptionsUp; }
    }

    public void OpenVideoOptions()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Select();
        _VideoOptionsManager.ActivateOptions(true);
        UI_Manager.instance.CanvasSwap(ButtonsHolder, false);
        UI_Manager.instance.CanvasSwap(VideoOptionsUI, true);
        // Selection moves to a control in the newly shown panel, so controller navigation
        // continues there instead of on the hidden buttons.
        EventSystem.current.SetSelectedGameObject(VideoOptionsTopButton);
        _videoOptionsUp = true;
    }

    public void CloseVideoOptions()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Back();
        // Back from video options first closes the advanced sub-view if it is up; only a second
        // back, with advanced closed, leaves the video panel.
        if (_VideoOptionsManager.advancedUp)
        {
            _VideoOptionsManager.Advanced(false);
        }
        else
        {
            _VideoOptionsManager.ActivateOptions(false);
            UI_Manager.instance.CanvasSwap(ButtonsHolder, true);
            UI_Manager.instance.CanvasSwap(VideoOptionsUI, false);
            EventSystem.current.SetSelectedGameObject(VideoOptionsButton);
            _videoOptionsUp = false;
            // Closing sets the skippingUIInput entries for both slots 0 and 1, as every Close
            // method does; the Open methods leave them untouched.
            LannoDor.Game_InputManager.skippingUIInput[0] = true;
            LannoDor.Game_InputManager.skippingUIInput[1] = true;
        }
    }

    public void OpenGameplayOptions()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Select();
        UI_Manager.instance.CanvasSwap(ButtonsHolder, false);
        UI_Manager.instance.CanvasSwap(GameplayOptionsUI, true);
        EventSystem.current.SetSelectedGameObject(GameplayOptionsTopButton);
        _gameplayOptionsUp = true;
    }

    public void CloseGameplayOptions()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Back();
        UI_Manager.instance.CanvasSwap(ButtonsHolder, true);
        UI_Manager.instance.CanvasSwap(GameplayOptionsUI, false);
        EventSystem.current.SetSelectedGameObject(GameplayOptionsButton);
        _gameplayOptionsUp = false;
        LannoDor.Game_InputManager.skippingUIInput[0] = true;
        LannoDor.Game_InputManager.skippingUIInput[1] = true;
    }

    public void OpenControlsOptions()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Select();
        UI_Manager.instance.CanvasSwap(ButtonsHolder, false);
        UI_Manager.instance.CanvasSwap(ControlsOptionUI, true);
        _ControlOptionsMenu.ActivateOptions(true);
        EventSystem.current.SetSelectedGameObject(ControlOptionsTopButton);
        _controlsOptionsUp = true;
    }

    public void CloseControlsOptions()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Back();
        UI_Manager.instance.CanvasSwap(ButtonsHolder, true);
        UI_Manager.instance.CanvasSwap(ControlsOptionUI, false);
        _ControlOptionsMenu.ActivateOptions(false);
        EventSystem.current.SetSelectedGameObject(ControlOptionsButton);
        _controlsOptionsUp = false;
        LannoDor.Game_InputManager.skippingUIInput[0] = true;
        LannoDor.Game_InputManager.skippingUIInput[1] = true;
    }

    public void OpenAudioOptions()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Select();
        UI_Manager.instance.CanvasSwap(ButtonsHolder, false);
        UI_Manager.instance.CanvasSwap(AudioOptionsUI, true);
        EventSystem.current.SetSelectedGameObject(AudioOptionsTopButton);
        _AudioOptionsManager.ActivateOptions(true);
        _audioOptionsUp = true;
    }

    public void CloseAudioOptions()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Back();
        UI_Manager.instance.CanvasSwap(ButtonsHolder, true);
        UI_Manager.instance.CanvasSwap(AudioOptionsUI, false);
        EventSystem.current.SetSelectedGameObject(AudioOptionsButton);
        _AudioOptionsManager.ActivateOptions(false);
        _audioOptionsUp = false;
        LannoDor.Game_InputManager.skippingUIInput[0] = true;
        LannoDor.Game_InputManager.skippingUIInput[1] = true;
    }

    public void OpenResetPrompt()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Select();
        ResetConfirm.interactable = true;
        // The prompt opens with the No button selected, so a submit right after opening picks No.
        // It is shown through alpha and interactable directly rather than CanvasSwap, and
        // ButtonsHolder stays visible behind it.
        EventSystem.current.SetSelectedGameObject(NoResetButton);
        ResetConfirm.alpha = 1;
        _resetPromptUp = true;
    }

    public void ConfirmResetData()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Select();
        // The save file and every PlayerPrefs key, including the station tutorial completion
        // flags, are removed before InitialCheck's object is destroyed and the UI manager
        // restarts.
        PlayerData.PlayerDataManager.instance.Data.DeleteSaveFile();
        PlayerPrefs.DeleteAll();
        Destroy(InitialCheck.instance.gameObject);
        UI_Manager.instance.Restart(true);
    }

    public void DenyResetData()
    {
        AudioHQ.instance.Play_SX_UI_Menu_Back();
        EventSystem.current.SetSelectedGameObject(ResetDataButton);
        // Denying hides the prompt and returns selection to the reset button that opened it.
        ResetConfirm.alpha = 0;
        ResetConfirm.interactable = false;
        _resetPromptUp = false;
    }

}
