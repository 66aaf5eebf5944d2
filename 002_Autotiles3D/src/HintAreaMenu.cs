/*
 * Shows up to three hints for the chosen deduction, which the player unlocks in order. A static
 * table stores unlock flags per deduction name; Load and Save move it to and from game saves.
 * Setup rebuilds the buttons from that table. When a button raises OnUnlock, UpdateSave marks it,
 * makes the next one unlockable and restacks the layout. UpdatePosition then scrolls so the
 * selected hint stays visible.
 */
using System.Collections.Generic;
using System.Linq;
using IxviVex;
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

public class HintAreaMenu : BaseScrollGridMenu
{
	/// <summary>
	/// Deduction name mapped to three unlock flags, one per hint slot, shared by all menus.
	/// </summary>
	private static Dictionary<string, List<bool>> _saves = new();
	private Sequence _alphaSequence;
	public CanvasGroup canvasGroup;
	public List<HintAreaButton> buttons;
	public ScrollRect scrollRect;
	private DeductionSO _currentDeduction;
	private void UpdateSave(int index)
	{
		if (!_saves.ContainsKey(_currentDeduction.name))
		{
			// A new entry starts with three false flags; the code indexes it by button position.
			_saves.Add(_currentDeduction.name, new List<bool> { false, false, false });
		}
		_saves[_currentDeduction.name][index] = true;
		if (buttons.Count > index + 1)
		{
			buttons[index + 1].SetUnlockable(true);
		}
		SetupButtonPosition();
	}

	public static void Load(Dictionary<string, List<bool>> data)
	{
		if (data != null)
		{
			_saves = data;
			return;
		}
		_saves = new Dictionary<string, List<bool>>();

	}
	
	/// <summary>
	/// The copy is a new dictionary, but it holds the same List instances as _saves.
	/// </summary>
	public static Dictionary<string, List<bool>> Save()
	{
		var copy = new Dictionary<string, List<bool>>();
		foreach (var keyPair in _saves)
		{
			copy.Add(keyPair.Key, keyPair.Value);
		}
		return copy;
	}

    protected override void UpdatePosition(Vector2Int position)
    {
        if (position == _currentPosition)
        {
            return;
        }
        base.UpdatePosition(position);
        if (!_firstFrame)
        {
            AudioService.Instance.PlaySound("audio_ui_book_navigate");

            var hintButton = buttons[position.y];
            var hintBox = hintButton.hintBoxTransform;
            // Scroll target for row 1. With three locked rows, row 1 sits at -376.75 and its box
            // is 186.5 high, and content is 860.25 high, so this gives 1 - (93.25 + 376.75) /
            // 860.25 ≈ 0.454.
            var moveHeight = (1 - ((hintBox.sizeDelta.y / 2f) - hintButton.rectTransform.anchoredPosition.y) / content.sizeDelta.y);

			// Only the last row, row 1 and row 0 scroll. Other rows keep the current scroll
			// position.
			if (position.y == buttonRows.Count - 1)
			{
				_moveTween?.Kill();
				_moveTween = scrollRect.DONormalizedPos(new Vector2(0, 0f), 0.15f).SetUpdate(true);
			}
			else if (position.y == 1)
            {
	            _moveTween?.Kill();
                _moveTween = scrollRect.DONormalizedPos(new Vector2(0, moveHeight), 0.15f).SetUpdate(true);
            }
            else if (position.y == 0)
            {
	            _moveTween?.Kill();
                _moveTween = scrollRect.DONormalizedPos(new Vector2(0, 1), 0.15f).SetUpdate(true);
            }
        }
    }
    protected override void EnteredButtonFromMouse()
    {
        base.EnteredButtonFromMouse();
        AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }
    protected override void OnEnable()
    {
	    base.OnEnable();
	    _moveTween?.Kill();
	    _moveTween = scrollRect.DONormalizedPos(new Vector2(0, 1), 0.15f).SetUpdate(true);
	    OnMoveEarly += CheckEarlyMove;
	    foreach (var hintAreaButton in buttons)
	    {
		    // UpdateSave is subscribed only while the menu is enabled, so an unlock while it is
		    // disabled is not saved.
		    hintAreaButton.OnUnlock += UpdateSave;
	    }
    }
    protected override void OnDisable()
    {
	    base.OnDisable();
	    OnMoveEarly -= CheckEarlyMove;
	    CloseMenu(false);
	    foreach (var hintAreaButton in buttons)
	    {
		    hintAreaButton.OnUnlock -= UpdateSave;
	    }
    }

    protected override void DeclineDown()
    {
        base.DeclineDown();
        CloseMenu();
    }
    protected override void StartDown()
    {
        base.StartDown();
        CloseMenu();
    }
    private void CheckEarlyMove()
    {
	    // Closes the menu when the movement is mostly leftward and the cursor is in column 0.
	    if (Mathf.Abs(_movementDirection.y) < 0.5f 
		    && _movementDirection.x < -0.51f && _currentPosition.x == 0)
	    {
		    CloseMenu();
	    }
    }
    private void CloseMenu(bool useSound = true)
    {
        if (useSound)
        {
            AudioService.Instance.PlaySound("audio_ui_book_back");
        }
        foreach (var row in buttonRows)
        {
            foreach (var button in row.items)
            {
                button.OnPointerExited();
            }
        }
        // Row -1 means no selection. SetupButtonPosition checks it before it restores the scroll.
        _currentPosition = new Vector2Int(0, -1);
        cursor.gameObject.SetActive(false);
        enabled = false;
    }

    public void Setup(DeductionSO deductionSO)
    {
	    // Choosing the same deduction again keeps the fade and layout as they are.
	    if (deductionSO == _currentDeduction)
	    {
		    return;
	    }
	    _currentDeduction = deductionSO;
	    scrollRect.normalizedPosition = new Vector2(0, 1);
	    _alphaSequence?.Kill();
	    // The menu stays hidden and takes no input until the fade finishes, or for good if the
	    // deduction is null.
	    canvasGroup.alpha = 0;
	    canvasGroup.interactable = false;
	    canvasGroup.blocksRaycasts = false;

	    if (_currentDeduction != null)
	    {
		    _alphaSequence = DOTween.Sequence().SetUpdate(true);
		    _alphaSequence.AppendInterval(0.15f);
		    _alphaSequence.Append(canvasGroup.DOFade(1, 0.25f));
		    _alphaSequence.OnComplete((() =>
		    {
			    canvasGroup.interactable = true;
			    canvasGroup.blocksRaycasts = true;
		    }));

            if (_saves.ContainsKey(_currentDeduction.name))
            {
	            List<bool> data = _saves[_currentDeduction.name];

				int lastUnlockedIndex = -1;
				// As in the branch below, a deduction may have fewer than three hint keys.
				for (int i = 0; i < 3; i++)
                {
	                if (_currentDeduction.HintKeys.Count > i)
	                {
		                var unlocked = data[i];
		                // A slot is unlockable only when every earlier slot is unlocked. With
		                // flags [true, false, true], slots 0 and 1 are unlockable, and slot 2 is
		                // not but is still shown unlocked.
		                buttons[i].Setup(!unlocked, lastUnlockedIndex == i - 1, _currentDeduction.HintKeys[i]);
		                if (unlocked)
		                {
			                lastUnlockedIndex++;
		                }
	                }
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
	                // Buttons past the deduction's hint count are not set up here and keep their
	                // earlier state.
	                if (_currentDeduction.HintKeys.Count > i)
	                {
		                buttons[i].Setup(true, i == 0, _currentDeduction.HintKeys[i]);
	                }
                }
			}
		    SetupButtonPosition();
            cursor.gameObject.SetActive(false);
		}
    }
    public void SetDeselectOnDisable()
    {
	    _deselectOnDisable = true;
    }
    private void SetupButtonPosition()
    {
	    int index = 0;
		// Buttons stack down from -98. A saved unlocked button takes its box height plus 45, and
		// any other button takes 278.75.
		float y = -98;
		bool hasList = _saves.ContainsKey(_currentDeduction.name);
	    foreach (var button in buttons)
	    {
		    button.rectTransform.anchoredPosition = new Vector2(button.rectTransform.anchoredPosition.x,
			    y);
		    if (hasList && _saves[_currentDeduction.name][index])
		    {
			    y -= (button.hintBoxTransform.sizeDelta.y + 45);
		    }
		    else
		    {
			    y -= (85f * 2.75f + 45);
		    }
			index++;
	    }
	    // Three locked buttons end at y = -934.25, which makes the content 860.25 high.
	    content.sizeDelta = new Vector2(content.sizeDelta.x, -74 - y);
	    if (_currentPosition.y > -1)
	    {
		    var position = _currentPosition;
		    // Clearing the position first gets past the same-position check in UpdatePosition, so
		    // the scroll is worked out again with the new heights.
		    _currentPosition = new Vector2Int(0, -1);
		    UpdatePosition(position);
	    }
    }
}
