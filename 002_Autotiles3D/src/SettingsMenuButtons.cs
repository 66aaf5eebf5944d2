/*
 * Three settings controls copy a saved setting into their menu position when enabled, and they
 * write the setting back whenever the position changes. The voice slider stores GetValue() through
 * either UpdatePosition overload. The vibration and windowed arrows relabel their on/off text from
 * the x position and store any nonzero position as true.
 */
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuVoiceButton : SettingsMenuSliderListButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
        
        // The stored volume minus one, rounded, becomes the slider index: a volume of 5 gives
        // index 4.
        UpdatePosition(Mathf.RoundToInt(MainService.Instance.SettingsService.VoiceVolume - 1));
        knob.SetKnobPosition(menu.GetPosition().x, true);
    }
    
    protected override void UpdatePosition(UnityEngine.Vector2Int position)
    {
        base.UpdatePosition(position);
        
        MainService.Instance.SettingsService.SetVoiceVolume(GetValue());
    }
    
    protected override void UpdatePosition(int xPos)
    {
        base.UpdatePosition(xPos);
        
        MainService.Instance.SettingsService.SetVoiceVolume(GetValue());
    }
}

public class SettingsMenuVibrationButton : SettingsMenuArrowListButton
{
    protected override void OnEnable()
    {
        base.OnEnable();

        menu.UpdateXPosition(SettingsService.Instance.Vibration ? 1 : -1);
        
        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);
        CheckArrowsForEnable();
    }
    
    protected override void ChangeValue(int change)
    {
        base.ChangeValue(change);

        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);

        // Any nonzero position turns vibration on, and position 0 turns it off.
        SettingsService.Instance.SetVibration(menu.GetPosition().x != 0 ? true : false);
    }
}

public class SettingsMenuWindowedButton : SettingsMenuArrowListButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
        
        menu.UpdateXPosition(Screen.fullScreen ? 0 : 1);
        
        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);
        CheckArrowsForEnable();
    }
    
    protected override void ChangeValue(int change)
    {
        base.ChangeValue(change);

        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);

        // Position 1 is windowed, as OnEnable reads Screen.fullScreen.
        SettingsService.Instance.SetWindowed(menu.GetPosition().x != 0 ? true : false);
    }
}
