/*
 * Turns pointer hover and left-mouse input into a menu button's entered, exited and pressed
 * callbacks. The Unity EventSystem's enter and exit events always update IsMouseEntered, but
 * callbacks fire only while input is enabled, the active action map is named "UI" and InputService
 * reports menu mousing. EnableInput subscribes to InputService's late mouse-move event, so a
 * pointer that was already resting on the button counts as entered after the next mouse move.
 * Mouse0Down and Mouse0Up, invoked by UIInput's action handlers, drive OnButtonDown and
 * OnButtonPressed, which subclasses override for visuals.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace IxviVex.InputSystem
{
    public class BaseButton : UIInput, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Stays (-1,-1) until SetupIndex runs; this is the value handed to OnEntered and OnExited
        /// listeners.
        /// </summary>
        protected Vector2Int _index = new Vector2Int(-1, -1);

        public RectTransform rectTransform;
        public Image image;

        public bool IsEntered { get; protected set; }
        public bool IsMouseEntered { get; protected set; }

        public Action<Vector2Int> OnEntered;
        public Action<Vector2Int> OnExited;
        public Action<BaseButton> OnPressed;

        public Vector2Int GetIndex() { return _index; }

        protected override void OnEnable()
        {
            base.OnEnable();

            EnableInput();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Clearing hover and calling OnButtonUp keeps a button disabled mid-press from being
            // left in its pressed look.
            IsMouseEntered = false;
            OnButtonUp();
        }

        public override bool EnableInput()
        {
            if(base.EnableInput())
            {
                // Handlers are added only when the base enable succeeds; DisableInput and
                // OnDestroy remove them.
                InputService.OnMovedMouseLate += CheckIfMouseAlreadyEntered;
                InputService.OnPressedAnyKeyLate += CheckToExitOnSwitchToKeyboard;

                return true;
            }

            return false;
        }

        public override void DisableInput()
        {
            base.DisableInput();

            // IsMouseEntered is left as is, so after re-enabling, CheckIfMouseAlreadyEntered can
            // restore the hover on the next mouse move.
            IsEntered = false;

            InputService.OnMovedMouseLate -= CheckIfMouseAlreadyEntered;
            InputService.OnPressedAnyKeyLate -= CheckToExitOnSwitchToKeyboard;
        }

        void OnDestroy()
        {
            InputService.OnMovedMouseLate -= CheckIfMouseAlreadyEntered;
            InputService.OnPressedAnyKeyLate -= CheckToExitOnSwitchToKeyboard;
        }

        public void SetupIndex(Vector2Int index)
        {
            _index = index;
        }

        void CheckToExitOnSwitchToKeyboard()
        {
        }

        void PointerEnterViaMouse()
        {
            if (InputService.Instance.IsMousingMenus)
            {
                OnPointerEntered();
                OnEntered?.Invoke(_index);
            }
        }

        void PointerExitViaMouse()
        {
            if (InputService.Instance.IsMousingMenus)
            {
                OnPointerExited();
                OnExited?.Invoke(_index);
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            // Hover is recorded before the gate, so it is remembered even when the event is not
            // forwarded.
            IsMouseEntered = true;

            if(_inputEnabled && InputService.Instance.PlayerInput.currentActionMap.name == "UI")
                PointerEnterViaMouse();
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            IsMouseEntered = false;

            if(_inputEnabled && InputService.Instance.PlayerInput.currentActionMap.name == "UI")
                PointerExitViaMouse();
        }

        /// <summary>
        /// On each late mouse move, re-runs the enter path for a pointer already over the button;
        /// PointerEnterViaMouse still checks IsMousingMenus.
        /// </summary>
        void CheckIfMouseAlreadyEntered()
        {
            if (IsMouseEntered && _inputEnabled && InputService.Instance.PlayerInput.currentActionMap.name == "UI")
            {
                PointerEnterViaMouse();
            }
        }

        public virtual void OnPointerEntered()
        {
            IsEntered = true;

            // When the pointer enters with the left button already held, the down state begins at
            // once.
            if (_mouse0Down)
                OnButtonDown();
        }

        public virtual void OnPointerExited()
        {
            // Guarded by IsEntered, so repeated exits call OnButtonUp only once.
            if(IsEntered)
            {
                IsEntered = false;
                OnButtonUp();
            }
        }

        public virtual void OnButtonPressed()
        {
            // The button is released before OnPressed listeners run, so they observe it in its up
            // state.
            OnButtonUp();
            OnPressed?.Invoke(this);
        }

        public virtual void OnButtonDown() { }

        public virtual void OnButtonUp() { }

        protected override void Mouse0Up()
        {
            // A release counts as a press only when the pointer is still over the button.
            if (IsMouseEntered && _inputEnabled && InputService.Instance.IsMousingMenus)
            {
                OnButtonPressed();
            }
        }

        protected override void Mouse0Down()
        {
            if (IsMouseEntered && _inputEnabled && InputService.Instance.IsMousingMenus)
            {
                OnButtonDown();
            }
        }

    }
}
