using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using LannoDor;

//Audio options: master, music and effects volumes (0-100 in steps of 10), changed with left/right on the selected button
//and kept in PlayerPrefs. The master volume goes to the AudioListener.
public class AudioOptionsManager : MonoBehaviour
{
    public Button MasterVolumeButton, MusicVolumeButton, SFXVolumeButton;
    public Text MasterVolumeText, MusicVolumeText, SFXVolumeText;

    public Color activeSettingColor;

    const int VolumeStep = 10;

    bool activated;
    int masterVolume, musicVolume, sfxVolume;

    public int MasterVolume { get { return masterVolume; } }
    public int MusicVolume { get { return musicVolume; } }
    public int SFXVolume { get { return sfxVolume; } }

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
        if (!activated || EventSystem.current.currentSelectedGameObject == null)
            return;

        string selected = EventSystem.current.currentSelectedGameObject.name;
        int step = action.GetAxis() > 0 ? VolumeStep : -VolumeStep;

        if (MasterVolumeButton != null && selected == MasterVolumeButton.name)
            SetMasterVolume(Mathf.Clamp(masterVolume + step, 0, 100));
        else if (MusicVolumeButton != null && selected == MusicVolumeButton.name)
            SetMusicVolume(Mathf.Clamp(musicVolume + step, 0, 100));
        else if (SFXVolumeButton != null && selected == SFXVolumeButton.name)
            SetSFXVolume(Mathf.Clamp(sfxVolume + step, 0, 100));
        else
            return;

        AudioHQ.instance.Play_SX_UI_Menu_Slider();
    }

    public void SetMasterVolume(int volume)
    {
        masterVolume = volume;
        AudioListener.volume = masterVolume / 100f;
        ShowVolume(MasterVolumeText, masterVolume);
        PlayerPrefs.SetInt("MasterVolume", masterVolume);
    }

    public void SetMusicVolume(int volume)
    {
        musicVolume = volume;
        ShowVolume(MusicVolumeText, musicVolume);
        PlayerPrefs.SetInt("MusicVolume", musicVolume);
    }

    public void SetSFXVolume(int volume)
    {
        sfxVolume = volume;
        ShowVolume(SFXVolumeText, sfxVolume);
        PlayerPrefs.SetInt("SFXVolume", sfxVolume);
    }

    void ShowVolume(Text text, int volume)
    {
        if (text != null)
        {
            text.text = volume.ToString();
            text.color = activeSettingColor;
        }
    }

    void LoadFromPlayerPrefs()
    {
        SetMasterVolume(PlayerPrefs.GetInt("MasterVolume", 100));
        SetMusicVolume(PlayerPrefs.GetInt("MusicVolume", 100));
        SetSFXVolume(PlayerPrefs.GetInt("SFXVolume", 100));
    }
}
