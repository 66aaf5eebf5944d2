/*
 * On press switches between the settings and rebind panels, only when not on gamepad. When
 * inRebindMenu is true it shows settings and hides rebind; when false it does the reverse.
 */
using IxviVex.InputSystem;
using UnityEngine;

public class SettingsMenuRebindButton : SettingsMenuPushButton
{
    public GameObject settingsMenu;
    public GameObject rebindMenu;
    public bool inRebindMenu;

    private void CloseMenu()
    {
        settingsMenu.SetActive(inRebindMenu);
        rebindMenu.SetActive(!inRebindMenu);

        // The back sound plays only when returning to settings.
        if (settingsMenu.activeSelf)
        {
            AudioService.Instance.PlaySound("audio_ui_general_back");
        }
    }

    public override void OnButtonPressed()
    {
        base.OnButtonPressed();

        if (!InputService.Instance.IsGamepad())
        {
            CloseMenu();
        }
    }
}
