/*
 * Links a ten-step submenu to a draggable knob. Dragging sends step indexes to the int
 * UpdatePosition, which moves the menu by the difference. The Vector2Int UpdatePosition moves one
 * step toward a reported position and slides the knob there; an equal position only plays the
 * sound.
 */
using UnityEngine;

public class SettingsMenuSliderListButton : SettingsMenuListButton
{
    public SettingsMenuSliderButton knob;

    protected override void OnEnable()
    {
        base.OnEnable();

        menu.Setup(10);
        knob.OnDragged += UpdatePosition;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        knob.OnDragged -= UpdatePosition;
    }

    /// <summary>
    /// Skips the base click sound; the slider sound plays in UpdatePosition instead.
    /// </summary>
    protected override void ChangeValue(int change)
    {
        menu.UpdateXPosition(change);
    }

    protected virtual void UpdatePosition(int xPos)
    {
        menu.UpdateXPosition(xPos - menu.GetPosition().x);
    }

    protected override void UpdatePosition(Vector2Int position)
    {        
        int pos = menu.GetPosition().x;
        
        AudioService.Instance.PlaySound("audio_ui_general_move_slider");
        if (position.x < pos)
        {
            knob.KeyPressedAnimation();
            ChangeValue(-1);
            knob.SetKnobPosition(position.x);
        }

        if (position.x > pos)
        {
            knob.KeyPressedAnimation();
            ChangeValue(1);
            knob.SetKnobPosition(position.x);
        }
    }

    public override void OnPointerExited()
    {
        // Ends any drag before the hover state is cleared.
        knob.StopDragging();
        base.OnPointerExited();
    }
    
    /// <summary>
    /// Positions 0 to 9 map to values 1 to 10.
    /// </summary>
    protected int GetValue() { return menu.GetPosition().x + 1; }
}
