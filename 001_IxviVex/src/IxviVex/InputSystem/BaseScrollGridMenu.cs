/*
 * Builds a grid of slot buttons from a prefab inside a scrolling content rect, and tweens the
 * content so the selected slot stays in view. PreSetupGrid unhooks the buttons, then adds or
 * destroys slots at the end until the count matches the entries, places them and resizes the
 * content. PostSetupGrid then resets the grid size and the selection, and hooks the buttons again
 * through SetupButtons, so the two are called in that order around filling the slots.
 * UpdatePosition adds the scroll check to the inherited grid movement.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace IxviVex.InputSystem
{
    public class BaseScrollGridMenu : GridListMenu
    {
        public RectTransform content;
        public RectTransform scrollView;
        public UnityEngine.UI.Scrollbar scrollbar;
        public GameObject slotPrefab;
        public float yOffset = 20f;
        public float xOffset = 60f;
        public float xPadding = 22f;
        public float yPadding;
        public int rowLength = 3;
        /// <summary>
        /// Vertical and horizontal scrolling each have their own tween, which is killed before a
        /// new one starts so that repeated moves do not stack.
        /// </summary>
        protected Tween _moveTween;
        protected Tween _moveXTween;
        /// <summary>
        /// When set, only vertical scrolling is applied.
        /// </summary>
        protected bool _ignoreXBounds;

        /// <summary>
        /// Bounds are in content space, where items sit at negative y below the content's top, so
        /// the visible band runs from -BoundTop() down to -BoundBottom(). With a viewport 400 tall
        /// and content scrolled to y 100, the band runs from -100 to -500.
        /// </summary>
        private float BoundBottom() => scrollView.sizeDelta.y + content.anchoredPosition.y;

        private float BoundTop() => content.anchoredPosition.y;

        private float BoundLeft() => content.anchoredPosition.x;

        /// <summary>
        /// Content x goes negative when scrolled right. With x at -200 and a width of 600, items
        /// from x 200 to 800 are visible.
        /// </summary>
        private float BoundRight() => scrollView.sizeDelta.x - content.anchoredPosition.x;

        /// <summary>
        /// Scrolls the content by a tween so the given item sits inside the visible area, plus a
        /// margin of twice the offset. Vertical and horizontal checks are independent, each with
        /// its own tween, so both can run at once.
        /// </summary>
        protected void CheckToMoveList(RectTransform currentItem)
        {
            var itemTop = currentItem.anchoredPosition.y;
            var itemBottom = currentItem.anchoredPosition.y - currentItem.sizeDelta.y;
            var itemLeft = currentItem.anchoredPosition.x;
            float itemRight = currentItem.anchoredPosition.x + currentItem.sizeDelta.x;
            // A bottom below the band gives a negative overflow, and the content moves up by its
            // size plus twice yOffset. A bottom at -530 against a BoundBottom of 500 moves the
            // content up by 30 + 40 with the default offset. SetUpdate(true) runs the tween on
            // unscaled time.
            if (itemBottom < -BoundBottom())
            {
                var overflow = itemBottom + BoundBottom();
                _moveTween?.Kill();
                _moveTween = content.DOAnchorPosY(Mathf.Abs(overflow) + yOffset * 2f, 0.15f).SetRelative().SetUpdate(true);
            }
            else if (itemTop > -BoundTop())
            {
                // The top is above the band here, so the overflow is positive and the content
                // moves down.
                float overflow = itemTop + BoundTop();
                _moveTween?.Kill();
                _moveTween = content.DOAnchorPosY(-(Mathf.Abs(overflow) + yOffset * 2f), 0.15f).SetRelative().SetUpdate(true);
            }

            if (_ignoreXBounds)
            {
                return;
            }

            // An overflow on the right moves the content left; an item cut off on the left moves
            // it right. An item inside both edges leaves x unchanged.
            if (itemRight > BoundRight())
            {
                var overflow = itemRight - BoundRight();
                _moveXTween?.Kill();
                _moveXTween = content.DOAnchorPosX(-(Mathf.Abs(overflow) + xOffset * 2f), 0.15f).SetRelative().SetUpdate(true);
            }
            else
            {
                if (itemLeft >= -BoundLeft())
                {
                    return;
                }

                var overflow = itemLeft + BoundLeft();
                _moveXTween?.Kill();
                _moveXTween = content.DOAnchorPosX(Mathf.Abs(overflow) + xOffset * 2f, 0.15f).SetRelative().SetUpdate(true);
            }
        }

        protected override void UpdatePosition(Vector2Int position)
        {
            base.UpdatePosition(position);

            // Scrolls to whatever is now selected after the inherited move.
            if (buttonRows.Count > 0)
            {
                CheckToMoveList(buttonRows[_currentPosition.y].items[_currentPosition.x].rectTransform);
            }
        }

        protected void PreSetupGrid(int entryCount)
        {
            // Unhooking before the list changes means destroyed slots drop their handlers, and
            // surviving slots are not subscribed twice when PostSetupGrid hooks them again.
            DeSetupButtons();
            // Take rows of 3, 3 and 1 holding 7 slots, with 5 entries: the excess is 2. The lone
            // slot in row 2 is destroyed and that row removed, then one slot comes off row 1,
            // which leaves rows of 3 and 2.
            var excess = GetCount() - entryCount;
            if (excess > 0)
            {
                for (var index = 0; index < excess; ++index)
                {
                    var buttonRow = buttonRows[buttonRows.Count - 1];
                    Destroy(buttonRow.items[buttonRow.items.Count - 1].gameObject);
                    buttonRow.items.RemoveAt(buttonRow.items.Count - 1);
                    if (buttonRow.items.Count < 1)
                    {
                        buttonRows.RemoveAt(buttonRows.Count - 1);
                    }
                }
            }
            else if (excess < 0)
            {
                for (var index = 0; index < -excess; ++index)
                {
                    BaseButtonGroup buttonRow;
                    if (buttonRows.Count > 0)
                    {
                        buttonRow = buttonRows[buttonRows.Count - 1];
                        // A new row is started once the last one holds rowLength slots.
                        if (buttonRow.items.Count == rowLength)
                        {
                            buttonRow = new BaseButtonGroup {items = new List<BaseButton>()};
                            buttonRows.Add(buttonRow);
                        }
                    }
                    else
                    {
                        buttonRow = new BaseButtonGroup {items = new List<BaseButton>()};
                        buttonRows.Add(buttonRow);
                    }

                    var slot = Instantiate(slotPrefab, content.transform).GetComponent<BaseButton>();
                    buttonRow.items.Add(slot);
                    // x is xOffset + column*(width + xPadding) and y is -(yOffset + row*(height +
                    // yPadding)). With 100-pixel slots and the defaults, column 2 of row 1 sits at
                    // (304, -120).
                    slot.rectTransform.anchoredPosition = new Vector2(xOffset + (buttonRow.items.Count - 1) * slot.rectTransform.sizeDelta.x + (buttonRow.items.Count - 1) * xPadding, -(yOffset + (buttonRows.Count - 1) * slot.rectTransform.sizeDelta.y + (buttonRows.Count - 1) * yPadding));
                }
            }

            if (buttonRows.Count > 0)
            {
                // The size is taken from row 0 and its first slot, so every slot is treated as
                // that size. Three slots 100 wide give a width of 60 + 3*122 = 426.
                content.sizeDelta = new Vector2(xOffset + buttonRows[0].items.Count * xPadding + buttonRows[0].items.Count * buttonRows[0].items[0].rectTransform.sizeDelta.x, yOffset + buttonRows.Count * yPadding + buttonRows.Count * buttonRows[0].items[0].rectTransform.sizeDelta.y);
            }
            else
            {
                content.sizeDelta = new Vector2(0f, 0f);
            }
        }

        protected void PostSetupGrid()
        {
            _yLength = buttonRows.Count;
            // Movement bounds use the configured rowLength rather than the longest row.
            _xLength = rowLength;
            // The old highlight is cleared only if its slot still exists after the resize.
            if (_currentPosition.x != -1 && _currentPosition.y != -1 && buttonRows.Count > _currentPosition.y && buttonRows[_currentPosition.y].items.Count > _currentPosition.x)
            {
                buttonRows[_currentPosition.y].items[_currentPosition.x].OnPointerExited();
            }

            _currentPosition = new Vector2Int(-1, -1);
            if (cursor != null)
            {
                cursor.gameObject.SetActive(false);
            }

            // A rebuilt list scrolls back so the first slot is in view.
            if (buttonRows.Count > 0 && buttonRows[0].items[0].isActiveAndEnabled)
            {
                CheckToMoveList(buttonRows[0].items[0].rectTransform);
            }

            SetupButtons();
        }
    }
}
