/*
 * Maps a 2D movement direction to one of the listed buttons, which are laid out as equal pie
 * slices around a circle. It highlights the slice the direction points at and passes accept
 * presses to that button. Start divides 360 degrees by the button count and centres button 0 on 0
 * degrees. Update works out the index again every frame, and AcceptDown and AcceptUp act on that
 * index, doing nothing while it is -1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxviVex.InputSystem
{
    public class BaseRadialMenu : UIInput
    {
        public List<BaseButton> buttons;

        /// <summary>
        /// -1 means no button is selected, and every use of the index checks for it before indexing
        /// buttons.
        /// </summary>
        protected int _currentIndex = -1;

        protected float _buttonAngleRange;
        protected float _startAngle;
        protected int _buttonCount;

        protected override void OnEnable()
        {
            base.OnEnable();

            EnableInput();
        }

        private void Start()
        {
            _buttonCount = buttons.Count;
            _buttonAngleRange = 360f / _buttonCount;
            // Moving the start back by half a slice centres button 0 on the positive x axis. With
            // 4 buttons the range is 90 and the start is -45, so button 1 covers 45 to 135.
            _startAngle = -_buttonAngleRange / 2f;
        }

        private void Update()
        {
            CheckMovement();
        }

        private void CheckMovement()
        {
            var movementDirection = _movementDirection;
            var previousIndex = _currentIndex;
            // A zero vector has no angle, so it clears the selection instead.
            if (movementDirection == Vector2.zero)
            {
                _currentIndex = -1;
            }
            else
            {
                var angle = Mathf.Atan2(movementDirection.y, movementDirection.x) * Mathf.Rad2Deg;
                // Atan2 gives -180 to 180, and adding 360 to negative values maps them into 0 to
                // 360 so the ascending boundary walk works; for example, -90 becomes 270.
                if (angle < 0f)
                {
                    angle = 360f + angle;
                }

                var sliceBoundary = _startAngle;
                // Starting at -1 lets an angle below the first boundary resolve to -1 % count,
                // which is -1 in C#. Angles past the last boundary wrap to button 0 through the
                // extra step: with 4 buttons, 350 degrees passes every boundary up to 315 and
                // resolves to 4 % 4.
                for (var index = -1; index <= _buttonCount; ++index)
                {
                    if (angle < sliceBoundary)
                    {
                        _currentIndex = index % _buttonCount;
                        break;
                    }

                    sliceBoundary += _buttonAngleRange;
                }
            }

            // Exit and enter callbacks fire only when the slice changes, not on every frame.
            if (_currentIndex == previousIndex)
            {
                return;
            }

            if (previousIndex != -1)
            {
                buttons[previousIndex].OnPointerExited();
            }

            if (_currentIndex != -1)
            {
                buttons[_currentIndex].OnPointerEntered();
            }
        }

        protected override void AcceptDown()
        {
            if (_currentIndex == -1)
            {
                return;
            }

            // Accept-down only signals OnButtonDown; the press itself is sent on accept-up.
            buttons[_currentIndex].OnButtonDown();
        }

        protected override void AcceptUp()
        {
            if (_currentIndex == -1)
            {
                return;
            }

            buttons[_currentIndex].OnButtonPressed();
        }
    }
}
