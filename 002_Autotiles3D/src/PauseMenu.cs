/*
 * A vertical list menu that fades in and slides down from above when turned on, and fades out
 * while sliding back up when turned off. _turningOffOrOn stays true for the length of either
 * animation. TurnOff defers the base TurnOff until its animation completes. Moving to a new
 * position plays a navigate sound.
 */
using UnityEngine;
using IxviVex.InputSystem;
using DG.Tweening;

public class PauseMenu : VerticalListMenu
{
    public CanvasGroup canvasGroup;
    public RectTransform rectTransform;

    private Sequence _turnSequence;

    public bool SettingsMenu;

    protected override void UpdatePosition(Vector2Int position)
    {
        // Returning early on an unchanged position avoids replaying the navigate sound.
        if (position == _currentPosition)
            return;
        base.UpdatePosition(position);
        // No sound while _firstFrame is set.
        if(!_firstFrame)
            AudioService.Instance.PlaySound("audio_ui_general_navigate", new Vector3());
    }

    protected override void EnteredButtonFromMouse()
    {
        base.EnteredButtonFromMouse();
        AudioService.Instance.PlaySound("audio_ui_general_navigate", new Vector3());
    }

    public override bool EnableInput()
    {
        if(base.EnableInput())
        {
            _yWrap = false;
            return true;
        }
        return false;
    }

    public override void TurnOn()
    {
        base.TurnOn();
        _turningOffOrOn = true;
        _turnSequence?.Kill();
        // Resets to hidden and 1100 units up so the 0.3 s delay, then the 0.25 s fade and slide to
        // 0, start from a known state even if an earlier animation was cut off.
        canvasGroup.alpha = 0;
        rectTransform.anchoredPosition = new Vector2(0, 1100);
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.AppendInterval(.3f);
        _turnSequence.Append(canvasGroup.DOFade(1, .25f).SetEase(Ease.Linear));
        _turnSequence.Join(rectTransform.DOAnchorPosY(0, .25f).SetEase(Ease.OutBack, 1f));
        _turnSequence.OnComplete(() => {
            _turningOffOrOn = false;
        });
    }

    public void ForceSettingsMenuButtonActive()
    {
        this.GetCurrentButton(out var menu);

        if (menu != null)
            menu.OnPointerEntered();
    }

    public override void TurnOff()
    {
        DisableInput();
        _turnSequence?.Kill();
        _turningOffOrOn = true;
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.Append(canvasGroup.DOFade(0, .15f).SetEase(Ease.Linear));
        // The fade ends at 0.15 s but the slide runs 0.35 s, so the base TurnOff runs after 0.35
        // s.
        _turnSequence.Join(rectTransform.DOAnchorPosY(1100, .35f));
        _turnSequence.OnComplete(()=>{
            _turningOffOrOn = false;
            base.TurnOff();
        });
    }
}
