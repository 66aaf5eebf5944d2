using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

namespace IxviVex.InputSystem
{
    /// <summary>
    /// Owns the single PlayerInput. Switches its action map, tells menus whether the mouse or the
    /// keys drive them, and reports device and binding changes.
    /// </summary>
    [RequireComponent(typeof(PlayerInput))]
    public class InputService : MonoBehaviour
    {
        public static InputService Instance;

        /// <summary>
        /// Raised when the mouse moves while the keys had the menus, after IsMousingMenus is set.
        /// Menus drop their key selection on it; buttons re-enter on the Late one.
        /// </summary>
        public static Action OnMovedMouse;
        public static Action OnMovedMouseLate;

        /// <summary>
        /// Raised on every key or gamepad button press, after IsMousingMenus is cleared. Mouse
        /// buttons are not keys here: a click stays in mouse mode.
        /// </summary>
        public static Action OnPressedAnyKey;
        public static Action OnPressedAnyKeyLate;

        public static Action<string> OnActionMapChanged;
        public static Action OnBindingsChanged;

        /// <summary>
        /// Raised when the player switches between keyboard/mouse and gamepad.
        /// </summary>
        public Action OnControlsChanged;

        public PlayerInput PlayerInput { get; private set; }

        public static InputActionAsset InputActionAsset => Instance.PlayerInput.actions;

        /// <summary>
        /// True while the mouse is the pointer for menus; keyboard and gamepad navigation is
        /// skipped while it is set.
        /// </summary>
        public bool IsMousingMenus { get; private set; }

        private Vector2 _lastMousePosition;
        private IDisposable _anyButtonListener;

        private Tween _rumbleTween;

        private void Awake()
        {
            Instance = this;
            PlayerInput = GetComponent<PlayerInput>();
            PlayerInput.onControlsChanged += ControlsChanged;
            _lastMousePosition = Mouse.current.position.ReadValue();
            _anyButtonListener = UnityEngine.InputSystem.InputSystem.onAnyButtonPress.Call(PressedAnyButton);
        }

        private void OnDestroy()
        {
            PlayerInput.onControlsChanged -= ControlsChanged;
            _anyButtonListener.Dispose();
        }

        private void Update()
        {
            Vector2 mousePosition = Mouse.current.position.ReadValue();
            if (mousePosition == _lastMousePosition)
            {
                return;
            }

            _lastMousePosition = mousePosition;
            if (!IsMousingMenus)
            {
                IsMousingMenus = true;
                OnMovedMouse?.Invoke();
                OnMovedMouseLate?.Invoke();
            }
        }

        private void PressedAnyButton(InputControl control)
        {
            if (control.device is Mouse)
            {
                return;
            }

            IsMousingMenus = false;
            OnPressedAnyKey?.Invoke();
            OnPressedAnyKeyLate?.Invoke();
        }

        private void ControlsChanged(PlayerInput input)
        {
            OnControlsChanged?.Invoke();
        }

        public bool IsGamepad()
        {
            return PlayerInput.currentControlScheme == "Gamepad";
        }

        /// <summary>
        /// A duration of -1 rumbles until KillRumble.
        /// </summary>
        public void Rumble(float duration, float low, float high)
        {
            _rumbleTween?.Kill();
            Gamepad.current?.SetMotorSpeeds(low, high);
            if (duration >= 0)
            {
                _rumbleTween = DOVirtual.DelayedCall(duration, KillRumble);
            }
        }

        public void KillRumble()
        {
            _rumbleTween?.Kill();
            Gamepad.current?.SetMotorSpeeds(0f, 0f);
        }

        /// <summary>
        /// The name must match an action map of the asset: "Gameplay", "UI" or "Empty".
        /// </summary>
        public static void SetActionMap(string map)
        {
            Instance.PlayerInput.SwitchCurrentActionMap(map);
            OnActionMapChanged?.Invoke(map);
        }

        /// <summary>
        /// Called after binding overrides are applied or removed.
        /// </summary>
        public static void KeybindingsChanged()
        {
            OnBindingsChanged?.Invoke();
        }
    }
}
