/*
 * Vertical list of dialogue choice buttons. Setup fills the first options.Count pooled buttons in
 * buttonsToSetup, resets their alpha, interactivity and X position, and registers them with the
 * base list. A press plays a click, turns input off and runs AnimateChoice. When that sequence
 * completes, it hides every pooled button, clears the list and invokes OnOptionSelected with the
 * pressed button's y index. Subclasses add tweens to that sequence, which delays the completion
 * until they finish.
 */
using System;
using System.Collections.Generic;
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;

public class DialogueOptionMenu : VerticalListMenu
{
    public Action<int> OnOptionSelected;

    public List<DialogueOptionButton> buttonsToSetup;

    public RectTransform rectTransform;

    protected Sequence _hideSequence;

    protected override void UpdatePosition(Vector2Int position) {
        // A repeat of the current position is ignored, so the base does not redo its move
        // handling.
        if (position == _currentPosition)
            return;

        base.UpdatePosition(position);
    }

    protected override void EnteredButtonFromMouse() {
        base.EnteredButtonFromMouse();
    }

    public virtual void Setup(List<DialogueSectionEndOption> options, DialogueCharacter character)
    {
        _buttonSelectedOnEnable = false;
        
        Color optionColor = character.Color;
        Color darkColor = character.GetDarkerColor();

        // Needs at least options.Count entries in buttonsToSetup; pooled buttons beyond that are
        // not touched here.
        for (int i = 0; i < options.Count; i++)
        {
            buttonsToSetup[i].canvasGroup.alpha = 1;
            buttonsToSetup[i].canvasGroup.interactable = true;
            buttonsToSetup[i].rectTransform.anchoredPosition = new Vector2(0, buttonsToSetup[i].rectTransform.anchoredPosition.y);
            buttonsToSetup[i].Setup(options[i], optionColor, darkColor);
            buttons.Add(buttonsToSetup[i]);
            // Unhooked first, as a reused button may still hold the last setup's handler.
            buttonsToSetup[i].OnPressed -= OnButtonPressed;
            buttonsToSetup[i].OnPressed += OnButtonPressed;
        }
    }

    protected virtual void OnButtonPressed(BaseButton pressedButton)
    {
        AudioService.Instance.PlaySound("audio_ui_general_click");
        _inputEnabled = false;
        
        AnimateChoice(pressedButton);
    }

    protected virtual Sequence AnimateChoice(BaseButton pressedButton) {
        _hideSequence?.Kill(true);
        _hideSequence = DOTween.Sequence();
        // The completion is attached here so that tweens a subclass adds delay it; y is the
        // pressed button's row in the list.
        _hideSequence.OnComplete(() =>
        {
            foreach (var button in buttonsToSetup)
            {
                button.gameObject.SetActive(false);
            }

            buttons.Clear();
            OnOptionSelected?.Invoke(pressedButton.GetIndex().y);
        });
        return _hideSequence;
    }
    
    protected override void Update()
    {
        base.Update();
        // Accept pressed with keyboard or pad (not mousing), on a real selection (y of -1 means
        // none) and with input on, drives the highlighted button's down state, indexed by row into
        // buttonsToSetup.
        if (!InputService.Instance.IsMousingMenus && _acceptDown && _currentPosition.y != -1 && _inputEnabled)
        {
            buttonsToSetup[_currentPosition.y].OnButtonDown();
        }
    }
}
