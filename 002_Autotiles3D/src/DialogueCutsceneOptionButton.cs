/*
 * Cutscene option button that adds hover and press animations to DialogueOptionButton. Hovering
 * turns the text white and slides it 11 units right, and leaving restores black and slides it
 * back. Pressing scales the button to 0.97 and releasing scales it back to 1. All tweens use
 * unscaled time, so they also play while paused. Setup and OnDisable kill these tweens and reset
 * colour, position and scale, since the same button is reused across menus.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueCutsceneOptionButton : DialogueOptionButton
{
    private Sequence _moveSequence;
    private Sequence _scaleSequence;

    public override void Setup(DialogueSectionEndOption option, Color light, Color dark) {
        base.Setup(option, light, dark);
        text.color = DialogueOptionButton.textBlack;

        _moveSequence?.Kill();
        // A 0.01 s tween snaps the text back to x 0. It is not stored, so killing _moveSequence
        // does not stop it.
        text.rectTransform.DOAnchorPosX(0, 0.01f).SetUpdate(true);

        _scaleSequence?.Kill();
        transform.localScale = Vector3.one;
    }

    protected override void OnDisable() {
        base.OnDisable();
        _moveSequence?.Kill();
        _scaleSequence?.Kill();
        text.color = DialogueOptionButton.textBlack;
    }

    public override void OnPointerEntered() {
        text.color = DialogueOptionButton.textWhite;
        _moveSequence?.Kill();
        _moveSequence = DOTween.Sequence().SetUpdate(true);
        _moveSequence.Append(text.rectTransform.DOAnchorPosX(11, 0.2f));
        
        base.OnPointerEntered();
    }

    public override void OnPointerExited() {
        base.OnPointerExited();
        text.color = DialogueOptionButton.textBlack;
        _moveSequence?.Kill();
        
        _moveSequence = DOTween.Sequence().SetUpdate(true);
        _moveSequence.Append(text.rectTransform.DOAnchorPosX(0, 0.2f));
    }
    
    public override void OnButtonDown() {
        base.OnButtonDown();
        _scaleSequence?.Kill();
        _scaleSequence = DOTween.Sequence().SetUpdate(true);
        // OutBack with overshoot 5 makes the scale bounce noticeably past 0.97 before settling.
        _scaleSequence.Append(transform.DOScale(0.97f, 0.23f).SetEase(Ease.OutBack, 5f));
    }

    public override void OnButtonUp() {
        base.OnButtonUp();
        
        _scaleSequence?.Kill();
        _scaleSequence = DOTween.Sequence().SetUpdate(true);
        _scaleSequence.Append(transform.DOScale(1f, 0.23f).SetEase(Ease.OutBack, 5f));
    }
}
