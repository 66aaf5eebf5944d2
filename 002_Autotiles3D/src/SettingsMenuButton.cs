/*
 * Gives settings entries their hover look: entering fades the image to selectedColor and bounces
 * the scale to 1.05, and leaving fades back and shrinks to 1. Both tweens are kept in protected
 * fields so subclasses can kill or replace them.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;

public class SettingsMenuButton : BaseButton
{
    public LocalizableTMPText valueText;
    protected Tween _colorTween;
    protected Tween _scaleTween;

    public Color selectedColor;
    public Color unselectedColor;
    
    protected override void OnEnable()
    {
        base.OnEnable();

        image.color = unselectedColor;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Completing the tweens and then resetting color and scale makes a re-enabled button start
        // unselected at normal size.
        _colorTween?.Kill(true);
        _scaleTween?.Kill(true);
        image.color = unselectedColor;
        transform.localScale = Vector3.one;
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();

        // The color is read before the running fade is completed, so the new fade starts from the
        // color on screen, not from the old target.
        var col = image.color;
        _colorTween?.Kill(true);
        _colorTween = DOVirtual.Float(0f, 1f, 0.25f, f => image.color = Color.Lerp(col, selectedColor, f)).SetUpdate(true);
        _scaleTween?.Kill();
        // Ease.OutBack with overshoot 4.5 swings past 1.05 before settling.
        _scaleTween = transform.DOScale(1.05f, 0.25f).SetEase(Ease.OutBack, 4.5f);
        _scaleTween.SetUpdate(UpdateType.Normal, true);
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();
        
        var col = image.color;
        _colorTween?.Kill(true);
        _colorTween = DOVirtual.Float(0f, 1f, 0.25f, f => image.color = Color.Lerp(col, unselectedColor, f)).SetUpdate(true);
            
        _scaleTween?.Kill();
        _scaleTween = transform.DOScale(1f, 0.11f).SetEase(Ease.OutSine);
        _scaleTween.SetUpdate(UpdateType.Normal, true);
    }
}
