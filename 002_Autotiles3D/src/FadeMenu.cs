/*
 * Fades a grid menu in and out, keeping its buttons locked until the fade-in has finished. TurnOn
 * activates the base object, disables every button and the canvas group, waits 0.3 s, then fades
 * alpha to 1 over 0.25 s. Interaction is restored only in that sequence's completion callback.
 * TurnOff drops input at once and calls the base TurnOff only after a 0.15 s fade to 0. Both kill
 * the previous sequence first, and _turningOffOrOn is true for as long as a fade is in progress.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;

public class FadeMenu : GridListMenu
{
    public CanvasGroup canvasGroup;
    /// <summary>
    /// Shared by TurnOn and TurnOff, so either one can kill a transition the other left running.
    /// </summary>
    Sequence _turnSequence;
    public override bool EnableInput()
    {
        if (base.EnableInput())
        {
            // The wrap flags are cleared only when the base enable succeeded; a failed enable
            // leaves them untouched.
            _yWrap = false;
            _xWrap = false;
            return true;
        }

        return false;
    }

    protected override void UpdatePosition(Vector2Int position)
    {
        // Returns early when the target cell already holds the current button, or when the
        // position is unchanged, so the navigate sound plays only on a real move.
        if (GetCurrentButton(out var button) && buttonRows[position.y].items[position.x] == button)
        {
            return;
        }
        
        if (position == _currentPosition)
        {
            return;
        }
        
        base.UpdatePosition(position);
        
        // The navigate sound is suppressed while _firstFrame is set.
        if(!_firstFrame )AudioService.Instance.PlaySound("audio_ui_general_navigate");
    }

    protected override void EnteredButtonFromMouse()
    {
        base.EnteredButtonFromMouse();
        AudioService.Instance.PlaySound("audio_ui_general_navigate");
    }

    public override void TurnOn()
    {
        baseObject.SetActive(true);

        foreach (var row in buttonRows)
        {
            foreach (var button in row.items)
            {
                button.enabled = false;
            }
        }
        
        // Killing the old sequence stops a pending TurnOff completion from calling base.TurnOff
        // after this fade-in has started.
        _turnSequence?.Kill();
        
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        _turningOffOrOn = true;
        // SetUpdate(true) runs the tweens on unscaled time, so the fade still plays when
        // Time.timeScale is 0.
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.AppendInterval(.3f);
        _turnSequence.Append(canvasGroup.DOFade(1, .25f).SetEase(Ease.Linear));
        _turnSequence.OnComplete(() =>
        {
            _turningOffOrOn = false;
            canvasGroup.interactable = true;
            foreach (var row in buttonRows)
            {
                foreach (var button in row.items)
                {
                    button.enabled = true;
                }
            }

            if (_deselectOnDisable)
            {
                // With a row of -1, no row is selected when the menu comes back.
                _currentPosition = new Vector2Int(0, -1);
            }

            enabled = true;
        });
        
    }

    public override void TurnOff()
    {
        canvasGroup.interactable = false;
        DisableInput();
        
        _turnSequence?.Kill();
        _turningOffOrOn = true;
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.Append(canvasGroup.DOFade(0, .15f).SetEase(Ease.Linear));
        _turnSequence.OnComplete(()=>
        {
            _turningOffOrOn = false;
            // base.TurnOff runs only after alpha reaches 0, so the menu stays active for the whole
            // fade.
            base.TurnOff();
        });
    }
}
