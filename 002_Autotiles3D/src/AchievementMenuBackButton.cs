using IxviVex.InputSystem;
using UnityEngine;

/// <summary>
/// A button that can close the achievement menu or the prompt to reset all achievements
/// </summary>
public class AchievementMenuBackButton : SettingsMenuPushButton
{
    private bool _closing;

    public BaseButton closeButton;

    /// <summary>
    /// When we enable, we are not closing and can listen to the secondary CloseMenu input
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        _closing = false;

        // The extra close button is subscribed on enable and unsubscribed on disable, so it never
        // stacks duplicate handlers across reopenings.
        closeButton.OnPressed += CloseMenu;
    }

    /// <summary>
    /// When we disable, remove the secondary CloseMenu input
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        closeButton.OnPressed -= CloseMenu;
    }

    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        // _closing stops a second press, start or decline from closing the menu twice while it
        // animates out.
        if (!_closing)
        {
            CloseMenu();
        }
    }

    private void CloseMenu(BaseButton button)
    {
        CloseMenu();
    }

    /// <summary>
    /// Close the menus
    /// </summary>
    private void CloseMenu()
    {
        // While the confirm prompt is open, back does not close the achievements menu, leaving the
        // prompt to handle the input.
        if (!MenuService.Instance.confirmMenu.baseObject.activeSelf)
        {
            _closing = true;
            AudioService.Instance.PlaySound("audio_ui_general_back", Vector3.zero);
            DisableInput();
            MenuService.Instance.CloseAchievements();
        }
    }

    protected override void EarlyStartDown()
    {
        if (!_closing)
        {
            CloseMenu();
        }
    }

    protected override void EarlyDeclineDown()
    {
        if (!_closing)
        {
            CloseMenu();
        }
    }
}
