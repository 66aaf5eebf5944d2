/*
 * Builds the text or icon shown for a key hint, picking a binding on the player's action by device
 * type.
 */
using UnityEngine.InputSystem;

namespace IxviVex.InputSystem
{
    public partial class KeybindDisplayTemplate
    {
        public static string GetKeyDisplayString(KeybindDisplay.InputKey key, bool isGamepad)
        {
            int bindingIndex = 0;
            // The action is looked up by the enum member's name, so that name must match an action
            // in the player's actions.
            var action = InputService.Instance.PlayerInput.actions[key.ToString()];

            if (isGamepad)
            {
                // Gamepad uses binding 1 when the action has more than one binding; otherwise it
                // falls back to binding 0.
                if (action.bindings.Count > 1)
                {
                    bindingIndex = 1;
                }
            }
            else
            {
                // For keyboard and mouse, binding 0's control path is checked: "space",
                // "leftButton" and "rightButton" return an icon from KeybindIconsService instead
                // of text.
                action.GetBindingDisplayString(0, out _, out var controlPath);
                if (controlPath == "space" || controlPath == "leftButton" || controlPath == "rightButton")
                {
                    return KeybindIconsService.GetBindingIcon(action, false);
                }
            }

            return action.GetBindingDisplayString(bindingIndex);
        }
    }
}
