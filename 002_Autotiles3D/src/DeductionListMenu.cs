/*
 * A scrolling grid menu that lists deductions and pairs each one with a word menu. SetupGrid
 * builds one button per deduction whose show check passes. Incomplete deductions come first, then
 * a divider line, then completed ones in reverse list order. Entering a button loads its deduction
 * into the word menu. Pressing a button, or moving right, enables the word menu and makes that
 * button the attached one, which expands it. ExpandListMenuDown reacts to expansion by shifting
 * lower rows and resizing the content. Subscriptions made in OnEnable are undone in OnDisable,
 * which also clears the word menu and collapses the attached button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeductionListMenu : IxviVex.InputSystem.BaseScrollGridMenu
{
    public DeductionWordMenu wordMenu;
    public RectTransform closedLine;
    public List<DeductionSO> deductions;
    
    /// <summary>
    /// Buttons with an index below this count take incomplete deductions and the rest take
    /// completed ones. ExpandListMenuDown also uses it to decide whether the divider moves.
    /// </summary>
    private int IncompleteAvailableDeductionCount = 0;

    /// <summary>
    /// Records whether an expansion is active, so a collapse arriving when nothing is expanded does
    /// not push buttons up a second time.
    /// </summary>
    private bool _expand;

    private DeductionListButton _buttonAttachedToSubMenu;
    
    /// <summary>
    /// Keyed by (column, row), the same form as _currentPosition, and rebuilt by every SetupGrid
    /// call.
    /// </summary>
    private Dictionary<Vector2Int, DeductionListButton> buttons = new Dictionary<Vector2Int, DeductionListButton>();

    protected override void UpdatePosition(Vector2Int position)
    {
        // Returning on an unchanged position keeps the navigation sound from replaying.
        if (position == _currentPosition)
            return;

        base.UpdatePosition(position);
        
        // The sound stays silent while _firstFrame is set, so the initial placement makes no
        // noise.
        if (!_firstFrame)
            AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }
    
    protected override void EnteredButtonFromMouse()
    {
        var button = buttonRows[_currentPosition.y].items[_currentPosition.x];
        cursor.MovePosition(button.rectTransform);

        AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }

    protected override void OnEnable()
    {
        _expand = false;
        
        base.OnEnable();
        this.OnMoveEarly += CheckEarlyMove;
        IxviVex.InputSystem.MenuInput.OnChangeCurrentMenu += CheckShowClaw;
        DeductionWordMenu.OnCompleteDeduction += CompletedDeduction;
    }

    protected override void OnDisable()
    {
        IxviVex.InputSystem.MenuInput.OnChangeCurrentMenu -= CheckShowClaw;
        
        // Setting the property to null collapses the attached button through its setter.
        wordMenu.Setup(null);
        ButtonAttachedToSubMenu = null;
        
        base.OnDisable();
        this.OnMoveEarly -= CheckEarlyMove;
        DeductionWordMenu.OnCompleteDeduction -= CompletedDeduction;
    }
    
    protected override void ChangedToMouse()
    {
        // Mouse handover runs only when this menu does not deselect on disable, or when it is the
        // current menu.
        if (!_deselectOnDisable || IxviVex.InputSystem.MenuInput._currentMenu == this)
        {
            OpenSubMenu(false);
          
            foreach (var buttonRow in buttonRows)
                foreach (var button in buttonRow.items)
                    button.OnPointerExited();

            // If the pointer is already over a button, that button becomes the selection and
            // nothing else is done.
            foreach (var button in buttons.Values)
            {
                if (button.IsMouseEntered)
                {
                    SetButtonFromMouse(button.GetIndex());
                    return;
                }
            }

            // Because of short-circuiting, the (-1, -1) case is caught before the dictionary
            // lookup. A selection whose button no longer shows its entered color is dropped, and
            // ButtonEntered(null) clears the word menu.
            if (_currentPosition == new Vector2Int(-1, -1) || buttons[_currentPosition].image.color != buttons[_currentPosition].enteredColor)
            {
                _currentPosition = new Vector2Int(-1, -1);

                cursor.gameObject.SetActive(false);
                ButtonEntered(null);
            }
            else if (_currentPosition != new Vector2Int(-1, -1) && !buttons[_currentPosition].IsMouseEntered)
            {
                // The button kept its entered color but the pointer is elsewhere, so the cursor
                // hides and the attached submenu is re-enabled.
                cursor.gameObject.SetActive(false);
                ExitButtonFromMouse(_currentPosition);
            }
            
        }
    }

    public void SetupGrid()
    {
        _deselectOnDisable = false;
        _rebuildsButtons = true;
        
        int availableDeductionCount = 0;
        
        closedLine.gameObject.SetActive(false);
        
        var availableDeductions = new List<DeductionSO>();
        var completedDeductions = new List<DeductionSO>();
        
        foreach (var deduction in deductions)
        {
            // Only deductions whose show check passes are counted or listed.
            if (deduction.showCheck.Output())
            {
                availableDeductionCount++;

                if (DeductionWordMenu.IsDeductionComplete(deduction))
                    completedDeductions.Add(deduction);
                else
                    availableDeductions.Add(deduction);
            }
        }

        if (availableDeductions.Count < 1)
        {
            // When every shown deduction is complete in one of these acts, the last completed one
            // is moved back to the incomplete list and its final deduction is undone, so one entry
            // stays open.
            if (BoolService.CheckBool("b_act3_start") || BoolService.CheckBool("b_act4_start") || BoolService.CheckBool("b_act2_start"))
            {
                availableDeductions.Add(completedDeductions[^1]);
                completedDeductions.RemoveAt(completedDeductions.Count - 1);

                DeductionWordMenu.UnDoFinalDeduction(availableDeductions[0].name);
            }
        }
            

        
        // Completed entries are listed newest-first relative to the deductions list.
        completedDeductions.Reverse();
        
        IncompleteAvailableDeductionCount = availableDeductions.Count;
        base.PreSetupGrid(availableDeductionCount);

        // Old buttons are unsubscribed before clearing, so a button reused by the rebuild is not
        // subscribed twice.
        foreach (var button in buttons.Values)
            button.OnExpandButton -= ExpandListMenuDown;
        
        buttons.Clear();
        
        var index = 0;

        for (var j = 0; j < buttonRows.Count; j++)
        {
            for (var i = 0; i < buttonRows[j].items.Count; i++)
            {
                // The index runs across all rows. For example, with 3 incomplete and 2 completed,
                // indices 0–2 read availableDeductions and indices 3–4 read completedDeductions[0]
                // and [1].
                var deduction = index < IncompleteAvailableDeductionCount ? availableDeductions[index] : completedDeductions[index - IncompleteAvailableDeductionCount];
                
                var button = buttonRows[j].items[i];
                
                // Y is -(yOffset + index × (height + yPadding)). For example, yOffset 10, height
                // 60, padding 5 and index 2 give -140.
                button.rectTransform.anchoredPosition = new Vector2(xOffset, -(yOffset+ index * button.rectTransform.sizeDelta.y + index * yPadding));

                if (index >= IncompleteAvailableDeductionCount)
                {
                    // The divider goes 20 units below the first completed button's unshifted spot.
                    // Every completed button then drops 75 more, which leaves the gap the divider
                    // sits in.
                    if (index == IncompleteAvailableDeductionCount)
                    {
                        closedLine.gameObject.SetActive(true);
                        closedLine.anchoredPosition = new Vector2(20, button.rectTransform.anchoredPosition.y - 20);
                    }

                    buttonRows[j].items[i].rectTransform.anchoredPosition += new Vector2(0, -75);
                }

                var buttonActual = buttonRows[j].items[i].GetComponent<DeductionListButton>();
                buttonActual.deductionSO = deduction;
                buttonActual.Setup();
                buttons.Add(new Vector2Int(i, j), buttonActual);
                buttonActual.OnExpandButton += ExpandListMenuDown;
                index++;
            }
        }
        
        PostSetupGrid();

        // The divider needs 100 extra units of content height, and a list taller than 585 gets
        // another 50.
        if (closedLine.gameObject.activeSelf)
            content.sizeDelta += new Vector2(0, 100);

        if (content.sizeDelta.y > 585)
            content.sizeDelta += new Vector2(0, 50);
    }

    /// <summary>
    /// When expanding, every button in a later row moves down by yAdded, and when collapsing it
    /// moves up. The content height changes by the same amount.
    /// </summary>
    private void ExpandListMenuDown(bool expand, DeductionListButton button, float yAdded)
    {
        var row = button.GetIndex().y;
        
        if (!_expand && !expand)
            return;
        
        _expand = expand;
        
        foreach (var entry in buttons.Values)
            if (entry.GetIndex().y > row)
                entry.rectTransform.anchoredPosition += new Vector2(0, expand ? - yAdded : yAdded);

        // The divider moves only when the expanded row index is below the incomplete count.
        if (IncompleteAvailableDeductionCount > row)
            closedLine.anchoredPosition += new Vector2(0, expand ? -yAdded : yAdded);
        
        content.sizeDelta += new Vector2(0, expand ? yAdded : -yAdded);
    }

    protected override void ButtonEntered(IxviVex.InputSystem.BaseButton button)
    {
        base.ButtonEntered(button);
        
        // A null button clears the word menu.
        if (button == null)
        {
            wordMenu.Setup(null);
            return;
        }
        
        var deductionButton = (DeductionListButton)button;
        
        // The deduction is shown in the word menu, but the menu stays disabled, so it takes no
        // input until OpenSubMenu or OpenCurrentlySelectedSubMenu enables it.
        if (deductionButton.isActiveAndEnabled) 
            wordMenu.Setup(deductionButton.deductionSO);

        if (wordMenu.enabled)
            wordMenu.enabled = false;
        
        // With mouse input, every other button is forced out of its entered state, so only one
        // button looks hovered.
        if (IxviVex.InputSystem.InputService.Instance.IsMousingMenus)
        {
            foreach (var otherButton in buttons.Values)
            {
                if (otherButton == button)
                    continue;

                otherButton.ForcePointerExit();
            }
        }
    }
    
    protected override void ExitButtonFromMouse(Vector2Int position)
    {
        // When the mouse leaves, the word menu of the attached button, if there is one, is
        // reopened.
        cursor.gameObject.SetActive(false);
        OpenCurrentlySelectedSubMenu();
    }
    
    protected override void ButtonPressed(IxviVex.InputSystem.BaseButton button)
    {
        base.ButtonPressed(button);
        
        // The pressed button becomes the selection and the attached button, which expands it,
        // before the word menu is refreshed and opened.
        _currentPosition = button.GetIndex();
        ButtonAttachedToSubMenu = buttons[_currentPosition];
        
        ButtonEntered(button);
        OpenSubMenu();
    }
    
    private DeductionListButton ButtonAttachedToSubMenu
    {
        get => _buttonAttachedToSubMenu;
        // The previous button is collapsed and the new one is expanded. Assigning the same button
        // does nothing.
        set
        {
            if (_buttonAttachedToSubMenu == value)
                return;

            if (_buttonAttachedToSubMenu != null)
                _buttonAttachedToSubMenu.ExpandButton(false);
            
            _buttonAttachedToSubMenu = value;

            if (_buttonAttachedToSubMenu != null)
                _buttonAttachedToSubMenu.ExpandButton(true);
        }
    }

    private void OpenSubMenu(bool playSound = true)
    {
        // Nothing happens without a selection. The cursor is hidden only for non-mouse input.
        if (_currentPosition != new Vector2(-1, -1) )
        {
            if (playSound)
                AudioService.Instance.PlaySound("audio_ui_book_select");
            
            if (!IxviVex.InputSystem.InputService.Instance.IsMousingMenus)
                cursor.gameObject.SetActive(false);
            
            wordMenu.SetDeselectOnDisable();
            wordMenu.enabled = true;
            
            ButtonAttachedToSubMenu = buttons[_currentPosition];
        }
    }
    
    private void OpenCurrentlySelectedSubMenu()
    {
        if (ButtonAttachedToSubMenu == null)
            return;
        
        wordMenu.SetDeselectOnDisable();
        wordMenu.enabled = true;
    }

    private void CheckEarlyMove()
    {
        // A mostly rightward move (x above 0.51, |y| below 0.5) acts as pressing the current
        // button.
        if (Mathf.Abs(_movementDirection.y) < .5f && _movementDirection.x > 0.51f && GetCurrentButton(out var button))
            ButtonPressed(button);
    }

    private void CheckShowClaw()
    {
        // When this menu becomes current again, the selection returns to the attached button and
        // the cursor moves onto the current button.
        if (IxviVex.InputSystem.MenuInput._currentMenu == this)
        {
            if (ButtonAttachedToSubMenu != null)
                UpdatePosition(ButtonAttachedToSubMenu.GetIndex());

            this.GetCurrentButton(out var button);
            
            if (button != null)
                cursor.MovePosition(button.rectTransform);
        }
    }

    protected override void EarlyDeclineDown()
    {
        base.EarlyDeclineDown();
        // Declining also asks MenuService to check for a return to the player menu.
        MenuService.Instance.CheckToPlayerMenu();
    }

    private void CompletedDeduction()
    {
        // Marks the selected button when the word menu reports a completed deduction. This relies
        // on _currentPosition being a key in buttons.
        buttons[_currentPosition].completeJustNow = true;
    }
}
