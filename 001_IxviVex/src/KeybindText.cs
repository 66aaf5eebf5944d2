/*
 * Keeps a TextMeshPro label showing the binding for one input and refreshes it when the
 * PlayerInput's controls change or when InputService reports an action map change. OnEnable
 * subscribes to both events and OnDisable removes both handlers, so a disabled label stops
 * updating.
 */
using IxviVex.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using static IxviVex.InputSystem.KeybindDisplay;

[RequireComponent(typeof(TextMeshProUGUI))]
public class KeybindText : MonoBehaviour
{
    public TextMeshProUGUI text;
    public InputKey inputKey;
    public string overrideKeyboardText;
    public string overrideGamepadText;
    public CanvasGroup canvasGroup;
    private void OnEnable()
    {
        InputService.Instance.PlayerInput.onControlsChanged += UpdateText;
        InputService.OnActionMapChanged += OnActionMapChanged;
        // The label is refreshed once right away because no event fires on enable.
        UpdateText(InputService.Instance.PlayerInput);
    }

    private void OnDisable()
    {
        InputService.Instance.PlayerInput.onControlsChanged -= UpdateText;
        InputService.OnActionMapChanged -= OnActionMapChanged;
    }

    private void OnActionMapChanged(string map)
    {
        UpdateText(InputService.Instance.PlayerInput);
    }

    private void UpdateText(PlayerInput input)
    {
        if (InputService.Instance.IsGamepad())
        {
            // Any override other than "" replaces the lookup. Otherwise the gamepad label is a
            // sprite tag for the action found by inputKey's name.
            text.text = overrideGamepadText != ""
                ? overrideGamepadText
                : KeybindIconsService.GetBindingIcon(
                    InputService.Instance.PlayerInput.actions[inputKey.ToString()],true);
            return;
        }
        
        text.text = overrideKeyboardText != ""
            ? overrideKeyboardText
            : GetKeyDisplayString(inputKey, false);
    }
}
