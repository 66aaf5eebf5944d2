// Stand-in for the Input System's action asset, maps, actions, bindings and action references (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputActionAsset : ScriptableObject
    {
        internal InputActionMap[] m_Maps = new InputActionMap[0];
        internal readonly List<(string name, string[] layouts)> m_Schemes = new List<(string, string[])>();

        public ReadOnlyArray<InputActionMap> actionMaps => new ReadOnlyArray<InputActionMap>(m_Maps);

        public InputAction this[string actionNameOrId]
            => FindAction(actionNameOrId) ?? throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}' in '{this}'");

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = null;
            if (!string.IsNullOrEmpty(actionNameOrId))
            {
                int slash = actionNameOrId.IndexOf('/');
                if (slash > 0) found = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
                if (found == null && Guid.TryParse(actionNameOrId, out Guid id))
                    foreach (InputActionMap map in m_Maps) found ??= Array.Find(map.m_Actions, a => a.id == id);
                foreach (InputActionMap map in m_Maps)
                    found ??= Array.Find(map.m_Actions, a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            }
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in '{this}'");
            return found;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap found = Array.Find(m_Maps, m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && Guid.TryParse(nameOrId, out Guid id)) found = Array.Find(m_Maps, m => m.id == id);
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action map '{nameOrId}' in '{this}'");
            return found;
        }

        public void Disable() { foreach (InputActionMap m in m_Maps) m.Disable(); }

        public static InputActionAsset FromJson(string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            JsonElement root = doc.RootElement;
            var asset = CreateInstance<InputActionAsset>();
            asset.name = Str(root, "name") ?? "";
            var maps = new List<InputActionMap>();
            foreach (JsonElement m in Items(root, "maps"))
            {
                var map = new InputActionMap(Str(m, "name"), Str(m, "id")) { m_Asset = asset };
                var actions = new List<InputAction>();
                foreach (JsonElement a in Items(m, "actions"))
                {
                    Enum.TryParse(Str(a, "type") ?? "Value", true, out InputActionType type);
                    actions.Add(new InputAction(Str(a, "name"), type, Str(a, "id"), Str(a, "expectedControlType"), Bool(a, "initialStateCheck")) { m_Map = map });
                }
                map.m_Actions = actions.ToArray();
                var bindings = new List<InputBinding>();
                foreach (JsonElement b in Items(m, "bindings"))
                    bindings.Add(new InputBinding
                    {
                        name = Str(b, "name") ?? "", id = ParseId(Str(b, "id")), path = Str(b, "path"),
                        interactions = Str(b, "interactions") ?? "", action = Str(b, "action") ?? "",
                        isComposite = Bool(b, "isComposite"), isPartOfComposite = Bool(b, "isPartOfComposite"),
                    });
                map.SetBindings(bindings.ToArray());
                maps.Add(map);
            }
            asset.m_Maps = maps.ToArray();
            foreach (JsonElement s in Items(root, "controlSchemes"))
            {
                var layouts = new List<string>();
                foreach (JsonElement d in Items(s, "devices"))
                    if (InputSystem.ParsePath(Str(d, "devicePath"), out string layout, out _)) layouts.Add(layout);
                asset.m_Schemes.Add((Str(s, "name"), layouts.ToArray()));
            }
            InputSystem.s_Assets.Add(asset);
            return asset;
        }

        internal static Guid ParseId(string id) => Guid.TryParse(id, out Guid g) ? g : Guid.NewGuid();

        static string Str(JsonElement e, string prop)
            => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(prop, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        static bool Bool(JsonElement e, string prop)
            => e.TryGetProperty(prop, out JsonElement v) && v.ValueKind == JsonValueKind.True;

        static IEnumerable<JsonElement> Items(JsonElement e, string prop)
            => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(prop, out JsonElement v) && v.ValueKind == JsonValueKind.Array
                ? v.EnumerateArray() : (IEnumerable<JsonElement>)new JsonElement[0];
    }

    public sealed class InputActionMap
    {
        internal InputActionAsset m_Asset;
        internal InputAction[] m_Actions = new InputAction[0];
        internal InputBinding[] m_Bindings = new InputBinding[0];

        internal InputActionMap(string name, string id) { this.name = name ?? ""; this.id = InputActionAsset.ParseId(id); }

        public string name { get; }
        public Guid id { get; }
        public InputActionAsset asset => m_Asset;
        public bool enabled { get; private set; }
        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(m_Actions);

        // Gives each action its bindings in map order; composite parts follow their composite's action.
        internal void SetBindings(InputBinding[] bindings)
        {
            m_Bindings = bindings;
            var owned = new Dictionary<InputAction, List<int>>();
            InputAction compositeOwner = null;
            for (int i = 0; i < bindings.Length; i++)
            {
                InputAction owner = bindings[i].isPartOfComposite && compositeOwner != null ? compositeOwner : FindAction(bindings[i].action);
                if (bindings[i].isComposite) compositeOwner = owner;
                else if (!bindings[i].isPartOfComposite) compositeOwner = null;
                if (owner == null) continue;
                if (!owned.TryGetValue(owner, out List<int> list)) owned[owner] = list = new List<int>();
                list.Add(i);
            }
            foreach (InputAction a in m_Actions)
                a.m_BindingIndices = owned.TryGetValue(a, out List<int> l) ? l.ToArray() : new int[0];
        }

        public InputAction FindAction(string nameOrId, bool throwIfNotFound = false)
        {
            InputAction found = null;
            if (!string.IsNullOrEmpty(nameOrId))
            {
                string n = nameOrId.StartsWith(name + "/", StringComparison.OrdinalIgnoreCase) ? nameOrId.Substring(name.Length + 1) : nameOrId;
                found = Array.Find(m_Actions, a => string.Equals(a.name, n, StringComparison.OrdinalIgnoreCase));
                if (found == null && Guid.TryParse(nameOrId, out Guid g)) found = Array.Find(m_Actions, a => a.id == g);
            }
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action '{nameOrId}' in map '{name}'");
            return found;
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            if (m_Asset != null && !InputSystem.s_Assets.Contains(m_Asset)) InputSystem.s_Assets.Add(m_Asset);
            foreach (InputAction a in m_Actions) a.OnMapEnabled();
            InputSystem.RaiseActionChange(this, InputActionChange.ActionMapEnabled);
        }

        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            foreach (InputAction a in m_Actions) a.OnMapDisabled();
            InputSystem.RaiseActionChange(this, InputActionChange.ActionMapDisabled);
        }

        public override string ToString() => m_Asset != null ? m_Asset.name + ":" + name : name;
    }

    public sealed class InputAction
    {
        internal InputActionMap m_Map;
        internal int[] m_BindingIndices = new int[0];
        internal bool m_NeedsCheck;
        InputActionPhase m_Phase = InputActionPhase.Disabled;
        Vector2 m_Value;
        readonly bool m_InitialStateCheck;

        internal InputAction(string name, InputActionType type, string id, string expectedControlType, bool initialStateCheck)
        {
            this.name = name ?? "";
            this.type = type;
            this.id = InputActionAsset.ParseId(id);
            this.expectedControlType = expectedControlType;
            m_InitialStateCheck = initialStateCheck;
        }

        public string name { get; }
        public Guid id { get; }
        public InputActionType type { get; }
        public string expectedControlType { get; }
        public InputActionMap actionMap => m_Map;
        /// <summary>
        /// An action is enabled exactly when its map is, and it has no Enable of its own. The Input
        /// System can enable a single action without its map.
        /// </summary>
        public bool enabled => m_Map != null && m_Map.enabled;
        public bool inProgress => m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed;

        public ReadOnlyArray<InputBinding> bindings
            => new ReadOnlyArray<InputBinding>(Array.ConvertAll(m_BindingIndices, i => m_Map.m_Bindings[i]));

        // Each handler is kept once, as the Input System's callback lists keep them: adding a
        // handler already there does nothing, so enabling a menu's input twice fires it once.
        Action<CallbackContext> m_Started, m_Performed, m_Canceled;
        public event Action<CallbackContext> started { add => AddOnce(ref m_Started, value); remove => m_Started -= value; }
        public event Action<CallbackContext> performed { add => AddOnce(ref m_Performed, value); remove => m_Performed -= value; }
        public event Action<CallbackContext> canceled { add => AddOnce(ref m_Canceled, value); remove => m_Canceled -= value; }

        static void AddOnce(ref Action<CallbackContext> handlers, Action<CallbackContext> handler)
        {
            if (handlers == null || Array.IndexOf(handlers.GetInvocationList(), handler) < 0) handlers += handler;
        }

        public override string ToString() => m_Map != null ? m_Map.name + "/" + name : name;

        internal int MapIndex(int bindingIndex) => m_BindingIndices[bindingIndex];

        bool IsVector
        {
            get
            {
                string t = expectedControlType ?? "";
                if (t == "Vector2" || t == "Stick" || t == "Dpad") return true;
                if (t.Length > 0) return false;
                return Array.Exists(m_BindingIndices, i => m_Map.m_Bindings[i].isComposite && CompositeKind(m_Map.m_Bindings[i].effectivePath, out _).ToLowerInvariant() is "2dvector" or "dpad");
            }
        }

        TValue Convert<TValue>(Vector2 v) where TValue : struct
        {
            if (typeof(TValue) == typeof(Vector2)) return (TValue)(object)v;
            if (typeof(TValue) == typeof(Vector3)) return (TValue)(object)new Vector3(v.x, v.y, 0);
            // Any type other than Vector2 or Vector3 gets a converted value here: a vector action
            // gives its magnitude, and int truncates it. The Input System throws when the
            // requested type does not match the control's value type, for example a float read
            // from a Vector2 action.
            float f = IsVector ? v.magnitude : v.x;
            if (typeof(TValue) == typeof(float)) return (TValue)(object)f;
            if (typeof(TValue) == typeof(double)) return (TValue)(object)(double)f;
            if (typeof(TValue) == typeof(int)) return (TValue)(object)(int)f;
            if (typeof(TValue) == typeof(bool)) return (TValue)(object)(Math.Abs(f) >= InputSystem.PressPoint);
            throw new InvalidOperationException($"Cannot read value of type '{typeof(TValue).Name}' from action '{this}'");
        }

        internal bool Touches(string device, string control)
            => Array.Exists(m_BindingIndices, i => InputSystem.PathTouches(m_Map.m_Bindings[i].effectivePath, device, control));

        internal void OnMapEnabled()
        {
            m_Phase = InputActionPhase.Waiting;
            m_Value = Vector2.zero;
            m_NeedsCheck = type == InputActionType.Value || m_InitialStateCheck;
        }

        internal void OnMapDisabled()
        {
            m_NeedsCheck = false;
            if (inProgress) { m_Value = Vector2.zero; Fire(m_Canceled, InputActionPhase.Canceled); }
            m_Phase = InputActionPhase.Disabled;
            m_Value = Vector2.zero;
        }

        // Re-reads the bound controls and moves the phase: started+performed on actuation,
        // performed on a value change (Value actions), canceled when back to rest.
        internal void Evaluate(bool allowStart = true)
        {
            if (!enabled) return;
            Vector2 v = ComputeValue();
            if (type == InputActionType.PassThrough)
            {
                if (v.x == m_Value.x && v.y == m_Value.y) return;
                m_Value = v;
                Fire(m_Performed, InputActionPhase.Performed);
                return;
            }
            // A button releases as soon as its magnitude drops below PressPoint itself. The Input
            // System releases a button only below a lower point, which by default is three
            // quarters of the press point.
            bool actuated = type == InputActionType.Button ? v.magnitude >= InputSystem.PressPoint : v.sqrMagnitude > 0;
            if (actuated && !inProgress)
            {
                if (!allowStart) return;
                m_Value = v;
                Fire(m_Started, InputActionPhase.Started);
                if (m_Phase == InputActionPhase.Started) Fire(m_Performed, InputActionPhase.Performed);
            }
            else if (actuated)
            {
                bool changed = v.x != m_Value.x || v.y != m_Value.y;
                m_Value = v;
                if (changed && type == InputActionType.Value) Fire(m_Performed, InputActionPhase.Performed);
            }
            else if (inProgress)
            {
                m_Value = Vector2.zero;
                Fire(m_Canceled, InputActionPhase.Canceled);
                if (m_Phase == InputActionPhase.Canceled) m_Phase = InputActionPhase.Waiting;
            }
        }

        void Fire(Action<CallbackContext> handlers, InputActionPhase newPhase)
        {
            m_Phase = newPhase;
            if (handlers == null) return;
            var context = new CallbackContext { m_Action = this, m_Value = m_Value };
            foreach (Action<CallbackContext> h in handlers.GetInvocationList())
            {
                try { h(context); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        Vector2 ComputeValue()
        {
            Vector2 best = Vector2.zero;
            InputBinding[] all = m_Map.m_Bindings;
            foreach (int i in m_BindingIndices)
            {
                if (all[i].isPartOfComposite) continue;
                Vector2 v = all[i].isComposite ? Composite(all, i) : InputSystem.ReadPath(all[i].effectivePath);
                if (v.sqrMagnitude > best.sqrMagnitude) best = v;
            }
            return best;
        }

        static string CompositeKind(string path, out string args)
        {
            path ??= "";
            int paren = path.IndexOf('(');
            args = paren < 0 ? "" : path.Substring(paren);
            return paren < 0 ? path : path.Substring(0, paren);
        }

        static Vector2 Composite(InputBinding[] all, int head)
        {
            string kind = CompositeKind(all[head].effectivePath, out string args);
            var parts = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
            for (int j = head + 1; j < all.Length && all[j].isPartOfComposite; j++)
            {
                float m = InputSystem.ReadPath(all[j].effectivePath).magnitude;
                parts[all[j].name ?? ""] = Math.Max(m, parts.TryGetValue(all[j].name ?? "", out float f) ? f : 0);
            }
            float P(string n) => parts.TryGetValue(n, out float f) ? f : 0;
            switch (kind.ToLowerInvariant())
            {
                case "2dvector":
                case "dpad":
                    var v = new Vector2(P("right") - P("left"), P("up") - P("down"));
                    // Here an explicit mode=0 or mode=2 leaves the vector unnormalized, while
                    // mode=1 or no mode normalizes it. In the Input System, mode 0 is
                    // DigitalNormalized and mode 1 is Digital, so an explicit 0 or 1 comes out the
                    // opposite way here.
                    bool digitalNormalized = !args.Replace(" ", "").Contains("mode=0") && !args.Replace(" ", "").Contains("mode=2");
                    return digitalNormalized ? v.normalized : v;
                case "1daxis":
                case "axis":
                    return new Vector2(P("positive") - P("negative"), 0);
                // Any other composite yields the largest magnitude among its parts, with no rule
                // between them. So a button-with-modifier binding fires here without its modifier,
                // which the Input System requires to be held.
                default:
                    float max = 0;
                    foreach (float f in parts.Values) max = Math.Max(max, f);
                    return new Vector2(max, 0);
            }
        }

        public struct CallbackContext
        {
            internal InputAction m_Action;
            internal Vector2 m_Value;

            public TValue ReadValue<TValue>() where TValue : struct => m_Action == null ? default : m_Action.Convert<TValue>(m_Value);
        }
    }

    public struct InputBinding
    {
        [Flags]
        public enum DisplayStringOptions
        {
            DontIncludeInteractions = 1 << 2,
        }

        public string name { get; set; }
        public Guid id { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string interactions { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
        public string effectivePath => overridePath ?? path;

        public override string ToString() => (string.IsNullOrEmpty(action) ? "" : action + ":") + effectivePath;
    }

    public class InputActionReference : ScriptableObject
    {
        InputAction m_Action;

        public InputAction action => m_Action;

        public void Set(InputAction action)
        {
            m_Action = action;
            name = action == null ? "" : action.ToString();
        }

        public static InputActionReference Create(InputAction action)
        {
            if (action == null) return null;
            var reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }

        public override string ToString() => m_Action == null ? base.ToString() : m_Action.ToString();
    }
}
