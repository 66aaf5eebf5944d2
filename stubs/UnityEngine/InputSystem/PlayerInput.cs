// Stand-in for the Input System's PlayerInput component (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        internal static readonly List<PlayerInput> s_Enabled = new List<PlayerInput>();

        [SerializeField] InputActionAsset m_Actions;
        InputActionMap m_CurrentActionMap;
        string m_CurrentControlScheme;
        bool m_Active;

        public event Action<PlayerInput> onControlsChanged;

        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                if (m_Actions == value) return;
                if (m_Active) m_Actions?.Disable();
                m_Actions = value;
                m_CurrentActionMap = null;
                m_CurrentControlScheme = null;
                if (m_Active) ActivateInput();
            }
        }

        // Makes the map the only enabled map of the actions.
        public InputActionMap currentActionMap
        {
            get => m_CurrentActionMap;
            set
            {
                if (m_Actions != null)
                    foreach (InputActionMap map in m_Actions.m_Maps)
                        if (map != value) map.Disable();
                m_CurrentActionMap = value;
                value?.Enable();
            }
        }

        public string currentControlScheme
            => m_CurrentControlScheme ??= SchemeFor("Keyboard") ?? (m_Actions != null && m_Actions.m_Schemes.Count > 0 ? m_Actions.m_Schemes[0].name : null);

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            InputActionMap map = m_Actions?.FindActionMap(mapNameOrId);
            if (map == null) { Debug.LogError($"Cannot find action map '{mapNameOrId}' in actions '{m_Actions}'", this); return; }
            currentActionMap = map;
        }

        public void ActivateInput()
        {
            if (m_Actions == null) return;
            InputActionMap map = m_CurrentActionMap;
            if (map == null && m_Actions.m_Maps.Length > 0) map = m_Actions.m_Maps[0];
            currentActionMap = map;
        }

        void OnEnable()
        {
            m_Active = true;
            s_Enabled.Add(this);
            ActivateInput();
        }

        void OnDisable()
        {
            m_Active = false;
            s_Enabled.Remove(this);
            m_CurrentActionMap?.Disable();
        }

        // The scheme a device layout belongs to: the asset's control schemes, else the two device families.
        string SchemeFor(string layout)
        {
            if (m_Actions != null && m_Actions.m_Schemes.Count > 0)
            {
                foreach (var scheme in m_Actions.m_Schemes)
                    if (Array.Exists(scheme.layouts, l => InputSystem.IsBasedOn(layout, l))) return scheme.name;
                return null;
            }
            if (InputSystem.IsBasedOn(layout, "Gamepad") || InputSystem.IsBasedOn(layout, "Joystick")) return "Gamepad";
            if (InputSystem.IsBasedOn(layout, "Keyboard") || InputSystem.IsBasedOn(layout, "Pointer")) return "Keyboard&Mouse";
            return null;
        }

        internal void OnDeviceUsed(string layout)
        {
            string scheme = SchemeFor(layout);
            if (scheme == null || scheme == currentControlScheme) return;
            m_CurrentControlScheme = scheme;
            if (onControlsChanged == null) return;
            foreach (Action<PlayerInput> h in onControlsChanged.GetInvocationList())
            {
                try { h(this); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
