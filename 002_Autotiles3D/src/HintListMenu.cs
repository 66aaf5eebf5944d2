using System.Collections.Generic;
using UnityEngine;
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Menu for hints.
/// Accessed from the notes menu.
/// </summary>
public class HintListMenu : BaseScrollGridMenu
{
    /// <summary>
    /// RectTransform of this menu.
    /// </summary>
    //Components
    public RectTransform rectTransform;
    
    /// <summary>
    /// Canvas group of this menu.
    /// </summary>
    public CanvasGroup canvasGroup;
    
    /// <summary>
    /// Prompt icons.
    /// </summary>
    public GameObject prompts;
    
    /// <summary>
    /// Button to close the menu.
    /// </summary>
    //Buttons
    public BaseButton closePromptButton;
    
    /// <summary>
    /// Button to close the menu.
    /// </summary>
    public BaseButton closeBorderButton;
    
    
    /// <summary>
    /// Sequence of animations for when the menu opens and closes.
    /// </summary>
    //Sequences
    private Sequence _turnSequence;
    
    /// <summary>
    /// Menu with the areas.
    /// </summary>
    public HintAreaMenu areaMenu;
    
    /// <summary>
    /// Gameobject with an empty message text.
    /// </summary>
    //Objects
    public GameObject emptyMessage;
    
    /// <summary>
    /// Buttons for the menu.
    /// </summary>
    //Variables
    Dictionary<Vector2Int, HintListButton> buttons = new Dictionary<Vector2Int, HintListButton>();

    /// <summary>
    /// Update the position of the cursor.
    /// </summary>
    /// <param name="position"> New position. </param> 
    protected override void UpdatePosition(Vector2Int position)
    {
        // Repeated input for the same cell is ignored, so the navigate sound and cursor move only
        // happen on a real change.
        if (position == _currentPosition)
        {
            return;
        }
        base.UpdatePosition(position);
        // No sound on the first frame, so the initial placement of the cursor when the menu opens
        // stays silent.
        if (!_firstFrame)
        {
            AudioService.Instance.PlaySound("audio_ui_book_navigate");
        }
        
    }

    /// <summary>
    /// On entering a button with the mouse.
    /// </summary>
    protected override void EnteredButtonFromMouse()
    {
        BaseButton currentButton = buttonRows[_currentPosition.y].items[_currentPosition.x];
        cursor.MovePosition(currentButton.rectTransform);
        
        AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }

    /// <summary>
    /// When this menu is enabled, add listeners.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        closePromptButton.OnPressed += CloseMenu;
        closeBorderButton.OnPressed += CloseMenu;
        // OnMoveEarly lets a rightward push open the area panel before the normal move is handled.
        OnMoveEarly += CheckEarlyMove;
        MenuInput.OnChangeCurrentMenu += CheckShowClaw;
        // Switches to the thinking music while the menu is open; OnDisable restores the current
        // instance's own music type.
        AudioService.Instance.SetMusicType(AudioService.MusicType.GP_Thinky);
    }

    /// <summary>
    /// When this menu is disabled, remove listeners and stops.
    /// </summary>
    protected override void OnDisable()
    {
        // Unhooked first so a menu change during teardown can no longer move the cursor.
        MenuInput.OnChangeCurrentMenu -= CheckShowClaw;
        _turnSequence?.Kill();
        
        closePromptButton.OnPressed -= CloseMenu;
        closeBorderButton.OnPressed -= CloseMenu;
        OnMoveEarly -= CheckEarlyMove;
        AudioService.Instance.SetMusicType(InstanceService.CurrentInstance.musicType);
        // Clears the area panel so it does not keep the last deduction after the list closes.
        areaMenu.Setup(null);
        base.OnDisable();
    }

    /// <summary>
    /// Sets up the grid of the menu.
    /// </summary>
    public void SetupGrid()
    {
        // The list keeps its selection when disabled, so coming back from the area panel lands on
        // the same entry.
        _deselectOnDisable = false;
        _rebuildsButtons = true;
        
        int total = 0;
        List<DeductionSO> possibleDeductions = new List<DeductionSO>();
        // Only deductions that pass their show check and are not yet complete get a button, e.g.
        // five listed with two solved gives three buttons.
        foreach (DeductionSO deduction in MenuService.Instance.playerMenu.deductionListMenu.deductions)
        {
            if (deduction.showCheck.Output() && !DeductionWordMenu.IsDeductionComplete(deduction))
            {
                total++;
                possibleDeductions.Add(deduction);
            }
        }
        // Grid cells are built from the total, and the loop below fills cells in row-major order,
        // one deduction per cell.
        base.PreSetupGrid(total);
        buttons.Clear();
        
        int deductionCount = 0;
        for (int i = 0; i < buttonRows.Count; i++)
        {
            for (int j = 0; j < buttonRows[i].items.Count; j++)
            {
                DeductionSO deduction = possibleDeductions[deductionCount];
                BaseButton button = buttonRows[i].items[j];
                // Each button is stacked downward by its running index, not by row, e.g. the third
                // entry (index 2) with height 60 and padding 10 sits at y = -(yOffset + 140).
                button.rectTransform.anchoredPosition = new Vector2(xOffset, - (yOffset + deductionCount  * button.rectTransform.sizeDelta.y + deductionCount * yPadding));
                HintListButton hintButton = buttonRows[i].items[j].GetComponent<HintListButton>();
                hintButton.deductionSO = deduction;
                hintButton.Setup();
                
                // Keys are (column, row), the same order as _currentPosition, so they can be
                // looked up with it directly.
                buttons.Add(new Vector2Int(j, i), hintButton);
                
                deductionCount++;
            }
        }
        
        // With no open deductions the grid is empty and the message shows instead.
        emptyMessage.SetActive(total < 1);
        
        base.PostSetupGrid();
    }

    /// <summary>
    /// Turn the menu on.
    /// </summary>
    public override void TurnOn()
    {
        base.TurnOn();
        _turnSequence?.Kill();
        _turningOffOrOn = true;
        
        prompts.SetActive(true);
        // Starts transparent and 1100 units below, then slides up and fades in over 0.15 seconds.
        canvasGroup.alpha = 0;
        rectTransform.anchoredPosition = new Vector2(0, -1100);
        // Runs on unscaled time, so the animation still plays when the game is paused.
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.Append(canvasGroup.DOFade(1, 0.15f).SetEase(Ease.Linear));
        _turnSequence.Join(rectTransform.DOAnchorPosY(0, 0.15f));
        _turnSequence.OnComplete(() =>
        {
            EnableInput();
            _turningOffOrOn = false;

            // Input and the grid are only set up after the slide-in ends, so nothing can be
            // selected while the menu is moving.
            SetupGrid();
        });
    }
    
    /// <summary>
    /// Turn the menu off.
    /// </summary>
    public override void TurnOff()
    {
        // Input is cut at once so no presses land during the 0.25 second slide-out. The base
        // TurnOff runs only after the slide-out ends.
        DisableInput();
        _turnSequence?.Kill();
        _turningOffOrOn = true;
        
        prompts.SetActive(false);
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.Append(canvasGroup.DOFade(0, 0.15f).SetEase(Ease.Linear));
        _turnSequence.Join(rectTransform.DOAnchorPosY(-1100, 0.25f));
        _turnSequence.OnComplete(() =>
        {
            _turningOffOrOn = false;
            base.TurnOff();
        });
    }
    
    /// <summary>
    /// Early decline button, closes the menu.
    /// </summary>
    protected override void EarlyDeclineDown()
    {
        CloseMenu(null);
    }

    /// <summary>
    /// Start button, closes the menu.
    /// </summary>
    protected override void StartDown()
    {
        CloseMenu(null);
    }

    /// <summary>
    /// Close this menu.
    /// </summary>
    /// <param name="button">Button that triggered this, not using.</param> 
    private void CloseMenu(BaseButton button)
    {
        TurnOff();
        AudioService.Instance.PlaySound("audio_ui_book_close");
        MenuService.Instance.ExitMenu();
    }
    
    /// <summary>
    /// Moves cursor to mouse position.
    /// </summary>
    protected override void ChangedToMouse()
    {
        // In mouse mode this only reacts while this menu is the current one.
        if (_deselectOnDisable && MenuInput._currentMenu != this)
        {
            return;
        }
        OpenSubMenu(false);
        
        foreach (BaseButtonGroup buttonGroup in buttonRows)
        {
            foreach (BaseButton button in buttonGroup.items)
            {
                // All hover states are cleared first, then the button still under the pointer, if
                // any, is taken again.
                button.OnPointerExited();
            }
        }
           
        foreach (HintListButton button in buttons.Values)
        {
            if (button.IsMouseEntered)
            {
                SetButtonFromMouse(button.GetIndex());
                return;
            }
        }
           
        // Covers an empty or partial selection, and a selected button that no longer shows its
        // hover colour. Both drop the selection and hide the cursor.
        if (_currentPosition == new Vector2Int(-1, -1) || _currentPosition == new Vector2Int(0, -1) ||_currentPosition == new Vector2Int(-1, 0) || buttons[_currentPosition].image.color != buttons[_currentPosition].enteredColor)
        {
            _currentPosition = new Vector2Int(-1, -1);
            cursor.gameObject.SetActive(false);
            ButtonEntered(null);
        } 
        else if (_currentPosition != new Vector2Int(-1, -1))
        {
            if (!buttons[_currentPosition].IsMouseEntered)
            {
                cursor.gameObject.SetActive(false);
                ExitButtonFromMouse(_currentPosition);
            }
        }
    }
    
    /// <summary>
    /// Button entered in mouse input logic.
    /// </summary>
    /// <param name="button"> Button for logic. </param>
    protected override void ButtonEntered(BaseButton button)
    {
        base.ButtonEntered(button);
        if (button == null)
        {
            areaMenu.Setup(null);
            return;
        }

        // Only HintListButtons are put in this grid, so the cast holds for any non-null button.
        HintListButton hintButton = (HintListButton)button;
        if (hintButton.isActiveAndEnabled)
        {
            areaMenu.Setup(hintButton.deductionSO);
        }

        // The area panel is turned off on every new hover. It is turned on again only by a press
        // or by the pointer leaving.
        if (areaMenu.enabled)
        {
            areaMenu.enabled = false;
        }

        //Setting all entered to false if in mouse mode.
        if (InputService.Instance.IsMousingMenus)
        {
            // Leaves only one button looking hovered when the mouse moves fast between buttons.
            foreach (HintListButton otherButton in buttons.Values)
            {
                if (otherButton != button)
                {
                    otherButton.ForcePointerExit();
                }
            }
        }
    }
    
    /// <summary>
    /// Exit button from mouse logic.
    /// </summary>
    /// <param name="position"> Position for logic. </param>
    protected override void ExitButtonFromMouse(Vector2Int position)
    {
        cursor.gameObject.SetActive(false);
        
        OpenCurrentlySelectedSubMenu();
    }

    /// <summary>
    /// Button pressed logic.
    /// </summary>
    /// <param name="button"> Button pressed. </param>
    protected override void ButtonPressed(BaseButton button)
    {
        base.ButtonPressed(button);
        // The position is synced from the pressed button, so mouse presses also select what they
        // open.
        _currentPosition = button.GetIndex();
        ButtonEntered(button);
        OpenSubMenu();
    }

    /// <summary>
    /// Open submenu based on the current position.
    /// </summary>
    /// <param name="playSound"> Whether the sound should be played or not. </param>
    private void OpenSubMenu(bool playSound = true)
    {
        // (-1, -1) means nothing is selected, and then no panel opens.
        if (_currentPosition != new Vector2(-1, -1))
        {
            if (playSound)
            {
                AudioService.Instance.PlaySound("audio_ui_book_select");
            }
            
            if (!InputService.Instance.IsMousingMenus)
            {
                cursor.gameObject.SetActive(false);
            }
            
            areaMenu.SetDeselectOnDisable();
            areaMenu.enabled = true;
            return;
        }
    }
    
    /// <summary>
    /// Open sub menu without the logic involved to pick it first.
    /// </summary>
    private void OpenCurrentlySelectedSubMenu()
    {
        areaMenu.SetDeselectOnDisable();
        areaMenu.enabled = true;
    }

    /// <summary>
    /// Early, check move directions.
    /// </summary>
    private void CheckEarlyMove()
    {
        //Early selection based on directional input vs button only. Do not early select if both being used.
        if (Mathf.Abs(_movementDirection.y) < 0.5f && _movementDirection.x > 0.51f && GetCurrentButton(out BaseButton button))
        {
            ButtonPressed(button);
        }
    }
    
    /// <summary>
    /// Showing claw.
    /// </summary>
    private void CheckShowClaw()
    {
        // The cursor is moved back onto the selected button only when focus returns to this menu.
        if (MenuInput._currentMenu == this)
        {
            GetCurrentButton(out BaseButton button);
            if (button != null)
            {
                cursor.MovePosition(button.rectTransform);
            }
        }
    }
}
