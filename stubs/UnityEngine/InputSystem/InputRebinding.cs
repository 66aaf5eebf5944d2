// Stand-in for the Input System's InputActionRebindingExtensions (binding overrides and display strings) (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        static readonly Dictionary<string, string> s_ShortNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["buttonSouth"] = "A", ["buttonEast"] = "B", ["buttonWest"] = "X", ["buttonNorth"] = "Y",
            ["leftShoulder"] = "LB", ["rightShoulder"] = "RB", ["leftTrigger"] = "LT", ["rightTrigger"] = "RT",
            ["leftStick"] = "LS", ["rightStick"] = "RS", ["leftStickPress"] = "LSB", ["rightStickPress"] = "RSB",
            ["dpad"] = "D-Pad", ["leftButton"] = "LMB", ["rightButton"] = "RMB", ["middleButton"] = "MMB",
        };

        public static string GetBindingDisplayString(this InputAction action, int bindingIndex,
            InputBinding.DisplayStringOptions options = default)
            => action.GetBindingDisplayString(bindingIndex, out _, out _, options);

        public static string GetBindingDisplayString(this InputAction action, int bindingIndex,
            out string deviceLayoutName, out string controlPath, InputBinding.DisplayStringOptions options = default)
        {
            deviceLayoutName = controlPath = null;
            InputBinding[] all = action.actionMap.m_Bindings;
            int index = action.MapIndex(bindingIndex);
            if (!all[index].isComposite) return PathDisplay(all[index], options, out deviceLayoutName, out controlPath);

            // Composite: its parts' display strings, in the composite's usual order.
            var parts = new List<(string name, string text)>();
            for (int j = index + 1; j < all.Length && all[j].isPartOfComposite; j++)
                parts.Add((all[j].name ?? "", PathDisplay(all[j], options, out _, out _)));
            string kind = (all[index].effectivePath ?? "").Split('(')[0].ToLowerInvariant();
            string[] order = kind == "2dvector" || kind == "dpad" ? new[] { "up", "left", "down", "right" }
                : kind == "1daxis" || kind == "axis" ? new[] { "negative", "positive" } : null;
            // Composites other than 2D vector, D-pad and axis get their parts joined with '/' in
            // binding order, whereas the Input System fills in the composite's own display format,
            // so a one-modifier composite reads like 'Shift+B' there.
            if (order == null) return string.Join("/", parts.ConvertAll(p => p.text));
            var texts = new List<string>();
            foreach (string n in order)
            {
                var same = parts.FindAll(p => string.Equals(p.name, n, StringComparison.OrdinalIgnoreCase));
                if (same.Count > 0) texts.Add(string.Join("|", same.ConvertAll(p => p.text)));
            }
            return string.Join("/", texts);
        }

        /// <summary>
        /// The options argument is never read, so flags such as IgnoreBindingOverrides or
        /// DontUseShortDisplayNames change nothing in this stub, while the Input System honors
        /// them.
        /// </summary>
        static string PathDisplay(InputBinding binding, InputBinding.DisplayStringOptions options, out string device, out string control)
        {
            string path = binding.effectivePath;
            if (!InputSystem.ParsePath(path, out device, out control)) return path ?? "";
            return DisplayName(device, control);
        }

        // "<Keyboard>/e" -> "E", "<Keyboard>/leftShift" -> "Left Shift", "<Gamepad>/buttonSouth" -> "A",
        // "<Gamepad>/leftStick/up" -> "LS Up"; controls of other devices keep their path ("touch9/tap").
        internal static string DisplayName(string device, string control)
        {
            if (string.IsNullOrEmpty(control)) return device ?? "";
            bool keyboard = InputSystem.IsBasedOn(device, "Keyboard");
            if (!keyboard && !InputSystem.IsBasedOn(device, "Mouse") && !InputSystem.IsBasedOn(device, "Gamepad")) return control;
            var words = new List<string>();
            foreach (string segment in control.Split('/'))
            {
                if (keyboard && segment.Length == 1) words.Add(segment.ToUpperInvariant());
                else if (keyboard && segment.Length == 6 && segment.StartsWith("digit", StringComparison.OrdinalIgnoreCase)) words.Add(segment.Substring(5));
                else if (s_ShortNames.TryGetValue(segment, out string s)) words.Add(s);
                else words.Add(Words(segment));
            }
            return string.Join(" ", words);
        }

        // camelCase -> "Camel Case", "numpad1" -> "Numpad 1"
        static string Words(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                bool boundary = i > 0 && (char.IsUpper(c) || (char.IsDigit(c) && !char.IsDigit(s[i - 1])));
                if (boundary) sb.Append(' ');
                sb.Append(i == 0 ? char.ToUpperInvariant(c) : c);
            }
            return sb.ToString();
        }

        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            InputBinding[] all = action.actionMap.m_Bindings;
            int index = action.MapIndex(bindingIndex);
            all[index].overridePath = path;
            action.Evaluate(false);
            InputSystem.RaiseActionChange(action, InputActionChange.BoundControlsChanged);
        }

        public static void RemoveAllBindingOverrides(this InputActionMap map)
        {
            for (int i = 0; i < map.m_Bindings.Length; i++) map.m_Bindings[i].overridePath = null;
            foreach (InputAction a in map.m_Actions) a.Evaluate(false);
            InputSystem.RaiseActionChange(map, InputActionChange.BoundControlsChanged);
        }

        /// <summary>
        /// Only records that it was disposed; nothing here listens for input or performs an
        /// interactive rebind, which the Input System's operation does once started.
        /// </summary>
        public sealed class RebindingOperation : IDisposable
        {
            public bool disposed { get; private set; }
            public void Dispose() { disposed = true; }
        }
    }
}
