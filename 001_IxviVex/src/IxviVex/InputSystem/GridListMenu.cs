/*
 * Drives gamepad and keyboard selection, and mouse selection, over a grid of buttons held as rows.
 * EnableInput sets the grid size and movement flags, hooks each button's enter, exit and press
 * callbacks through SetupButtons, and may select the first button. DisableInput reverses this.
 * Directional moves go through UpdatePosition, which clamps to the grid and to a shorter last row,
 * moves the cursor and calls ButtonEntered. Mouse hover goes through SetButtonFromMouse instead.
 * Both paths share _currentPosition, where -1 means nothing is selected. ButtonEntered and
 * ButtonPressed are empty hooks for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxviVex.InputSystem
{
    public class GridListMenu : MenuInput
    {
        public List<BaseButtonGroup> buttonRows;
        public GridMenuCursor cursor;
        /// <summary>
        /// This is the length of the last row, which UpdatePosition uses to clamp x when moving
        /// into a shorter final row.
        /// </summary>
        private int _finalRowLength;
        /// <summary>
        /// When set, SetupButtons unhooks first, and DisableInput leaves the hooks in place.
        /// </summary>
        protected bool _rebuildsButtons;

        protected void SetupButtons()
        {
            if (_rebuildsButtons)
            {
                // Delegate + appends a handler even if it is already there, so unhooking first
                // stops a repeated call from firing each handler twice.
                DeSetupButtons();
            }

            for (var row = 0; row < buttonRows.Count; ++row)
            {
                for (var column = 0; column < buttonRows[row].items.Count; ++column)
                {
                    var button = buttonRows[row].items[column];
                    button.EnableInput();
                    // The (column, row) index comes back through OnEntered and OnExited, which
                    // lets the mouse path set _currentPosition directly.
                    button.SetupIndex(new Vector2Int(column, row));
                    button.OnEntered = (button.OnEntered + SetButtonFromMouse);
                    button.OnExited = (button.OnExited + ExitButtonFromMouse);
                    button.OnPressed = (button.OnPressed + ButtonPressed);
                }
            }

            if (_yLength > 0 && buttonRows.Count > 0)
            {
                // The last row is found through _yLength, which EnableInput and PostSetupGrid set
                // to the row count before calling this method.
                _finalRowLength = buttonRows[_yLength - 1].items != null ? buttonRows[_yLength - 1].items.Count : 0;
            }
            else
            {
                _finalRowLength = 0;
            }

            // While the mouse drives menus nothing is preselected, because hovering sets the
            // selection.
            if (InputService.Instance.IsMousingMenus)
            {
                return;
            }

            var position = _currentPosition;
            // Selection restarts at the first button when deselect-on-disable is set or there was
            // no real prior selection. Otherwise the stored position is highlighted again.
            if (_deselectOnDisable || position == new Vector2Int(-1, -1) || position == new Vector2Int())
            {
                if (buttonRows.Count <= 0 || !buttonRows[0].items[0].isActiveAndEnabled)
                {
                    return;
                }

                UpdatePosition(Vector2Int.zero);
            }
            else
            {
                if (_deselectOnDisable)
                {
                    return;
                }

                UpdatePosition(_currentPosition);
            }
        }

        protected void DeSetupButtons()
        {
            for (var row = 0; row < buttonRows.Count; ++row)
            {
                for (var column = 0; column < buttonRows[row].items.Count; ++column)
                {
                    var button = buttonRows[row].items[column];
                    button.DisableInput();
                    button.OnEntered = (button.OnEntered - SetButtonFromMouse);
                    button.OnExited = (button.OnExited - ExitButtonFromMouse);
                    button.OnPressed = (button.OnPressed - ButtonPressed);
                }
            }
        }

        /// <summary>
        /// Assumes every row before the last is as long as row 0; rows of 3, 3 and 1 count as 7. It
        /// also refreshes _yLength as a side effect.
        /// </summary>
        protected int GetCount()
        {
            var count = 0;
            _yLength = buttonRows.Count;
            if (_yLength > 1)
            {
                count = (_yLength - 1) * buttonRows[0].items.Count;
            }

            if (_yLength > 0)
            {
                count += buttonRows[_yLength - 1].items.Count;
            }

            return count;
        }

        /// <summary>
        /// Gives -1 when there are no rows.
        /// </summary>
        private int FindLongestRow()
        {
            var longestRow = -1;
            foreach (var buttonRow in buttonRows)
            {
                if (buttonRow.items.Count > longestRow)
                {
                    longestRow = buttonRow.items.Count;
                }
            }

            return longestRow;
        }

        public override bool EnableInput()
        {
            if (!base.EnableInput())
            {
                return false;
            }

            // With no rows, the stored dimensions are left as they were.
            if (buttonRows.Count > 0)
            {
                _yLength = buttonRows.Count;
                _xLength = FindLongestRow();
            }

            _yMovement = true;
            _xMovement = true;
            _holdMoving = true;
            _xWrap = false;
            _yWrap = false;
            if (_deselectOnDisable)
            {
                // (0,-1) acts as the "none" marker here, and later checks treat it the same as the
                // origin.
                _currentPosition = new Vector2Int(0, -1);
                if (cursor != null)
                {
                    cursor.gameObject.SetActive(false);
                }
            }

            SetupButtons();
            if (_buttonExitFromMouse)
            {
                // DisableInput removes this handler in any case, and removing a handler that was
                // never added has no effect.
                InputService.OnMovedMouse += ChangedToMouse;
            }

            // No first selection is made while the mouse is in use, when selecting on enable is
            // off, or when the grid is empty or its first button is disabled.
            if (InputService.Instance.IsMousingMenus || !_buttonSelectedOnEnable || buttonRows.Count <= 0 || !buttonRows[0].items[0].enabled)
            {
                return true;
            }

            // A real earlier selection is kept unless deselect-on-disable is set.
            if (!_deselectOnDisable && !(_currentPosition == new Vector2Int(0, -1)) && !(_currentPosition == new Vector2Int()))
            {
                return true;
            }

            UpdatePosition(Vector2Int.zero);
            return true;
        }

        public override void DisableInput()
        {
            // The highlight is removed only while the stored position still lies inside the grid.
            if (_deselectOnDisable && buttonRows.Count > 0 && _currentPosition.x != -1 && _currentPosition.y != -1 &&
                _currentPosition.y < buttonRows.Count && _currentPosition.x < buttonRows[_currentPosition.y].items.Count)
            {
                buttonRows[_currentPosition.y].items[_currentPosition.x].OnPointerExited();
            }

            base.DisableInput();
            InputService.OnMovedMouse -= ChangedToMouse;
            InputService.OnMovedMouseLate -= ChangedToMouse;
            // With _rebuildsButtons set, the hooks stay until the next SetupButtons, which removes
            // them before adding.
            if (!_rebuildsButtons)
            {
                DeSetupButtons();
            }

            if (!_deselectOnDisable || !cursor)
            {
                return;
            }

            cursor.gameObject.SetActive(false);
        }

        protected override bool IsButtonActive(Vector2Int index)
        {
            // -1 on either axis is read as 0, so the "none" markers ask about the first row or
            // column.
            if (index.x == -1)
            {
                index.x = 0;
            }

            if (index.y == -1)
            {
                index.y = 0;
            }

            if (index.x < 0 || index.x >= _xLength || (index.y < 0 || index.y >= _yLength) || buttonRows.Count < 1)
            {
                return false;
            }

            // A column past the end of a short row counts as inactive. With rows of 3, 3 and 1,
            // (2,2) gives false.
            if (buttonRows[index.y].items.Count - 1 < index.x || buttonRows[index.y].items[index.x] == null)
            {
                return false;
            }

            return buttonRows[index.y].items[index.x].isActiveAndEnabled;
        }

        /// <summary>
        /// When deselect-on-disable is set, only the current menu reacts. Every button loses its
        /// highlight and the selection passes to the button the mouse is over, with the last one in
        /// row order winning. If no button is hovered, the selection clears and ButtonEntered
        /// receives null.
        /// </summary>
        protected virtual void ChangedToMouse()
        {
            if (_deselectOnDisable && _currentMenu != this)
            {
                return;
            }

            BaseButton hoveredButton = null;
            foreach (var buttonRow in buttonRows)
            {
                foreach (var baseButton in buttonRow.items)
                {
                    baseButton.OnPointerExited();
                    if (baseButton.IsMouseEntered)
                    {
                        hoveredButton = baseButton;
                    }
                }
            }

            if (hoveredButton != null)
            {
                _currentPosition = hoveredButton.GetIndex();
                EnteredButtonFromMouse();
            }
            else
            {
                _currentPosition = new Vector2Int(-1, -1);
                if (cursor != null)
                {
                    cursor.gameObject.SetActive(false);
                }

                ButtonEntered(null);
            }
        }

        protected override void UpdatePosition(Vector2Int position)
        {
            // Leaving an unchanged position alone avoids firing exit and enter again on the same
            // button.
            if (buttonRows.Count < 1 || position == _currentPosition)
            {
                return;
            }

            if (_currentPosition.x != -1 && _currentPosition.y != -1)
            {
                buttonRows[_currentPosition.y].items[_currentPosition.x].OnPointerExited();
            }

            // Negative coordinates clamp to 0, so a move made from a "none" marker lands on the
            // first row or column.
            if (position.x < 0)
            {
                position.x = 0;
            }

            if (position.y < 0)
            {
                position.y = 0;
            }

            _currentPosition = position;
            // Moving into a shorter last row clamps x to its final button. With rows of 3, 3 and
            // 1, (2,2) becomes (0,2).
            if (_currentPosition.y == _yLength - 1 && _currentPosition.x >= _finalRowLength)
            {
                _currentPosition.x = _finalRowLength - 1;
            }

            if (buttonRows.Count <= 0)
            {
                return;
            }

            var button = buttonRows[_currentPosition.y].items[_currentPosition.x];
            button.OnPointerEntered();
            if (cursor != null)
            {
                cursor.MovePosition(
                    buttonRows[_currentPosition.y].items[_currentPosition.x].rectTransform);
            }

            ButtonEntered(button);
        }

        /// <summary>
        /// This runs through a button's OnEntered with that button's index. It clears the highlight
        /// on every button the mouse is not over, so a keyboard selection does not stay lit beside
        /// the hovered one.
        /// </summary>
        protected void SetButtonFromMouse(Vector2Int position)
        {
            foreach (var buttonRow in buttonRows)
            {
                foreach (var baseButton in buttonRow.items)
                {
                    if (!baseButton.IsMouseEntered)
                    {
                        baseButton.OnPointerExited();
                    }
                }
            }

            _currentPosition = position;
            EnteredButtonFromMouse();
        }

        /// <summary>
        /// Moves the cursor and notifies subclasses for a selection made with the mouse.
        /// </summary>
        protected virtual void EnteredButtonFromMouse()
        {
            var button = buttonRows[_currentPosition.y].items[_currentPosition.x];
            if (cursor != null)
            {
                cursor.MovePosition(button.rectTransform);
            }

            ButtonEntered(button);
        }

        /// <summary>
        /// The mouse leaving any button clears the selection and hides the cursor, whichever
        /// position was exited.
        /// </summary>
        protected virtual void ExitButtonFromMouse(Vector2Int position)
        {
            _currentPosition = new Vector2Int(-1, -1);
            if (cursor == null)
            {
                return;
            }

            cursor.gameObject.SetActive(false);
        }

        public override bool GetCurrentButton(out BaseButton button)
        {
            if (buttonRows.Count > 0 && _currentPosition.x != -1 && _currentPosition.y != -1)
            {
                button = buttonRows[_currentPosition.y].items[_currentPosition.x];
                return true;
            }

            // Falls back to the base class when the grid is empty or nothing is selected.
            return base.GetCurrentButton(out button);
        }

        /// <summary>
        /// Receives null when the mouse is over no button.
        /// </summary>
        protected virtual void ButtonEntered(BaseButton button)
        {
        }

        protected virtual void ButtonPressed(BaseButton button)
        {
        }
    }
}
