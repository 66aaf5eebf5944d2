/*
 * Builds the string shown for a key prompt from a binding of the action whose name matches the
 * requested key.
 */
#region Usings
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

using TMPro;
#endregion

namespace IxviVex.InputSystem
{
    public class KeybindDisplay
    {
        #region InputKey Enum
        /// <summary>
        /// Member names double as action names: GetKeyDisplayString looks each one up through
        /// ToString, so renaming a member changes which action it finds.
        /// </summary>
        public enum InputKey
        {
            Interact,
            Evidence,
            Inspect,
            Mouse0,
            Mouse1,
            Start,
            PlayerMenu,
            Decline,
            Accept,
            Left,
            Right,
            Hint
        }
        #endregion

        #region Main Methods
        /// <summary>
        /// For gamepad, it uses binding 1 when there is more than one binding, otherwise binding 0;
        /// for example, a gamepad request on a single-binding action returns binding 0's text. For
        /// keyboard, it checks binding 0's control path and returns an icon string for space or
        /// either mouse button. Anything else returns binding 0's display text.
        /// </summary>
        public static string GetKeyDisplayString(InputKey key, bool isGamepad) {
            int index = 0;
            InputAction action = InputService.Instance.PlayerInput.actions[key.ToString()];
            if (isGamepad) {
                //The assumption in favour of the keyboard as the default avaialble player.
                if (action.bindings.Count > 1) {
                    index = 1;
                }
            } else {
                // Only the out controlPath is used here; the returned string is discarded.
                action.GetBindingDisplayString(0, out string deviceLayoutName, out string controlPath);
                if (controlPath == "space" || controlPath == "leftButton" || controlPath == "rightButton") {
                    return KeybindIconsService.GetBindingIcon(action, false);
                }
            }
            return action.GetBindingDisplayString(index);
        }
        #endregion
    }
}
