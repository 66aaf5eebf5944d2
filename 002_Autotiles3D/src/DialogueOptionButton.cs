/*
 * Base button for dialogue choices and inventory words. The option Setup uses localised text when
 * it exists and records whether the option ends the dialogue. End options also answer the decline
 * input, both as a press and, while decline is held, by showing hover and down visuals. Mouse
 * input counts only when the pointer is over the button, menus are driven by mouse and the canvas
 * group is interactable.
 */
using System;
using IxviVex.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueOptionButton : BaseButton
{
    public TextMeshProUGUI text;
    public CanvasGroup canvasGroup;
    protected bool _isEnd;

    protected Color color;
    protected Color darkColor;

    protected DG.Tweening.Tween _enterTween;

    public InventoryItem word;

    protected static Color textBlack = new(30 / 255f, 30 / 255f, 30 / 255f);
    protected static Color textWhite = new(241 / 255f, 241 / 255f, 241 / 255f);
    
    public virtual void Setup(DialogueSectionEndOption option, Color light, Color dark)
    {
        DialogueConversation conversation = DialogueService.Instance.CurrentDialogue.GetCurrentConversation();
        // The option Index is 0-based, but the localisation lookup is keyed by conversation id,
        // current section id and the 1-based position.
        if (LocalizationService.GetLocalisedOption(conversation.Id, conversation._currentSection.Id, option.Index+1,
                out var localised))
        {
            text.text = localised;
        }
        else
        {
            text.text = option.OptionText;
        }

        gameObject.SetActive(true);
        _isEnd = option.IsEnd;

        color = light;
        darkColor = dark;
    }
    
    public virtual void Setup(InventoryItem item, DeductionSO.AlternativeWordType alternativeWordType)
    {
        word = item;

        // English ignores alternative spellings and uses the plain word.
        if (SettingsService.Instance.CurrentLanguage == "English")
            alternativeWordType = DeductionSO.AlternativeWordType.None;
        
        text.text = LocalizationService.GetLocalisedText(item.GetAlternativeSpelling(alternativeWordType), false);
        
        gameObject.SetActive(true);
        text.color = textBlack;
    }

    protected void Update()
    {
        // Holding decline on an end option shows the hover and press visuals. The IsEntered check
        // skips this once the button counts as entered.
        if (_isEnd && _declineDown && canvasGroup.interactable && !IsEntered)
        {
            OnPointerEntered();
            OnButtonDown();
        }
    }

    protected override void DeclineDown()
    {
        // Decline presses an end option directly, but only while the group is interactable.
        if (_isEnd && canvasGroup.interactable)
        {
            OnButtonPressed();
        }
    }

    protected override void Mouse0Down() {
        if (IsMouseEntered && InputService.Instance.IsMousingMenus && canvasGroup.interactable)
        {
            base.Mouse0Down();
        }
    }

    protected override void Mouse0Up() {
        if (IsMouseEntered && InputService.Instance.IsMousingMenus && canvasGroup.interactable)
        {
            base.Mouse0Up();
        }
    }
}
