/*
 * Cutscene option menu that slides in from below and fades its buttons out once a choice is made.
 * Input stays off from OnEnable until the rise started in Setup completes, so no option can be
 * chosen mid-animation.
 */
using System.Collections.Generic;
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;

public class DialogueCutsceneOptionMenu : DialogueOptionMenu
{
    protected override void OnEnable() {
        base.OnEnable();
        _inputEnabled = false;
    }

    public override void Setup(List<DialogueSectionEndOption> options, DialogueCharacter character) {
        base.Setup(options, character);
        
        // Starts at y = -600 and rises to 39 over 0.4 s, also while the game is paused.
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -600);
        // Kill(true) completes any earlier hide or rise sequence before the new rise starts.
        _hideSequence?.Kill(true);
        _hideSequence = DOTween.Sequence().SetUpdate(true);
        
        _hideSequence.Append(rectTransform.DOAnchorPosY(39f , 0.4f));
        _hideSequence.OnComplete(() =>
        {
            _inputEnabled = true;
        });
    }
    
    protected override Sequence AnimateChoice(BaseButton pressedButton)
    {
        Sequence sequence = base.AnimateChoice(pressedButton).SetUpdate(true);
        
        foreach (var button in buttonsToSetup)
        {
            // Handlers are removed and buttons made non-interactive first, so no second press can
            // land during the fade.
            button.OnPressed -= OnButtonPressed;
            button.canvasGroup.interactable = false;
            if (button != pressedButton)
            {
                // The other buttons fade at once over 0.3 s, while the chosen one fades from 0.2 s
                // to 0.6 s. The whole sequence, and the base completion that reports the choice,
                // therefore takes 0.6 s.
                sequence.Insert(0f, button.canvasGroup.DOFade(0f, 0.3f));
            }
            else
            {
                sequence.Insert(0.2f, button.canvasGroup.DOFade(0f, 0.4f));
            }
        }
        _hideSequence = sequence;
        return _hideSequence;
    }
}
