using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace IxviVex.InputSystem {
    public class VerticalListMenu : MenuInput {

        public List<BaseButton> buttons;
        public GridMenuCursor cursor;

        /// <summary>
        /// Calling base.EnableInput() allows this class to handle the basic menu switching and keeps the rules of active menus in one place where they are required. Anything else describing how this class works should be overridden by a child class so that it can feature customized behaviors.
        /// </summary>
        public override bool EnableInput() {
            if (base.EnableInput()) {
                // Each button is one row in a single column, so x stays 0 and the length follows
                // the list size.
                _yLength = buttons.Count;
                _yMovement = true;
                _xMovement = false;
                _holdMoving = true;
                _xWrap = true;
                _yWrap = true;
                if (_deselectOnDisable) {
                    // (0, -1) is the "nothing selected" position. Its y of -1 is what
                    // UpdatePosition and GetCurrentButton check for.
                    _currentPosition = new Vector2Int(0, -1);
                    if (cursor != null) cursor.gameObject.SetActive(false);
                }
                SetupButtons();
                if (_buttonExitFromMouse) {
                    // This handler is removed again in DisableInput, so repeated enable/disable
                    // cycles do not stack subscriptions.
                    InputService.OnMovedMouse += ChangedToMouse;
                }

                // With gamepad or keyboard input, the first button is selected on enable, but only
                // when it exists and is enabled. If selection is kept across disables, the stored
                // position is restored instead. The buttons lost their highlight on disable, so the
                // position is cleared first for UpdatePosition to highlight it again.
                if (!InputService.Instance.IsMousingMenus && _buttonSelectedOnEnable && buttons.Count > 0 && buttons[0].enabled
                    && (_deselectOnDisable || _currentPosition == new Vector2Int(0, -1) || _currentPosition == default)) {
                    _currentPosition = new Vector2Int(0, -1);
                    UpdatePosition(Vector2Int.zero);
                }
                else if (!InputService.Instance.IsMousingMenus && !_deselectOnDisable) {
                    Vector2Int position = _currentPosition;
                    _currentPosition = new Vector2Int(0, -1);
                    UpdatePosition(position);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Calling base.DisableInput() allows this class to handle the basic menu switching and keeps the rules of active menus in one place where they are required. Anything else describing how this class works should be overridden by a child class so that it can feature customized behaviors.
        /// </summary>
        public override void DisableInput() {
            base.DisableInput();
            InputService.OnMovedMouse -= ChangedToMouse;
            DeSetupButtons();
            if (cursor != null && _deselectOnDisable) cursor.gameObject.SetActive(false);
        }

        protected void SetupButtons() {
            for (int i = 0; i < buttons.Count; i++) {
                // Indices are pushed to the buttons on every enable, so reordering the list
                // between enables stays consistent.
                buttons[i].EnableInput();
                buttons[i].SetupIndex(new Vector2Int(0, i));
                buttons[i].OnEntered += SetButtonFromMouse;
                buttons[i].OnExited += ExitButtonFromMouse;
                buttons[i].OnPressed += ButtonPressed;
            }
        }

        protected virtual void DeSetupButtons() {
            for (int i = 0; i < buttons.Count; i++) {
                buttons[i].DisableInput();
                buttons[i].OnEntered -= SetButtonFromMouse;
                buttons[i].OnExited -= ExitButtonFromMouse;
                buttons[i].OnPressed -= ButtonPressed;
            }
        }

        protected override bool IsButtonActive(Vector2Int index) {
            // An index of -1 is read as 0, so moving from "nothing selected" checks the first
            // button.
            if (index.x == -1) index.x = 0;
            if (index.y == -1) index.y = 0;
            if (index.y < 0 || index.y >= _yLength) return false;
            return buttons[index.y].isActiveAndEnabled;
        }

        protected virtual void ChangedToMouse() {
            if (!_deselectOnDisable || _currentMenu == this) {
                foreach (BaseButton button in buttons) {
                    button.OnPointerExited();
                }
                _currentPosition = new Vector2Int(0, -1);
                if (cursor != null) cursor.gameObject.SetActive(false);
            }
        }

        protected override void UpdatePosition(Vector2Int position) {
            // Returns early when the position is unchanged, so EnableInput clears the position
            // before restoring a stored one.
            if (position == _currentPosition) return;
            if (_currentPosition.y != -1) buttons[_currentPosition.y].OnPointerExited();
            _currentPosition = position;
            buttons[_currentPosition.y].OnPointerEntered();
            if (cursor != null) cursor.MovePosition(buttons[_currentPosition.y].rectTransform);
        }

        protected void SetButtonFromMouse(Vector2Int position) {
            foreach (BaseButton button in buttons) {
                // Only the button under the mouse stays highlighted. This clears any highlight
                // left over from keyboard or gamepad selection.
                if (!button.IsMouseEntered) {
                    button.OnPointerExited();
                }
            }
            _currentPosition = position;
            EnteredButtonFromMouse();
        }

        protected virtual void EnteredButtonFromMouse() {
            if (cursor != null) cursor.MovePosition(buttons[_currentPosition.y].rectTransform);
        }

        protected virtual void ExitButtonFromMouse(Vector2Int position) {
            _currentPosition = new Vector2Int(0, -1);
            if (cursor != null) cursor.gameObject.SetActive(false);
        }

        public override bool GetCurrentButton(out BaseButton button) {
            if (_currentPosition.y != -1) {
                button = buttons[_currentPosition.y];
                return true;
            }
            return base.GetCurrentButton(out button);
        }

        protected virtual void ButtonPressed(BaseButton button) {
        }

    }

    [Serializable]
    public struct BaseButtonGroup {
        public List<BaseButton> items;
    }
}
