/*
 * Turns an InputAction's binding into a TextMeshPro sprite tag that names an icon for the current
 * controller family. GetBindingIcon reads binding 0 for keyboard and mouse or binding 1 for
 * gamepad, gets that binding's device layout and control path, and picks a controller type from
 * the layout. GetSpritePath then builds the tag, and an empty string means no icon.
 */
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

    public static string GetBindingIcon(InputAction action, bool isGamepad)
    {
        string deviceLayout;
        string controlPath = null;

        int index = 0;
        if (isGamepad)
        {
            // The gamepad binding is expected at index 1, so an action with a single binding gives
            // no gamepad icon.
            if (action.bindings.Count <= 1) return "";
            index = 1;
        }

        action.GetBindingDisplayString(index, out deviceLayout, out controlPath);

        if (string.IsNullOrEmpty(deviceLayout) || string.IsNullOrEmpty(controlPath)) return "";

        if (!isGamepad) return GetSpritePath(controlPath, ControllerType.Keyboard_Mouse);
        // IsFirstLayoutBasedOnSecond follows layout inheritance, so layouts derived from these
        // bases match too; any other gamepad falls back to Xbox_One.
        if (InputSystem.IsFirstLayoutBasedOnSecond(deviceLayout, "DualShockGamepad"))
            return GetSpritePath(controlPath, ControllerType.PS4);
        if (InputSystem.IsFirstLayoutBasedOnSecond(deviceLayout, "Nintendo Wireless Gamepad"))
            return GetSpritePath(controlPath, ControllerType.Switch);

        return GetSpritePath(controlPath, ControllerType.Xbox_One);
    }

    static string GetSpritePath(string controlPath, ControllerType controllerType)
    {
        string spriteTag = "<sprite=\"";
        // Slashes become underscores in the sprite name; for example, Xbox_One with control path
        // "leftStick/up" produces <sprite="Xbox_One\leftStick_up" index=0>.
        controlPath = controlPath.Replace("/", "_");

        switch (controllerType)
        {
            case ControllerType.Keyboard_Mouse:
                spriteTag += "Keyboard_Mouse\\";
                break;
            case ControllerType.Xbox_One:
                spriteTag += "Xbox_One\\";
                break;
            case ControllerType.Switch:
                spriteTag += "Switch\\";
                break;
            case ControllerType.PS4:
                spriteTag += "PS4\\";
                break;
            default:
                break;
        }

        spriteTag += controlPath + "\" index=0>";
        return spriteTag;
    }
}
