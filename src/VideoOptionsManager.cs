/*
 * Drives a video options menu that keeps two indices per stepped setting: the one the player is
 * browsing and the one actually applied. LoadFromPlayerPrefs restores and applies the applied
 * indices. Start then copies them into the browsing indices and labels. Horizontal input events
 * from Game_InputManager step the browsing index of the selected button, and the label colour
 * shows whether it differs from the applied one. The Set* methods commit a browsed index, while
 * the four toggles apply and save at once.
 */
using UnityEngine;
using Rewired;
using UnityStandardAssets.ImageEffects;
using LannoDor;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VideoOptionsManager : MonoBehaviour {
    public Button ResolutionButton, QualityButton, ShadowQualityButton, MaxShrapnelButton;
    public GameObject AdvancedTopButton, AdvancedButton;
    public Text ResolutionText, QualityText, ShadowQualityText, MaxShrapnelText;

    public GameObject VsncCheckMark, AntiAliasingCheckMark, fullScreenCheckMark, PostEffectsCheckMark;

    public Color activeSettingColor, changingSettingColor;

	public CanvasGroup ButtonHolder, AdvancedButtonHolder;

    /// <summary>
    /// Filled from QualitySettings.names in Start; its length is the upper bound for
    /// curQualityLevel and it supplies the quality label text.
    /// </summary>
    string[] qualityNames;

    /// <summary>
    /// Gates both input handlers; only ActivateOptions changes it, so input does nothing until the
    /// menu is switched on.
    /// </summary>
    bool activated;

    //these are the values the UI has set
    bool vSyncOn, AntiAliasingOn, fullScreenOn, postEffectsOn;
    /// <summary>
    /// These hold indices into the GraphicsSettings tables or qualityNames, not the resolutions,
    /// levels or counts themselves.
    /// </summary>
    int curResolutionNum, curQualityLevel, curShadowLevel, curShrapnelNum;
    //these are the values that are active
    int actualResolutionNum, actualQualityLevel, actualShadowQualityNum, actualMaxShrapnelNum;
	
	/// <summary>
	/// Chooses which pair of buttons HorizontalInput steps: resolution and quality when false,
	/// shadow and shrapnel when true.
	/// </summary>
	[HideInInspector] public bool advancedUp;

	void Start() {
		//Rewired
		Game_InputManager._HorizontalAxisEvent.AddListener (HorizontalInput);
		Game_InputManager._VerticalAxisEvent.AddListener (VerticalInput);

        // Must come first, because the lines below copy the actual* indices that this call fills
        // from PlayerPrefs.
        LoadFromPlayerPrefs();

        qualityNames = QualitySettings.names;
        curQualityLevel = actualQualityLevel;
        QualityText.text = qualityNames[curQualityLevel];
        curResolutionNum = actualResolutionNum;
        // The label is built as width "x" height from the two columns of the selected row of the
        // resolution table.
        ResolutionText.text = GraphicsSettings.screenResolutionNumbers[curResolutionNum, 0] + "x" + GraphicsSettings.screenResolutionNumbers[curResolutionNum, 1];
        ResolutionText.color = activeSettingColor;
        curShadowLevel = actualShadowQualityNum;
        ShadowQualityText.text = GraphicsSettings.shadowQualityText[curShadowLevel];
        ShadowQualityText.color = activeSettingColor;
        curShrapnelNum = actualMaxShrapnelNum;
        MaxShrapnelText.text = GraphicsSettings.maxShrapnel[curShrapnelNum].ToString();
        MaxShrapnelText.color = activeSettingColor;

        VsncCheckMark.SetActive(vSyncOn);
        AntiAliasingCheckMark.SetActive(AntiAliasingOn);
        fullScreenCheckMark.SetActive(fullScreenOn);
        PostEffectsCheckMark.SetActive(postEffectsOn);
    }

    public void ActivateOptions(bool activate) {
        activated = activate;
    }
	
	public void Advanced(bool on)
	{
		// CanvasSwap is given opposite flags, so opening the advanced panel hides the main button
		// holder and closing it restores it.
		UI.UI_Manager.instance.CanvasSwap(ButtonHolder, !on);
		UI.UI_Manager.instance.CanvasSwap(AdvancedButtonHolder, on);
		if (on) 
		{
			// Selection is moved so controller navigation lands on the newly shown panel; on close
			// it returns to the button that opened it.
			EventSystem.current.SetSelectedGameObject(AdvancedTopButton);
			AudioHQ.instance.Play_SX_UI_Menu_Select();
		}
		else
		{
			EventSystem.current.SetSelectedGameObject(AdvancedButton);
		}
		
		UI.UI_Manager.instance.OptionsWait();

		advancedUp = on;
		
	}

    //For Rewired!
    void HorizontalInput(InputActionEventData action)
    {
        // Nothing may be selected, and the name comparisons below would then dereference null.
        if (EventSystem.current.currentSelectedGameObject == null)
            return;
        if (activated && !advancedUp)
        {
            // Buttons are matched by GameObject name, so each stepped button needs a distinct
            // name.
            if (EventSystem.current.currentSelectedGameObject.name == ResolutionButton.name)
            {
                // A positive axis steps up; any other value, zero included, takes the step-down
                // branch when the index is above 0.
                if (action.GetAxis() > 0)
                {
                    // Length counts every element of the two-column table, so halving it gives the
                    // row count; with 10 rows, Length is 20 and the last index is 9.
                    if (curResolutionNum < (GraphicsSettings.screenResolutionNumbers.Length / 2) - 1)
                    {
                        AudioHQ.instance.Play_SX_UI_Menu_Slider();
                        curResolutionNum += 1;
                    }
                }
                else if (curResolutionNum > 0)
                {
                    AudioHQ.instance.Play_SX_UI_Menu_Slider();
                    curResolutionNum -= 1;
                }
                // The label is rewritten even when the index was already at an end and did not
                // move.
                ResolutionText.text = GraphicsSettings.screenResolutionText[curResolutionNum];


                // Browsing back to the applied index restores the active colour, so the changing
                // colour marks only an uncommitted choice.
                if (curResolutionNum == actualResolutionNum)
                {
                    ResolutionText.color = activeSettingColor;
                }
                else
                {
                    ResolutionText.color = changingSettingColor;
                }
            }
            else if (EventSystem.current.currentSelectedGameObject.name == QualityButton.name)
            {
                if (action.GetAxis() > 0)
                {
                    if (curQualityLevel < (qualityNames.Length - 1))
                    {
                        AudioHQ.instance.Play_SX_UI_Menu_Slider();
                        curQualityLevel += 1;
                    }
                }
                else if (curQualityLevel > 0)
                {
                    AudioHQ.instance.Play_SX_UI_Menu_Slider();
                    curQualityLevel -= 1;
                }
                QualityText.text = qualityNames[curQualityLevel];

                if (curQualityLevel == actualQualityLevel)
                {
                    QualityText.color = activeSettingColor;
                }
                else
                {
                    QualityText.color = changingSettingColor;
                }
            }
        }
        else if (activated)
        {
            if (EventSystem.current.currentSelectedGameObject.name == ShadowQualityButton.name)
            {
                if (action.GetAxis() > 0)
                {
                    // The shadow index is bounded by the label table, and SetShadowQuality casts
                    // that same index to ShadowResolution.
                    if (curShadowLevel < (GraphicsSettings.shadowQualityText.Length - 1))
                    {
                        AudioHQ.instance.Play_SX_UI_Menu_Slider();
                        curShadowLevel += 1;
                    }
                }
                else if (curShadowLevel > 0)
                {
                    AudioHQ.instance.Play_SX_UI_Menu_Slider();
                    curShadowLevel -= 1;
                }

                ShadowQualityText.text = GraphicsSettings.shadowQualityText[curShadowLevel];

                if (curShadowLevel == actualShadowQualityNum)
                {
                    ShadowQualityText.color = activeSettingColor;
                }
                else
                {
                    ShadowQualityText.color = changingSettingColor;
                }
            }
            else if (EventSystem.current.currentSelectedGameObject.name == MaxShrapnelButton.name)
            {
                if (action.GetAxis() > 0)
                {
                    // maxShrapnel holds counts, so the index is bounded by the table and the label
                    // shows the count at that index.
                    if (curShrapnelNum < (GraphicsSettings.maxShrapnel.Length - 1))
                    {
                        AudioHQ.instance.Play_SX_UI_Menu_Slider();
                        curShrapnelNum += 1;
                    }
                }
                else if (curShrapnelNum > 0)
                {
                    AudioHQ.instance.Play_SX_UI_Menu_Slider();
                    curShrapnelNum -= 1;
                }
                // As with the other settings, the label follows the browsed index, and its colour
                // shows whether that matches the applied one.
                MaxShrapnelText.text = GraphicsSettings.maxShrapnel[curShrapnelNum].ToString();

                if (curShrapnelNum == actualMaxShrapnelNum)
                {
                    MaxShrapnelText.color = activeSettingColor;
                }
                else
                {
                    MaxShrapnelText.color = changingSettingColor;
                }
            }
        }
    }
    //For Rewired!
    void VerticalInput(InputActionEventData action)
    {
        if (!activated)
            return;

    }

    /// <summary>
    /// Toggles have no browsing state: each flips the flag, updates the check mark, applies the
    /// change and saves it as 1 or 0 in one call.
    /// </summary>
    public void AntiAlias()
    {
        AntiAliasingOn = !AntiAliasingOn;
        AntiAliasingCheckMark.SetActive(AntiAliasingOn);
        // Anti-aliasing is the Antialiasing image effect on the camera that CameraController.Get
        // returns, enabled or disabled here.
        CameraController.Get.GetComponent<Antialiasing>().enabled = AntiAliasingOn;
        PlayerPrefs.SetInt("AntiAliasing", (AntiAliasingOn ? 1 : 0));

        AudioHQ.instance.Play_SX_UI_Menu_Checkbox();
    }

    public void VSync()
    {
        vSyncOn = !vSyncOn;
        VsncCheckMark.SetActive(vSyncOn);
        // A vSyncCount of 1 waits for every vertical blank, and 0 turns vsync off.
        QualitySettings.vSyncCount = (vSyncOn ? 1 : 0);
        PlayerPrefs.SetInt("VSync", (vSyncOn ? 1 : 0));

        AudioHQ.instance.Play_SX_UI_Menu_Checkbox();
    }

    public void Fullscreen()
    {
        fullScreenOn = !fullScreenOn;
        fullScreenCheckMark.SetActive(fullScreenOn);
        Screen.fullScreen = fullScreenOn;
        PlayerPrefs.SetInt("Fullscreen", (fullScreenOn ? 1 : 0));

        AudioHQ.instance.Play_SX_UI_Menu_Checkbox();
    }

    /// <summary>
    /// Commits the browsed resolution row and keeps the current fullscreen mode; the label switches
    /// back to the width x height form.
    /// </summary>
    public void SetResolution()
    {
        Screen.SetResolution(GraphicsSettings.screenResolutionNumbers[curResolutionNum, 0], GraphicsSettings.screenResolutionNumbers[curResolutionNum, 1], Screen.fullScreen);
        ResolutionText.text = GraphicsSettings.screenResolutionNumbers[curResolutionNum, 0] + "x" + GraphicsSettings.screenResolutionNumbers[curResolutionNum, 1];

        actualResolutionNum = curResolutionNum;
        ResolutionText.color = activeSettingColor;

        PlayerPrefs.SetInt("ScreenResolution", actualResolutionNum);
    }

    public void SetQuality()
    {
        QualitySettings.SetQualityLevel(curQualityLevel);
        // The label is read back from the level Unity reports after the change, not from
        // curQualityLevel.
        QualityText.text = qualityNames[QualitySettings.GetQualityLevel()];

        actualQualityLevel = curQualityLevel;
        QualityText.color = activeSettingColor;

        PlayerPrefs.SetInt("QualityLevel", actualQualityLevel);
    }

    public void SetShadowQuality()
    {
        // The index is cast straight to Unity's ShadowResolution enum, whose values run from Low
        // at 0 to VeryHigh at 3, so the label table must use that order.
        QualitySettings.shadowResolution = (ShadowResolution)curShadowLevel;
        ShadowQualityText.text = GraphicsSettings.shadowQualityText[curShadowLevel];

        actualShadowQualityNum = curShadowLevel;
        ShadowQualityText.color = activeSettingColor;

        PlayerPrefs.SetInt("ShadowQualityLevel", actualShadowQualityNum);
    }

    public void SetShrapnel()
    {
        // ShrapnelManager receives the count from the table, while PlayerPrefs below stores only
        // the index.
        ShrapnelManager.Get.SetShrapnelCount(GraphicsSettings.maxShrapnel[curShrapnelNum]);
        MaxShrapnelText.text = GraphicsSettings.maxShrapnel[curShrapnelNum].ToString();

        actualMaxShrapnelNum = curShrapnelNum;
        MaxShrapnelText.color = activeSettingColor;

        PlayerPrefs.SetInt("MaxShrapnel", actualMaxShrapnelNum);
    }

    public void PostEffects()
    {
        postEffectsOn = !postEffectsOn;
        PostEffectsCheckMark.SetActive(postEffectsOn);
        // Post effects here means only the ScreenSpaceAmbientOcclusion component on the camera
        // object.
        CameraController.Get.gameObject.GetComponent<ScreenSpaceAmbientOcclusion>().enabled = postEffectsOn;
        PlayerPrefs.SetInt("PostEffects", (postEffectsOn ? 1 : 0));
        AudioHQ.instance.Play_SX_UI_Menu_Checkbox();
    }

    /// <summary>
    /// Defaults when a key is missing: all four toggles on, quality index 3, resolution row 5,
    /// shadow index 3 and shrapnel index 4. Stored indices are used as read, so they must fall
    /// within their tables.
    /// </summary>
    void LoadFromPlayerPrefs()
    {
        // Any stored value other than 1 reads as off, so only an exact 1 enables the toggle.
        vSyncOn = (PlayerPrefs.GetInt("VSync", 1) == 1);
        QualitySettings.vSyncCount = (vSyncOn ? 1 : 0);

        AntiAliasingOn = (PlayerPrefs.GetInt("AntiAliasing", 1) == 1);
        CameraController.Get.GetComponent<Antialiasing>().enabled = AntiAliasingOn;

        fullScreenOn = (PlayerPrefs.GetInt("Fullscreen", 1) == 1);
        // This must run before the resolution is set below, because that call passes
        // Screen.fullScreen as its mode.
        Screen.fullScreen = fullScreenOn;

        postEffectsOn = (PlayerPrefs.GetInt("PostEffects", 1) == 1);
        CameraController.Get.gameObject.GetComponent<ScreenSpaceAmbientOcclusion>().enabled = postEffectsOn;

        // The stored value is an index into QualitySettings.names, applied at once and later shown
        // by Start.
        actualQualityLevel = PlayerPrefs.GetInt("QualityLevel", 3);
        QualitySettings.SetQualityLevel(actualQualityLevel);

        actualResolutionNum = PlayerPrefs.GetInt("ScreenResolution", 5);
        Screen.SetResolution(GraphicsSettings.screenResolutionNumbers[actualResolutionNum, 0], GraphicsSettings.screenResolutionNumbers[actualResolutionNum, 1], Screen.fullScreen);

        actualShadowQualityNum = PlayerPrefs.GetInt("ShadowQualityLevel", 3);
        QualitySettings.shadowResolution = (ShadowResolution)actualShadowQualityNum;

        actualMaxShrapnelNum = PlayerPrefs.GetInt("MaxShrapnel", 4);
        ShrapnelManager.Get.SetShrapnelCount(GraphicsSettings.maxShrapnel[actualMaxShrapnelNum]);
    }
}
