/*
 * Keeps the sibling Projector's material in step with the active input type. Awake caches the
 * Projector and subscribes SwapInput to Game_InputManager._ControlSwapEvent, and OnDestroy removes
 * that subscription. OnEnable reapplies InputData.ControlsType so the material matches the current
 * type each time the object is enabled.
 */
using LannoDor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Projector))]
public class ControlSwapMaterial : MonoBehaviour
{
    public Material ControllerMat;
    public Material PS4ControllerMat;
    public Material MouseControlsMat;

    private Projector i;

    private void OnEnable()
    {
        if (i == null)
            i = GetComponent<Projector>();

        SwapInput(InputData.ControlsType);
    }

    // Use this for initialization
    void Awake()
    {
        i = GetComponent<Projector>();

        Game_InputManager._ControlSwapEvent.AddListener(SwapInput);
    }

    private void OnDestroy()
    {
        Game_InputManager._ControlSwapEvent.RemoveListener(SwapInput);
    }

    public void SwapInput(InputData.ControlType type)
    {
        // For Controller, the Xbox or PS4 material is chosen from
        // ControlsManager.Get.curControllerInput. If the matching material is unassigned, the
        // current material stays. Every other type gets MouseControlsMat.
        if (type == InputData.ControlType.Controller)
        {
            if (ControllerMat != null && ControlsManager.Get.curControllerInput == ControlsManager.ControllerInput.Xbox)
            {
                i.material = ControllerMat;
            }
            else if (PS4ControllerMat != null && ControlsManager.Get.curControllerInput == ControlsManager.ControllerInput.PS4)
                i.material = PS4ControllerMat;
        }
        else
        {
            i.material = MouseControlsMat;
        }
    }
}
