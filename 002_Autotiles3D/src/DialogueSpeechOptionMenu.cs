/*
 * Adds a shadow panel to the dialogue option menu that slides down when options appear and back up
 * when one is chosen. Input stays off until the slide-in finishes.
 */
using System.Collections.Generic;
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;

public class DialogueSpeechOptionMenu : DialogueOptionMenu
{
    public RectTransform shadowTop;
    public float startTop = 788.5f;
    public float endTop = 387.5f;

    protected override void OnEnable()
    {
        base.OnEnable();
        _inputEnabled = false;
    }

    public override void Setup(List<DialogueSectionEndOption> options, DialogueCharacter character)
    {
        base.Setup(options, character);
        // Shadow height shrinks by 60 for each option below 4: four options give 300, two give
        // 180.
        shadowTop.sizeDelta = new Vector2(shadowTop.sizeDelta.x, 300 - (4 - options.Count) * 60);
        shadowTop.anchoredPosition = new Vector2(0, startTop);
        _hideSequence?.Kill(true);
        _hideSequence = DOTween.Sequence();
        _hideSequence.Append(shadowTop.DOAnchorPosY(endTop, 0.4f));
        _hideSequence.OnComplete(() =>
        {
            _inputEnabled = true;
        });
    }

    protected override Sequence AnimateChoice(BaseButton pressedButton)
    {
        Sequence sequence = base.AnimateChoice(pressedButton);
        sequence.Insert(0, shadowTop.DOAnchorPosY(startTop, 0.3f));
        // Buttons are unhooked and made non-interactable so no second choice lands while the
        // sequence plays. The shadow slide is inserted at time 0 so it runs alongside the base
        // animation.
        foreach (DialogueOptionButton button in buttonsToSetup)
        {
            button.OnPressed -= OnButtonPressed;
            button.canvasGroup.interactable = false;
        }
        _hideSequence = sequence;
        return _hideSequence;
    }
}
