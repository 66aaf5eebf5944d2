/*
 * A single-row counterpart of the grid menu: buttons are addressed by x with y fixed at 0, and an
 * x of -1 means nothing is selected. EnableInput limits movement to the x axis, clears the
 * selection, hooks each button's enter, exit and press callbacks, and listens for mouse movement;
 * DisableInput reverses those steps. Directional moves go through UpdatePosition and mouse hover
 * through SetButtonFromMouse. EnteredButtonFromMouse and ButtonPressed are empty hooks for
 * subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxviVex.InputSystem
{
    public class HorizontalListMenu : MenuInput
    {
        public List<BaseButton> buttons;

        public override bool EnableInput()
        {
            if (!base.EnableInput())
            {
                return false;
            }

            _xLength = buttons.Count;
            _yMovement = false;
            _xMovement = true;
            _holdMoving = true;
            _xWrap = false;
            _yWrap = false;
            // The selection is cleared on every enable, so nothing is preselected.
            _currentPosition = new Vector2Int(-1, 0);
            SetupButtons();
            InputService.OnMovedMouse += ChangedToMouse;
            return true;
        }

        public override void DisableInput()
        {
            base.DisableInput();
            InputService.OnMovedMouse -= ChangedToMouse;
            DeSetupButtons();
        }

        private void SetupButtons()
        {
            for (var index = 0; index < buttons.Count; ++index)
            {
                buttons[index].EnableInput();
                // The index (i, 0) is handed back through the button's callbacks as its position.
                buttons[index].SetupIndex(new Vector2Int(index, 0));
                buttons[index].OnEntered += SetButtonFromMouse;
                buttons[index].OnExited += ExitButtonFromMouse;
                buttons[index].OnPressed += ButtonPressed;
            }
        }

        /// <summary>
        /// Removes exactly the handlers SetupButtons added, so a later enable does not register
        /// them twice.
        /// </summary>
        private void DeSetupButtons()
        {
            for (var index = 0; index < buttons.Count; ++index)
            {
                buttons[index].DisableInput();
                buttons[index].OnEntered -= SetButtonFromMouse;
                buttons[index].OnExited -= ExitButtonFromMouse;
                buttons[index].OnPressed -= ButtonPressed;
            }
        }

        protected override bool IsButtonActive(Vector2Int index)
        {
            if (index.x == -1)
            {
                index.x = 0;
            }

            if (index.y == -1)
            {
                index.y = 0;
            }

            // An x of -1 is read as 0, and y plays no part in the check.
            return index.x >= 0 && index.x < _xLength && buttons[index.x].isActiveAndEnabled;
        }

        /// <summary>
        /// Any mouse movement clears every highlight and the selection; hovering a button selects
        /// it again through OnEntered.
        /// </summary>
        protected virtual void ChangedToMouse()
        {
            foreach (var button in buttons)
            {
                button.OnPointerExited();
            }

            _currentPosition = new Vector2Int(-1, 0);
        }

        protected override void UpdatePosition(Vector2Int position)
        {
            // Nothing happens when the position has not changed.
            if (position == _currentPosition || buttons.Count < position.x || buttons.Count < _currentPosition.x)
            {
                return;
            }

            if (_currentPosition.x != -1)
            {
                // The previous button loses its highlight before the new one gains it.
                buttons[_currentPosition.x].OnPointerExited();
            }

            _currentPosition = position;
            buttons[_currentPosition.x].OnPointerEntered();
        }

        /// <summary>
        /// Buttons the mouse is not over lose their highlight before the hovered index becomes the
        /// selection.
        /// </summary>
        protected void SetButtonFromMouse(Vector2Int position)
        {
            foreach (var button in buttons)
            {
                if (!button.IsMouseEntered)
                {
                    button.OnPointerExited();
                }
            }

            _currentPosition = position;
            EnteredButtonFromMouse();
        }

        protected virtual void EnteredButtonFromMouse()
        {
        }

        protected virtual void ExitButtonFromMouse(Vector2Int position)
        {
            // Sets the selection back to (-1, 0), this list's "none" marker.
            _currentPosition = new Vector2Int(-1, 0);
        }

        public override bool GetCurrentButton(out BaseButton button)
        {
            if (_currentPosition.x != -1)
            {
                button = buttons[_currentPosition.x];
                return true;
            }

            // Falls back to the base class when nothing is selected.
            return base.GetCurrentButton(out button);
        }

        protected virtual void ButtonPressed(BaseButton button)
        {
        }
    }
}
