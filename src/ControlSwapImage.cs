/*
 * Keeps the sibling Image's sprite in step with the active input type. Awake caches the Image and
 * subscribes SwapInput to Game_InputManager._ControlSwapEvent, and OnDestroy removes that
 * subscription. OnEnable reapplies InputData.ControlsType so the icon matches the current type
 * each time the object is enabled.
 */
using LannoDor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ControlSwapImage : MonoBehaviour
{
    public Sprite ControllerIcon;
    public Sprite PS4ControllerIcon;
    public Sprite KeyboardIcon;
    public Sprite MouseControlsIcon;

    private Image i;

    private void OnEnable()
    {
        if (i == null)
            i = GetComponent<Image>();

        SwapInput(InputData.ControlsType);
    }

    // Use this for initialization
    void Awake()
    {
        i = GetComponent<Image>();

        Game_InputManager._ControlSwapEvent.AddListener(SwapInput);
    }

    private void OnDestroy()
    {
        Game_InputManager._ControlSwapEvent.RemoveListener(SwapInput);
    }

    public void SwapInput(InputData.ControlType type)
    {
        // For Controller, the Xbox or PS4 sprite is chosen from
        // ControlsManager.Get.curControllerInput. If the matching sprite is unassigned, the
        // current sprite stays. Every other type gets MouseControlsIcon.
        if (type == InputData.ControlType.Controller)
        {
            if (ControllerIcon != null && ControlsManager.Get.curControllerInput == ControlsManager.ControllerInput.Xbox)
            {
                i.sprite = ControllerIcon;
            }
            else if (PS4ControllerIcon != null && ControlsManager.Get.curControllerInput == ControlsManager.ControllerInput.PS4)
                i.sprite = PS4ControllerIcon;
        }
        else
        {
            i.sprite = MouseControlsIcon;
        }
    }
}
