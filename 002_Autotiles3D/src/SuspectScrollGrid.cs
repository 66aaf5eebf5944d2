/*
 * Builds the grid of suspect cells each time it is enabled, maps each (column, row) to that cell's
 * name list in slots, and keeps at most one list open for word entry. With keyboard or gamepad a
 * press opens the list; with the mouse, hovering opens it and a click records the cell in
 * _currentSelectedMousePosition. Hovering also swaps the select and enlarge prompts and refreshes
 * suspectViewArea, and choosing a word refreshes that view shortly after. The grid position is
 * saved on disable and restored after the next rebuild.
 */
using System;
using System.Collections.Generic;
using IxviVex.InputSystem;
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using UnityEngine.Serialization;

public class SuspectScrollGrid : BaseScrollGridMenu
{
    public int gridCount = 30;

    public Dictionary<Vector2Int, SuspectNameVerticalList> slots;

    public DeductionWordPopupMenu wordPopupMenu;
    public SuspectViewArea suspectViewArea;

    public GameObject selectPrompt;
    public GameObject enlargePrompt;

    public EvidenceInspectView evidenceInspectView;
    
    private Vector2Int _oldPosition;

    /// <summary>
    /// (-1, -1) means no cell has been clicked with the mouse.
    /// </summary>
    private Vector2Int _currentSelectedMousePosition = new Vector2Int(-1, -1);

    protected override void UpdatePosition(Vector2Int position)
    {
        if (position == _currentPosition)
            return;
        
        base.UpdatePosition(position);
        
        if (!_firstFrame)
            AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }

    /// <summary>
    /// Handles a list closed by a sideways move. On gamepad it is ignored; otherwise it moves one
    /// column that way if a slot exists there, and since the hidden cell has no slot, moving onto
    /// it stays put.
    /// </summary>
    private void MovingFromListMenu(bool right)
    {
        if (InputService.Instance.IsGamepad())
            return;
        
        var newPos = _currentPosition + new Vector2Int(right ? 1 : -1, 0);
        _currentSelectedMousePosition = new Vector2Int(-1, -1);
        if (slots.ContainsKey(newPos))
            UpdatePosition(newPos);
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();


        SetupGrid();
        
        wordPopupMenu.OnWordSelected += WordSelected;
    }

    protected override void OnDisable()
    {
        // Saved so SetupGrid restores it on the next enable.
        _oldPosition = _currentPosition;
                
        selectPrompt.SetActive(true);
        enlargePrompt.SetActive(false);
        
        base.OnDisable();
        
        wordPopupMenu.OnWordSelected -= WordSelected;
        
        evidenceInspectView.baseObject.SetActive(false);
    }

    public void SetupGrid()
    {
        // Cells are walked in row-major order with a running cell index.
        _deselectOnDisable = false;
        
        _rebuildsButtons = true;
        
        base.PreSetupGrid(gridCount);

        slots = new Dictionary<Vector2Int, SuspectNameVerticalList>();
        
        var cellIndex = 0;

        for (int y = 0; y < buttonRows.Count; y++)
        {
            for (int x = 0; x < buttonRows[y].items.Count; x++)
            {
                // The seventh cell (index 6) is hidden and given no slot.
                if (cellIndex == 6)
                {
                    buttonRows[y].items[x].gameObject.SetActive(false);
                }
                else
                {
                    var suspectList = buttonRows[y].items[x].GetComponent<SuspectNameVerticalList>();
                    // Removing before adding keeps one handler per list, since the grid is rebuilt
                    // on every enable.
                    suspectList.OnCloseByMove -= MovingFromListMenu;

                    // After the hidden cell, each index takes the character before it (index 7
                    // takes character 6), so no character is skipped.
                    suspectList.Setup(wordPopupMenu, CharactersService.Instance.DialogueCharacters[cellIndex > 6 ? cellIndex - 1 : cellIndex]);

                    // Keys are (x, y), that is (column, row).
                    slots.Add(new Vector2Int(x, y), suspectList);

                    suspectList.OnCloseByMove += MovingFromListMenu;
                }
                
                
                cellIndex++;
            }
        }

        
        base.PostSetupGrid();
        
        UpdatePosition(_oldPosition);
    }

    /// <summary>
    /// A solved suspect whose inspection is in CompletedInspections opens the evidence view with
    /// its detailed costume sprite, before any other check runs.
    /// </summary>
    protected override void ButtonPressed(BaseButton button)
    {
        var suspectList = slots[_currentPosition].GetComponent<SuspectNameVerticalList>();
        if (SuspectService.CheckForCorrect(suspectList.dialogueCharacter))
        {
            if (InvestigateMenu.CompletedInspections.Contains(suspectList.dialogueCharacter.InspectionSpriteKey))
            {
                evidenceInspectView.baseObject.SetActive(true);
                evidenceInspectView.image.sprite = suspectList.dialogueCharacter.CostumeOne.Detailed;
            }
        }

        
        // Returns for the cell already clicked with the mouse, or within the short window after a
        // word is chosen.
        if (button.GetIndex() == _currentSelectedMousePosition || _wordSelected)
            return;

        SuspectNameVerticalList otherSuspectList = null;

        if (_currentSelectedMousePosition != new Vector2Int(-1, -1))
            otherSuspectList = slots[_currentSelectedMousePosition].GetComponent<SuspectNameVerticalList>();

        if (otherSuspectList != null && otherSuspectList.enabled)
            otherSuspectList.CloseMenu();

        // CloseMenu disables the other list, so after closing it this branch still runs and the
        // pressed cell's list opens.
        if (otherSuspectList == null || !otherSuspectList.enabled)
        {
            // Keyboard and gamepad open the list on press; with the mouse, ButtonEntered opens it
            // on hover and the click only records the cell.
            if (!InputService.Instance.IsMousingMenus)
                OpenSubMenu(button);
            
            var newSuspectList = slots[_currentPosition].GetComponent<SuspectNameVerticalList>();
            
            if (InputService.Instance.IsMousingMenus)
            {
                _currentSelectedMousePosition = _currentPosition;
                
                if (SuspectService.GetSuspect(newSuspectList.dialogueCharacter).isMet && otherSuspectList != null)
                    otherSuspectList.enabled = false;
            }
        }
    }

    protected override void EnteredButtonFromMouse()
    {
        base.EnteredButtonFromMouse();
        
        AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }

    private bool _wordSelected;
    private void WordSelected(InventoryItem item)
    {
        _wordSelected = true;
        // ButtonPressed is blocked for twice the current unscaled frame time, about 0.033 s at 60
        // fps. The view is then rebuilt from the clicked cell when using the mouse, or from the
        // grid position otherwise.
        DOVirtual.DelayedCall(Time.unscaledDeltaTime * 2f, () =>
        {
            _wordSelected = false;
            
            var currentPos = _currentPosition;
            if (InputService.Instance.IsMousingMenus)
                currentPos = _currentSelectedMousePosition;
            
            suspectViewArea.Setup(buttonRows[currentPos.y].items[currentPos.x].GetComponent<SuspectNameVerticalList>());
        });
        
    }
    
    /// <summary>
    /// Does nothing while the popup is open or for a solved or unmet suspect; otherwise it disables
    /// every other list and enables this one.
    /// </summary>
    private void OpenSubMenu(BaseButton button, bool playSound = true)
    {
        if (!wordPopupMenu.baseObject.activeSelf)
        {
            var suspectList = button.GetComponent<SuspectNameVerticalList>();
            
            if (!SuspectService.CheckForCorrect(suspectList.dialogueCharacter))
            {
                if (SuspectService.GetSuspect(suspectList.dialogueCharacter).isMet)
                {
                    foreach (var suspectPair in slots)
                    {
                        if (suspectPair.Value != suspectList)
                            suspectPair.Value.enabled = false;
                    }
                    
                    suspectList.enabled = true;
                    
                    if (playSound)
                        AudioService.Instance.PlaySound("audio_ui_book_select");
                }
            }
        }
    }
    
    protected override void ButtonEntered(BaseButton button)
    {
        base.ButtonEntered(button);

        DialogueCharacter character = null;
        
        if (button != null)
        {
            character = button.GetComponent<SuspectNameVerticalList>().dialogueCharacter;
            
            // Prompts: solved and inspected shows enlarge; solved only shows neither; unsolved but
            // met shows select; unmet shows neither.
            if (SuspectService.CheckForCorrect(character))
            {
                if (InvestigateMenu.CompletedInspections.Contains(character.InspectionSpriteKey))
                {
                    enlargePrompt.SetActive(true);
                    selectPrompt.SetActive(false);
                }
                else
                {
                    enlargePrompt.SetActive(false);
                    selectPrompt.SetActive(false);
                }
            }
            else if (SuspectService.GetSuspect(character).isMet)
            {
                selectPrompt.SetActive(true);
                enlargePrompt.SetActive(false);
            }
            else
            {
                enlargePrompt.SetActive(false);
                selectPrompt.SetActive(false);
            }
        }

        // A position of (-1, -1) clears the view.
        if (_currentPosition == new Vector2Int(-1, -1))
            suspectViewArea.Setup(null);
        else
            suspectViewArea.Setup(slots[_currentPosition]);

        

        
        // A mouse hover opens the list silently.
        if (button != null && InputService.Instance.IsMousingMenus)
            OpenSubMenu(button, false);
    }

    protected override void ExitButtonFromMouse(Vector2Int position)
    {
        // Leaving a cell disables its list unless the word popup is open, so a list being filled
        // stays open.
        if (!wordPopupMenu.baseObject.activeSelf)
            slots[position].GetComponent<VerticalListMenu>().enabled = false;
    }

    protected override void EarlyDeclineDown()
    {
        base.EarlyDeclineDown();
        
        MenuService.Instance.CheckToPlayerMenu();
    }
}
