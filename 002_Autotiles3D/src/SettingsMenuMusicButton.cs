/*
 * Slider entry for music volume, stored as 1 to 10 and held at positions 0 to 9. Each position
 * change writes GetValue back, so volume 7 sits at position 6.
 */
using UnityEngine;

public class SettingsMenuMusicButton : SettingsMenuSliderListButton
{
    protected override void OnEnable()
    {
        base.OnEnable();

        UpdatePosition(Mathf.RoundToInt(MainService.Instance.SettingsService.MusicVolume - 1));
        // Passing true snaps the knob with no visible slide.
        knob.SetKnobPosition(menu.GetPosition().x, true);
    }

    protected override void UpdatePosition(Vector2Int position)
    {
        base.UpdatePosition(position);

        MainService.Instance.SettingsService.SetMusicVolume(GetValue());
    }

    protected override void UpdatePosition(int xPos)
    {
        base.UpdatePosition(xPos);

        MainService.Instance.SettingsService.SetMusicVolume(GetValue());
    }
}
