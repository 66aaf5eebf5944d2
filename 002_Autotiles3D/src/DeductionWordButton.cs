/*
 * A word slot in the deduction word menu. It shows a localized word with a scale-and-fade pop-in,
 * tweens between normal and completed colors, and can show a correct or incorrect stroke.
 * Completion locks the button's reported state to Clicked and is reapplied instantly on enable.
 * The tweens use SetUpdate(true), so they run regardless of Time.timeScale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using IxviVex.InputSystem;

public class DeductionWordButton : ChangeColorTextButton
{
    public InventoryItem currentWord;
    /// <summary>
    /// These are the stroke colors that SetStrokeColor uses for incorrect and correct results.
    /// </summary>
    public static Color RedColor = new Color(0.8705883f, 0.2784314f, 0.3372549f, 1f);
    public static Color GreenColor = new Color(0.4862745f, 0.6627451f, 0.1647059f, 1f);
    public Color completeColor;
    public Color labelCompleteColor;

    private bool _completed;

    public CanvasGroup labelCanvasGroup;
    
    private Sequence _setSequence;
    private Tween _colorTween;
    public enum ResultType
    {
        Hidden,
        Incorrect,
        Correct
    }
    public Image strokeImage;
    public Sprite strokeSprite;
    public Sprite stripeyStrokeSprite;

    /// <summary>
    /// colors[0] serves as both the normal and clicked color, and colors[1] is the entered color.
    /// The normal color is applied immediately.
    /// </summary>
    public void SetupColor(InventoryItem.WordType wordType)
    {
        var colors = WordButtonColorsService.Instance.GetWordColor(wordType);

        normalColor = clickedColor = colors[0];
        enteredColor = colors[1];
        image.color = normalColor;
    }
    
    public void SetWord(InventoryItem word, bool animate = true, DeductionSO.AlternativeWordType alternativeWord = DeductionSO.AlternativeWordType.None)
    {
        // A null word clears both the stored word and the label.
        if (word == null)
        {
            currentWord = null;
            label.text = "";
            return;
        }
        
        currentWord = word;

        // English always uses the base spelling.
        if (SettingsService.Instance.CurrentLanguage == "English")
            alternativeWord = DeductionSO.AlternativeWordType.None;
        
        label.text = LocalizationService.GetLocalisedText(word.GetAlternativeSpelling(alternativeWord));

        // A running pop-in is completed first so two tweens never drive the label at once, and a
        // word set without animation shows whole.
        _setSequence?.Kill(true);
        
        if (animate)
        {
            // The label starts at 0.3 scale and fully transparent. Over 0.15 s it grows with
            // OutBack while fading in.
            label.transform.localScale = new Vector3(.3f, .3f, .3f);
            labelCanvasGroup.alpha = 0;
            
            _setSequence = DOTween.Sequence().SetUpdate(true);
            _setSequence.Append(label.transform.DOScale(1, .15f).SetEase(Ease.OutBack));
            _setSequence.Join(labelCanvasGroup.DOFade(1, .15f));
        }
    }

    public void SetComplete(bool instant = false)
    {
        _completed = true;

        // Any running color tween is killed first, so two tweens never fight over the image color.
        // The label color changes without a tween.
        _colorTween?.Kill();
        
        if (instant)
            image.color = completeColor;
        else
            _colorTween = image.DOColor(completeColor, .3f).SetUpdate(true);
        
        label.color = labelCompleteColor;

        SetStrokeColor(ResultType.Hidden);
    }

    public void SetIncomplete(bool instant = false)
    {
        // Unlike SetComplete, this leaves the stroke as it is.
        _completed = false;
        
        _colorTween?.Kill();
        
        if (instant)
            image.color = normalColor;
        else
            _colorTween = image.DOColor(normalColor, .3f).SetUpdate(true);

        label.color = normalColorLabel;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // The completed look is reapplied instantly, and the label is reset in case OnDisable
        // killed the pop-in partway.
        if (_completed)
            SetComplete(true);
        
        labelCanvasGroup.alpha = 1;
        label.transform.localScale = Vector3.one;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        
        _setSequence?.Kill();
        // The color tween is completed rather than dropped, so the image ends on its target color.
        _colorTween?.Kill(true);
    }
    
    protected override StateButton.ButtonState ChangeState(StateButton.ButtonState state)
    {
        // A completed button always reports Clicked, so hovering or pressing does not change its
        // look.
        if (!_completed)
            return base.ChangeState(state);
        else
            return StateButton.ButtonState.Clicked;
    }

    public void SetStrokeColor(ResultType result)
    {
        // Outside story mode the stroke is always hidden.
        if (!SettingsService.Instance.StoryMode)
            result = ResultType.Hidden;
        
        switch (result)
        {
            case ResultType.Hidden:
                strokeImage.enabled = false;
                break;
            case ResultType.Incorrect:
                strokeImage.enabled = true;
                strokeImage.sprite = stripeyStrokeSprite;
                strokeImage.color = RedColor;
                break;
            case ResultType.Correct:
                strokeImage.enabled = true;
                strokeImage.sprite = strokeSprite;
                strokeImage.color = GreenColor;
                break;
        }
    }
}
