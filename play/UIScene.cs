// The UI's part of a scene: the values the scene file holds on UI_Manager's screens, which the wiring (SceneWiring.cs) leaves at their
// defaults: the menus, loading, title and dialogue canvases start hidden, the rarity colours, the
// components the screens' own objects hold (the title backdrop's image, the notification messages' canvas group and animation).
using UI;
using UnityEngine;

public static class UIScene
{
    public static void Set(UI_Manager ui)
    {
        foreach (CanvasGroup c in new[] { ui.PauseUI, ui.AreYouSureUI, ui.OptionsUI, ui.OptionsButtonHolder, ui._LoadingCanvas, ui.Background,
            ui._ControllerCanvas, ui._EarlyAccessCanvas, ui._TitleCanvas, ui.GuideBookUI, ui.MapNameUICanvas, ui._HubTeleporterUI,
            ui.DungeonClearCanvas, ui.FinalBossFadeWhite, ui._DialogueUI, ui._CameraFade.FadeCanvas, ui._GameIntroManager.IntroCanvas })
        {
            c.alpha = 0;
            c.interactable = false;
            c.blocksRaycasts = false;
        }
        // Player 2's HUD shows in co-op only (UI_Manager.CoopEnabled)
        ui.PlayerUI[1]._Canvas.alpha = 0;
        foreach (PlayerUI hud in ui.PlayerUI)
        {
            hud.RespawnText.SetActive(false);
            hud.ShieldSlider.SetActive(false);
        }
        // Common, uncommon, rare, epic, legendary (WeaponCreationManager.WeaponClass D to S)
        ui.RarityColors = new[] { Color.white, Color.green, new Color(0.2f, 0.5f, 1f), new Color(0.6f, 0.2f, 0.9f), new Color(1f, 0.6f, 0.1f) };
        // The intro plays on the title path only (UI_Manager.MenuRoutine activates it)
        ui._GameIntroManager.gameObject.SetActive(false);
        // The title's backdrop image (UI_Manager.MenuRoutine fades it)
        ui.Background.gameObject.AddComponent<UnityEngine.UI.Image>();
        foreach (NotificationUIMessage m in ui._NotificationUI.GetComponentsInChildren<NotificationUIMessage>(true))
        {
            m.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            m.gameObject.AddComponent<Animation>();
        }
    }
}
