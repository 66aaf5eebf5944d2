/*
 * Implements the settings menu's arrow controls. SettingsMenuArrowButton animates one arrow's
 * color and scale on hover, press and stepped input. SettingsMenuArrowListButton wires a left and
 * a right arrow to ChangeValue(-1 or +1) and hides whichever arrow sits at an end of the range.
 * SettingsMenuAutoplayButton ties that list to the autoplay-dialogue setting, reading it on enable
 * and writing it on every change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;

public class SettingsMenuArrowButton : BaseButton
{


    protected Tween _colorTween;
    protected Sequence _scaleSequence;

    public Color selectedColor;
    public Color unselectedColor;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _scaleSequence?.Kill(true);
        _colorTween?.Kill(true);
        // Completing the tweens and then forcing the unselected color and unit scale means the
        // arrow always reappears at rest.
        image.color = unselectedColor;
        transform.localScale = Vector3.one;
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();

        // The color is read before the old tween is completed, so the new blend starts from
        // whatever color was on screen (for example half faded) rather than jumping.
        var col = image.color;
        _colorTween?.Kill(true);
        _colorTween = DOVirtual.Float(0, 1, 0.25f, (f) => { image.color = Color.Lerp(col, selectedColor, f); });

        _scaleSequence?.Kill();
        _scaleSequence = DOTween.Sequence().Append(transform.DOScale(1.2f, 0.15f).SetEase(Ease.OutSine));
        _scaleSequence.SetUpdate(UpdateType.Normal, true);
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();


        var col = image.color;
        _colorTween?.Kill(true);
        _colorTween = DOVirtual.Float(0, 1, 0.25f, (f) => { image.color = Color.Lerp(col, unselectedColor, f); });
        _scaleSequence?.Kill();
        _scaleSequence = DOTween.Sequence().Append(transform.DOScale(1f, 0.11f).SetEase(Ease.OutSine));
        _scaleSequence.SetUpdate(UpdateType.Normal, true);
    }

    protected override void Mouse0Down()
    {
        base.Mouse0Down();
        if (IsMouseEntered && InputService.Instance.IsMousingMenus)
        {
            _scaleSequence?.Kill();
            _scaleSequence = DOTween.Sequence().Append(transform.DOScale(0.93f, 0.11f).SetEase(Ease.OutSine));
            _scaleSequence.SetUpdate(UpdateType.Normal, true);
        }
    }

    protected override void Mouse0Up()
    {
        base.Mouse0Up();
        if (IsMouseEntered && InputService.Instance.IsMousingMenus)
        {
            _scaleSequence?.Kill();
            _scaleSequence = DOTween.Sequence().Append(transform.DOScale(1.2f, 0.15f).SetEase(Ease.OutSine));
            _scaleSequence.SetUpdate(UpdateType.Normal, true);
        }
    }

    /// <summary>
    /// Full pop used when the value steps through UpdatePosition: 1.4, then 0.93, then 1, about
    /// 0.37 s in all, replacing any hover or press sequence.
    /// </summary>
    public void KeyPressedAnimation()
    {
        _scaleSequence?.Kill();
        _scaleSequence = DOTween.Sequence();
        _scaleSequence.Append(transform.DOScale(1.4f, 0.15f).SetEase(Ease.OutSine));
        _scaleSequence.Append(transform.DOScale(0.93f, 0.11f).SetEase(Ease.OutSine));
        _scaleSequence.Append(transform.DOScale(1f, 0.11f).SetEase(Ease.OutSine));
        _scaleSequence.SetUpdate(UpdateType.Normal, true);
    }
}

public class SettingsMenuArrowListButton : SettingsMenuListButton
{
    public SettingsMenuArrowButton leftArrow;
    public SettingsMenuArrowButton rightArrow;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        leftArrow.OnPressed += LeftArrowPressed;
        rightArrow.OnPressed += RightArrowPressed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        leftArrow.OnPressed -= LeftArrowPressed;
        rightArrow.OnPressed -= RightArrowPressed;
    }

    void LeftArrowPressed(BaseButton button)
    {
        ChangeValue(-1);
        CheckArrowsForEnable();
    }

    void RightArrowPressed(BaseButton button)
    {
        ChangeValue(1);
        CheckArrowsForEnable();
    }

    protected void CheckArrowsForEnable()
    {
        // An arrow is hidden at its own end of the range: with length 3, x 0 hides left, x 2 hides
        // right, and x 1 shows both.
        leftArrow.gameObject.SetActive(menu.GetPosition().x != 0);
        rightArrow.gameObject.SetActive(menu.GetPosition().x != menu.GetLength() - 1);
    }

    /// <summary>
    /// Only the sign of the difference matters: any request to the left steps -1 and any to the
    /// right steps +1, with the matching arrow animated. y is ignored and an equal x does nothing.
    /// Passing null is fine because the handlers never read their argument.
    /// </summary>
    protected override void UpdatePosition(Vector2Int position)
    {
        if (position.x < menu.GetPosition().x)
        {
            LeftArrowPressed(null);
            leftArrow.KeyPressedAnimation();
        }

        if (position.x > menu.GetPosition().x)
        {
            rightArrow.KeyPressedAnimation();
            RightArrowPressed(null);
        }
    }
}


public class SettingsMenuAutoplayButton : SettingsMenuArrowListButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
        // Seeds the list position from the saved setting, passing 1 when autoplay is on and -1
        // when off, then shows the matching on/off label and arrow state.
        menu.UpdateXPosition(SettingsService.Instance.AutoPlayDialogue ? 1 : -1);
        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);
        CheckArrowsForEnable();
    }

    protected override void ChangeValue(int change)
    {
        base.ChangeValue(change);
        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);
        // Position 0 counts as off and any other position as on.
        SettingsService.Instance.SetAutoPlay(menu.GetPosition().x == 0 ? false : true);
    }
}
