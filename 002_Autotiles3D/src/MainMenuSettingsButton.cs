/*
 * On press, turns off the owning menu and turns on the shared settings menu.
 */
using UnityEngine;
using IxviVex.InputSystem;

public class MainMenuSettingsButton : MainMenuButton
{
    public MenuInput menu;

    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        menu.TurnOff();
        MenuService.Instance.settingsMenu.TurnOn();
    }
}
