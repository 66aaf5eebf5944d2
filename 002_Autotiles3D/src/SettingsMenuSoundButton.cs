/*
 * Slider entry for sound effects volume, stored as 1 to 10 and held at positions 0 to 9. Each
 * position change writes GetValue back, so volume 4 sits at position 3.
 */
using UnityEngine;

public class SettingsMenuSoundButton : SettingsMenuSliderListButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
        
        UpdatePosition(Mathf.RoundToInt(MainService.Instance.SettingsService.SFXVolume - 1));
        // Passing true snaps the knob with no visible slide.
        knob.SetKnobPosition(menu.GetPosition().x, true);
    }

    protected override void UpdatePosition(Vector2Int position)
    {
        base.UpdatePosition(position);

        MainService.Instance.SettingsService.SetSFXVolume(GetValue());
    }

    protected override void UpdatePosition(int xPos)
    {
        base.UpdatePosition(xPos);

        MainService.Instance.SettingsService.SetSFXVolume(GetValue());
    }
}
