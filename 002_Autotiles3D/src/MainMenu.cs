/*
 * Main-menu form of the fading menu. It can drop its first row when no save can be loaded, and it
 * moves controller focus between the grid and a separate discordButton outside it.
 * CheckRemoveContinue tears down the button setup, hides and removes row 0, shrinks _yLength and
 * sets the buttons up again. CheckEarlyMove is attached to OnMoveEarly only between OnEnable and
 * OnDisable, and sets _cancelMove when it has handled a move itself. RemoveExtraCallbacks strips
 * the mouse and press handlers from some cells again after each setup or enable.
 */
using IxviVex.InputSystem;
using UnityEngine;

public class MainMenu : FadeMenu
{
    public BaseButton discordButton;

    public void CheckRemoveContinue()
    {
        if (!SaveService.CanLoadSave())
        {
            _yLength--;
            // The setup is torn down against the old row list before row 0 is removed, and then
            // built again against the shortened list.
            DeSetupButtons();
            buttonRows[0].items[0].gameObject.SetActive(false);
            buttonRows.RemoveAt(0);
            SetupButtons();
            // The callbacks are stripped again after SetupButtons, just as they are after each
            // successful EnableInput.
            RemoveExtraCallbacks();
        }
    }

    public override bool EnableInput()
    {
        var result = base.EnableInput();
        if (result)
        {
            RemoveExtraCallbacks();
        }
        
        return result;
    }
    
    private void RemoveExtraCallbacks()
    {
        for (var i = 0; i < buttonRows.Count; i++)
        {
            for (var j = 0; j < buttonRows[i].items.Count; j++)
            {
                // Only cells whose row and column are both above 0 lose their handlers; row 0 and
                // column 0 keep them. Example: with three rows of two items, only the cells (row
                // 1, col 1) and (row 2, col 1) are stripped.
                if (j > 0 && i > 0)
                {
                    buttonRows[i].items[j].OnEntered -= SetButtonFromMouse;
                    buttonRows[i].items[j].OnExited -= ExitButtonFromMouse;
                    buttonRows[i].items[j].OnPressed -= ButtonPressed;
                }
            }
        }
    }

    protected override void OnEnable()
    {
        // Keeping this false means TurnOn's completion does not reset the position to (0, -1), so
        // the main menu keeps its selection.
        _deselectOnDisable = false;
        base.OnEnable();
        OnMoveEarly += CheckEarlyMove;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        
        OnMoveEarly -= CheckEarlyMove;
    }

    void CheckEarlyMove()
    {
        if (discordButton == null) return;
        
        // This branch takes input with |y| < 0.5 and x < 0.5, that is leftward or near-zero
        // horizontal input. Example: (-1, 0) passes and (1, 0) goes to the else branch.
        if (Mathf.Abs(_movementDirection.y) < .5f && _movementDirection.x < .5f)
        {
            if (discordButton.IsEntered)
            {
                // Focus is already on the discord button, so the grid move is cancelled.
                _cancelMove = true;
            }
            else if(_currentPosition.x == 0)
            {
                if(_currentPosition.x != -1 && _currentPosition.y != -1)buttonRows[_currentPosition.y].items[_currentPosition.x].OnPointerExited();
                // A column of -1 marks focus as outside the grid while the discord button is
                // highlighted.
                _currentPosition = new Vector2Int(-1, _currentPosition.y);
                _cancelMove = true;
                discordButton.OnPointerEntered();
            }
        }
        else
        {
            if (discordButton.IsEntered)
            {
                // Leaving the discord button: y below -0.5 while on the last row enters column 0
                // of that row. y above 0.5 while on row 0 or -1 enters (0, 0). In every case the
                // discord highlight is then removed.
                if (_movementDirection.y < -.5f && Mathf.Abs(_movementDirection.x) < .5f && _currentPosition.y == _yLength - 1)
                {
                    buttonRows[_yLength - 1].items[0].OnPointerEntered();
                    _currentPosition = new Vector2Int(0, _yLength - 1);
                }
                if (_movementDirection.y > .5f && Mathf.Abs(_movementDirection.x) < .5f && _currentPosition.y < 1)
                {
                    buttonRows[0].items[0].OnPointerEntered();
                    _currentPosition = new Vector2Int(0, 0);
                }
                
                discordButton.OnPointerExited();
            }
        }
    }

    protected override void ChangedToMouse()
    {
        base.ChangedToMouse();
        // The discord highlight is driven by hand in CheckEarlyMove, so it is cleared by hand when
        // input switches to the mouse.
        if (discordButton != null) discordButton.OnPointerExited();
    }
}
