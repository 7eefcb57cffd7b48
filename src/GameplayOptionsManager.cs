/*
 * Loads the gameplay options from PlayerPrefs, applies them to the overlay map, the camera shake
 * and the controller rumble at Start, and lets three menu toggles change them. Each toggle flips
 * its bool, updates its check mark, applies the new value right away and writes it back under the
 * same PlayerPrefs key it was read from. The map rotation setting is pushed both to
 * OverlayMapManager and to every LockRotation found in the scene, so both sides stay in step.
 */
using UnityEngine;
using OverlayMap;

public class GameplayOptionsManager : MonoBehaviour {
    public GameObject MiniMapAlwaysOnCheckMark, RotatedMapCheckMark, DisableShakeCheckMark;

    bool miniMapAlwaysOn, rotatedMap, disableShake;
    float rumblePower;

	/// <summary>
	/// Prefs must be loaded before anything is applied, because the bools start false and
	/// rumblePower starts at 0 until LoadFromPlayerPrefs fills them.
	/// </summary>
	void Start() {
        LoadFromPlayerPrefs();

        OverlayMapManager.instance.ForceMiniMap(miniMapAlwaysOn);
        LockRotation[] lrs = FindObjectsOfType<LockRotation>();
        for (int i = 0; i < lrs.Length; i++)
        {
            // A rotated map gives LockRotation objects 0 degrees and an unrotated map gives 45,
            // the same mapping RotatedMap uses when toggled.
            if (rotatedMap)
            {
                lrs[i].OverlayMapRotate(0);
            }
            else
            {
                lrs[i].OverlayMapRotate(45);
            }
        }
        OverlayMapManager.instance.RotateMap(rotatedMap);
        CameraController.Get.disableShake = disableShake;
        ControllerRumble.rumbleModifier = rumblePower;
	}

    void LoadFromPlayerPrefs()
    {
        // Missing keys fall back to the defaults: minimap on, map not rotated, shake enabled,
        // rumble at 1.0. Only a stored 1 counts as true.
        miniMapAlwaysOn = (PlayerPrefs.GetInt("MiniMapAlwaysOn", 1) == 1);
        MiniMapAlwaysOnCheckMark.SetActive(miniMapAlwaysOn);
        rotatedMap = (PlayerPrefs.GetInt("RotatedMap", 0) == 1);
        RotatedMapCheckMark.SetActive(rotatedMap);
        disableShake = (PlayerPrefs.GetInt("DisableShake", 0) == 1);
        DisableShakeCheckMark.SetActive(disableShake);
        rumblePower = PlayerPrefs.GetFloat("RumblePower", 1.0f);
    }

    public void MiniMapAlwaysOn()
    {
        miniMapAlwaysOn = !miniMapAlwaysOn;
        MiniMapAlwaysOnCheckMark.SetActive(miniMapAlwaysOn);

        AudioHQ.instance.Play_SX_UI_Menu_Checkbox();

        OverlayMapManager.instance.ForceMiniMap(miniMapAlwaysOn);
        // The keys must match LoadFromPlayerPrefs exactly, or saved choices will not be read back
        // next session.
        PlayerPrefs.SetInt("MiniMapAlwaysOn", (miniMapAlwaysOn ? 1 : 0));
    }

    public void RotatedMap()
    {
        rotatedMap = !rotatedMap;
        RotatedMapCheckMark.SetActive(rotatedMap);
        OverlayMapManager.instance.RotateMap(rotatedMap);
        AudioHQ.instance.Play_SX_UI_Menu_Checkbox();

        LockRotation[] lrs = FindObjectsOfType<LockRotation>();
        for (int i = 0; i < lrs.Length; i++)
        {
            if (rotatedMap)
            {
                lrs[i].OverlayMapRotate(0);
            }
            else
            {
                lrs[i].OverlayMapRotate(45);
            }
        }
        PlayerPrefs.SetInt("RotatedMap", (rotatedMap ? 1 : 0));
    }

    public void DisableShake()
    {
        disableShake = !disableShake;
        DisableShakeCheckMark.SetActive(disableShake);
        CameraController.Get.disableShake = disableShake;
        PlayerPrefs.SetInt("DisableShake", (disableShake ? 1 : 0));

        AudioHQ.instance.Play_SX_UI_Menu_Checkbox();
    }
}
