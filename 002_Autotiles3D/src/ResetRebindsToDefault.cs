/*
 * Push button that clears the binding overrides on the first two action maps of the shared input
 * asset, then notifies listeners of the change and plays a select sound.
 */
using IxviVex.InputSystem;
using UnityEngine.InputSystem;

public class ResetRebindsToDefault : SettingsMenuPushButton
{
    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        // Only maps at index 0 and 1 are reset. The asset must contain at least two maps.
        InputService.InputActionAsset.actionMaps[0].RemoveAllBindingOverrides();
        InputService.InputActionAsset.actionMaps[1].RemoveAllBindingOverrides();
        InputService.KeybindingsChanged();
        AudioService.Instance.PlaySound("audio_ui_general_select");
    }
}
