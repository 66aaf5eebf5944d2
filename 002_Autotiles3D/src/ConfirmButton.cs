/*
 * A settings push button that adds the navigate sound on pointer enter; the enable and exit
 * overrides only defer to the base class.
 */
using IxviVex.InputSystem;
using UnityEngine;

public class ConfirmButton : SettingsMenuPushButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();
        AudioService.Instance.PlaySound("audio_ui_general_navigate");
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();
    }
}
