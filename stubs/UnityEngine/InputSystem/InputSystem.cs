// Stand-in for the Input System's static InputSystem class and its device state (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum InputActionChange { ActionMapEnabled, ActionMapDisabled, BoundControlsChanged }

    public static class InputSystem
    {
        internal const float PressPoint = 0.5f;
        static readonly StringComparer Ci = StringComparer.OrdinalIgnoreCase;

        // Layout -> base layout; a small table of the derivations the game asks about.
        static readonly Dictionary<string, string> s_BaseLayouts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["Mouse"] = "Pointer", ["Pen"] = "Pointer", ["Touchscreen"] = "Pointer",
            ["DualShockGamepad"] = "Gamepad", ["DualShock3GamepadHID"] = "DualShockGamepad",
            ["DualShock4GamepadHID"] = "DualShockGamepad", ["DualSenseGamepadHID"] = "DualShockGamepad",
            ["XInputController"] = "Gamepad", ["XInputControllerWindows"] = "XInputController",
            ["Nintendo Wireless Gamepad"] = "Gamepad", ["SwitchProControllerHID"] = "Nintendo Wireless Gamepad",
        };

        struct QueuedInput { public string device, control; public Vector2 value; public bool user; }

        static readonly Queue<QueuedInput> s_Queue = new Queue<QueuedInput>();
        static readonly Dictionary<string, Dictionary<string, Vector2>> s_State = new Dictionary<string, Dictionary<string, Vector2>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, InputDevice> s_Devices = new Dictionary<string, InputDevice>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, InputControl> s_Controls = new Dictionary<string, InputControl>(StringComparer.OrdinalIgnoreCase);
        static readonly List<IObserver<InputControl>> s_AnyButtonObservers = new List<IObserver<InputControl>>();
        internal static readonly List<InputActionAsset> s_Assets = new List<InputActionAsset>();

        // The first use of input joins the engine's frame and reset hooks.
        static InputSystem()
        {
            Engine.InputUpdate += Update;
            Engine.ResetHooks += Reset;
        }

        public static event Action<object, InputActionChange> onActionChange;
        public static IObservable<InputControl> onAnyButtonPress { get; } = new AnyButtonPress();

        public static bool IsFirstLayoutBasedOnSecond(string firstLayoutName, string secondLayoutName)
        {
            if (string.IsNullOrEmpty(firstLayoutName)) throw new ArgumentNullException(nameof(firstLayoutName));
            if (string.IsNullOrEmpty(secondLayoutName)) throw new ArgumentNullException(nameof(secondLayoutName));
            for (string l = firstLayoutName; l != null; l = s_BaseLayouts.TryGetValue(l, out string b) ? b : null)
                if (Ci.Equals(l, secondLayoutName)) return true;
            return false;
        }

        internal static bool IsBasedOn(string layout, string baseLayout)
            => !string.IsNullOrEmpty(layout) && IsFirstLayoutBasedOnSecond(layout, baseLayout);

        internal static void RaiseActionChange(object obj, InputActionChange change)
        {
            if (onActionChange == null) return;
            foreach (Action<object, InputActionChange> h in onActionChange.GetInvocationList())
            {
                try { h(obj, change); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // "<Keyboard>/e", "/Keyboard/e" or "*/e" -> device layout/name and control path ("e", "leftStick/up").
        internal static bool ParsePath(string path, out string device, out string control)
        {
            device = control = null;
            if (string.IsNullOrEmpty(path)) return false;
            string rest;
            if (path[0] == '<')
            {
                int close = path.IndexOf('>');
                if (close < 0) return false;
                device = path.Substring(1, close - 1);
                rest = path.Substring(close + 1);
            }
            else if (path[0] == '/')
            {
                int slash = path.IndexOf('/', 1);
                device = slash < 0 ? path.Substring(1) : path.Substring(1, slash - 1);
                rest = slash < 0 ? "" : path.Substring(slash);
            }
            else if (path[0] == '*') { device = "*"; rest = path.Substring(1); }
            else return false;
            control = rest.TrimStart('/');
            return device.Length > 0;
        }

        static bool DeviceMatches(string device, string bindingLayout) => bindingLayout == "*" || IsBasedOn(device, bindingLayout);

        // Value of one control of one device; stick directions and axes derive from their stick,
        // a dpad-like parent composes from its up/down/left/right children.
        internal static Vector2 ReadControl(string device, string control)
        {
            if (!s_State.TryGetValue(device, out var controls)) return Vector2.zero;
            if (controls.TryGetValue(control, out Vector2 v)) return v;
            if (Ci.Equals(control, "anyKey") && IsBasedOn(device, "Keyboard"))
            {
                float max = 0;
                foreach (var kv in controls) max = Math.Max(max, kv.Value.x);
                return new Vector2(max, 0);
            }
            int slash = control.LastIndexOf('/');
            if (slash > 0 && controls.TryGetValue(control.Substring(0, slash), out Vector2 p))
            {
                switch (control.Substring(slash + 1).ToLowerInvariant())
                {
                    case "up": return new Vector2(Math.Max(0, p.y), 0);
                    case "down": return new Vector2(Math.Max(0, -p.y), 0);
                    case "left": return new Vector2(Math.Max(0, -p.x), 0);
                    case "right": return new Vector2(Math.Max(0, p.x), 0);
                    case "x": return new Vector2(p.x, 0);
                    case "y": return new Vector2(p.y, 0);
                }
            }
            float Part(string n) => controls.TryGetValue(control + "/" + n, out Vector2 q) ? q.x : 0;
            return new Vector2(Part("right") - Part("left"), Part("up") - Part("down"));
        }

        // Strongest value among the devices that a binding path matches.
        internal static Vector2 ReadPath(string path)
        {
            if (!ParsePath(path, out string layout, out string control) || control.Contains("{")) return Vector2.zero;
            Vector2 best = Vector2.zero;
            foreach (string device in s_State.Keys)
            {
                if (!DeviceMatches(device, layout)) continue;
                Vector2 v = ReadControl(device, control);
                if (v.sqrMagnitude > best.sqrMagnitude) best = v;
            }
            return best;
        }

        // Does a change of device/control affect a binding with this path?
        internal static bool PathTouches(string path, string device, string control)
        {
            if (!ParsePath(path, out string layout, out string c) || !DeviceMatches(device, layout)) return false;
            return Ci.Equals(c, control)
                || c.StartsWith(control + "/", StringComparison.OrdinalIgnoreCase)
                || control.StartsWith(c + "/", StringComparison.OrdinalIgnoreCase)
                || (Ci.Equals(c, "anyKey") && IsBasedOn(device, "Keyboard"));
        }

        internal static InputDevice GetDevice(string name)
        {
            if (Ci.Equals(name, "Mouse")) return Mouse.current;
            if (Ci.Equals(name, "Gamepad")) return Gamepad.current;
            if (!s_Devices.TryGetValue(name, out InputDevice d)) s_Devices[name] = d = new InputDevice(name);
            return d;
        }

        internal static InputControl GetControl(InputDevice device, string control)
        {
            string key = device.name + "/" + control;
            if (s_Controls.TryGetValue(key, out InputControl c)) return c;
            string last = control.Substring(control.LastIndexOf('/') + 1);
            bool vector = last.EndsWith("Stick", StringComparison.OrdinalIgnoreCase) || Ci.Equals(last, "dpad")
                || Ci.Equals(last, "position") || Ci.Equals(last, "delta") || Ci.Equals(last, "scroll");
            c = vector ? new Vector2Control() : (InputControl)new ButtonControl();
            c.Init(device, control, vector ? (Ci.Equals(last, "dpad") ? "Dpad" : last.EndsWith("Stick", StringComparison.OrdinalIgnoreCase) ? "Stick" : "Vector2") : "Button");
            return s_Controls[key] = c;
        }

        internal static void Queue(string path, Vector2 value, bool user)
        {
            if (!ParsePath(path, out string device, out string control) || device == "*" || control.Length == 0)
                throw new ArgumentException("Not a device control path: '" + path + "' (expected e.g. \"<Keyboard>/e\")");
            s_Queue.Enqueue(new QueuedInput { device = device, control = control, value = value, user = user });
        }

        static IEnumerable<InputAction> EnabledActions()
        {
            var list = new List<InputAction>();
            s_Assets.RemoveAll(a => a == null);
            foreach (InputActionAsset asset in s_Assets)
                foreach (InputActionMap map in asset.m_Maps)
                    if (map.enabled) list.AddRange(map.m_Actions);
            return list;
        }

        // Engine.InputUpdate: initial state checks of newly enabled actions, then the queued input.
        internal static void Update()
        {
            foreach (InputAction action in EnabledActions())
                if (action.m_NeedsCheck) { action.m_NeedsCheck = false; action.Evaluate(); }
            while (s_Queue.Count > 0) Deliver(s_Queue.Dequeue());
        }

        static void Deliver(QueuedInput e)
        {
            if (!s_State.TryGetValue(e.device, out var controls))
                s_State[e.device] = controls = new Dictionary<string, Vector2>(StringComparer.OrdinalIgnoreCase);
            InputDevice device = GetDevice(e.device);
            InputControl control = GetControl(device, e.control);
            bool vector = control is Vector2Control;
            var directions = new[] { "up", "down", "left", "right" };
            var before = new float[4];
            for (int i = 0; vector && i < 4; i++) before[i] = ReadControl(e.device, e.control + "/" + directions[i]).x;
            Vector2 old = ReadControl(e.device, e.control);
            controls[e.control] = e.value;

            if (e.user && e.value.sqrMagnitude > 0)
                foreach (PlayerInput player in PlayerInput.s_Enabled.ToArray())
                    player.OnDeviceUsed(device.layout);

            if (!vector)
            {
                if (old.x < PressPoint && e.value.x >= PressPoint) AnyButtonPressed(control);
            }
            else if (e.user)
            {
                for (int i = 0; i < 4; i++)
                    if (before[i] < PressPoint && ReadControl(e.device, e.control + "/" + directions[i]).x >= PressPoint)
                        AnyButtonPressed(GetControl(device, e.control + "/" + directions[i]));
            }

            foreach (InputAction action in EnabledActions())
                if (action.enabled && action.Touches(e.device, e.control)) action.Evaluate();
        }

        static void AnyButtonPressed(InputControl control)
        {
            foreach (IObserver<InputControl> o in s_AnyButtonObservers.ToArray())
            {
                if (!s_AnyButtonObservers.Contains(o)) continue;
                try { o.OnNext(control); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        internal static void Reset()
        {
            s_Queue.Clear();
            s_State.Clear();
            Gamepad.current.SetMotorSpeeds(0f, 0f);
            s_AnyButtonObservers.Clear();
            s_Assets.Clear();
            PlayerInput.s_Enabled.Clear();
            onActionChange = null;
        }

        class AnyButtonPress : IObservable<InputControl>
        {
            public IDisposable Subscribe(IObserver<InputControl> observer)
            {
                s_AnyButtonObservers.Add(observer);
                return new Subscription(observer);
            }
        }

        class Subscription : IDisposable
        {
            IObserver<InputControl> m_Observer;
            public Subscription(IObserver<InputControl> observer) { m_Observer = observer; }
            public void Dispose()
            {
                if (m_Observer != null) s_AnyButtonObservers.Remove(m_Observer);
                m_Observer = null;
            }
        }
    }
}
