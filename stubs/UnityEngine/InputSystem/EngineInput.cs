// Stand-in host API for device input, part of the engine host class Engine (engine replacement; not Unity's code).
namespace UnityEngine
{
    public static partial class Engine
    {
        // Control paths as bindings write them: "<Keyboard>/e", "<Mouse>/leftButton", "<Gamepad>/buttonSouth",
        // "<Gamepad>/leftStick", "<DualShock4GamepadHID>/buttonSouth". Delivered at the next frame's input step.
        public static void Press(string controlPath) => InputSystem.InputSystem.Queue(controlPath, new Vector2(1, 0), true);
        public static void Release(string controlPath) => InputSystem.InputSystem.Queue(controlPath, Vector2.zero, true);
        public static void Move(string controlPath, Vector2 value) => InputSystem.InputSystem.Queue(controlPath, value, true);
        public static void MousePosition(Vector2 position) => InputSystem.InputSystem.Queue("<Mouse>/position", position, false);
    }
}
