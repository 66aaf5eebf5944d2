/*
 * Closes the settings menu when this button, the linked closeButton, or the early start or decline
 * input fires. All paths share one CloseMenu guarded by _closing, so closing runs once per enable.
 */
using IxviVex.InputSystem;

public class SettingsMenuBackButton : SettingsMenuPushButton
{
    /// <summary>
    /// Set when a close begins and reset in OnEnable.
    /// </summary>
    private bool _closing;
    public BaseButton closeButton;

    protected override void OnEnable()
    {
        base.OnEnable();

        _closing = false;
        
        closeButton.OnPressed += CloseMenu;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        closeButton.OnPressed -= CloseMenu;
    }

    public override void OnButtonPressed()
    {
        base.OnButtonPressed();

        if (!_closing)
        {
            CloseMenu();
        }
    }

    /// <summary>
    /// Matches the OnPressed handler signature and forwards to the shared close.
    /// </summary>
    private void CloseMenu(BaseButton button)
    {
        if (!_closing)
        {
            CloseMenu();
        }
    }

    private void CloseMenu()
    {
        // An open confirm dialog blocks closing and leaves _closing false, so a later trigger can
        // try again.
        if (MenuService.Instance.confirmMenu.baseObject.activeSelf)
        {
            return;
        }

        _closing = true;
        AudioService.Instance.PlaySound("audio_ui_general_back");
        DisableInput();
        MenuService.Instance.CloseSettings();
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
