using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
public static class KeybindIconsService
{
    public enum ControllerType
    {
        Keyboard_Mouse = 0,
        Xbox_One = 1,
        Switch = 2,
        PS4 = 3

    }

    /// <summary>
    /// Returns a TextMeshPro sprite tag for the action's binding, or an empty string when no usable
    /// binding exists.
    /// </summary>
    public static string GetBindingIcon(InputAction action, bool isGamepad)
    {
        string device;
        string key = null;

        // Binding 0 is read as the keyboard/mouse binding and binding 1 as the gamepad binding, so
        // gamepad icons need at least two bindings.
        int index = 0;
        if (isGamepad)
        {
            if (action.bindings.Count <= 1) return "";
            index = 1;
        }

        action.GetBindingDisplayString(index, out device, out key);

        if (string.IsNullOrEmpty(device) || string.IsNullOrEmpty(key)) return "";

        if (!isGamepad) return GetSpritePath(key, ControllerType.Keyboard_Mouse);
        // Layout inheritance is checked so derived PlayStation or Switch layouts get their own
        // icons; any other gamepad falls back to Xbox icons.
        if (InputSystem.IsFirstLayoutBasedOnSecond(device, "DualShockGamepad"))
            return GetSpritePath(key, ControllerType.PS4);
        if (InputSystem.IsFirstLayoutBasedOnSecond(device, "Nintendo Wireless Gamepad"))
            return GetSpritePath(key, ControllerType.Switch);

        return GetSpritePath(key, ControllerType.Xbox_One);
    }

    static string GetSpritePath(string controlPath, ControllerType controlType)
    {
        string str = "<sprite=\"";
        // Slashes become underscores, so "leftStick/up" maps to a sprite named "leftStick_up"
        // inside the device folder.
        controlPath = controlPath.Replace("/", "_");

        switch (controlType)
        {
            case ControllerType.Keyboard_Mouse:
                str += "Keyboard_Mouse\\";
                break;
            case ControllerType.Xbox_One:
                str += "Xbox_One\\";
                break;
            case ControllerType.Switch:
                str += "Switch\\";
                break;
            case ControllerType.PS4:
                str += "PS4\\";
                break;
            default:
                break;
        }

        str += controlPath + "\" index=0>";
        return str;
    }
}
