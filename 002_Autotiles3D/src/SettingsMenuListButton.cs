/*
 * Base for entries with a submenu. Hovering activates the menu, and ChangeValue moves its position
 * by a relative step and plays a click.
 */
using UnityEngine;

public class SettingsMenuListButton : SettingsMenuButton
{    
    public SettingsSubMenu menu;

    protected override void OnEnable()
    {
        base.OnEnable();
        
        // Two positions by default; subclasses that call Setup after base.OnEnable replace this
        // count.
        menu.Setup(2);
        menu.OnUpdatePosition += UpdatePosition;
        
        menu.Activate(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        menu.OnUpdatePosition -= UpdatePosition;
    }

    protected virtual void ChangeValue(int change)
    {
        menu.UpdateXPosition(change);
        AudioService.Instance.PlaySound("audio_ui_general_click");
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();

        menu.Activate(true);
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();

        menu.Activate(false);
    }

    protected string GetOnOffKeyFromInt(int value)
    {
        // Only 1 maps to On; 0, 2 or a negative value all give Off.
        return value == 1 ? "Settings.On" : "Settings.Off";
    }

    protected virtual void UpdatePosition(Vector2Int position) {}
}
