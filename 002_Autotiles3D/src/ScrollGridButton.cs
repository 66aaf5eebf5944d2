/*
 * Gives a grid button a scale response on scaleTransform: hovering grows it to 1.085, leaving
 * shrinks it to 1, pressing squashes it to 0.93 and releasing returns it to the hover size. Each
 * handler kills the previous tween first, so only one scale animation runs at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using IxviVex.InputSystem;
using DG.Tweening;

public class ScrollGridButton : BaseButton
{
    public RectTransform scaleTransform;

    protected Tween _scaleTween;

    protected Tween _colorTween;

    protected override void OnDisable()
    {
        base.OnDisable();
        // Kill(true) completes the tweens before the scale is forced back to one, so a re-enabled
        // button never starts mid-animation.
        _scaleTween?.Kill(true);
        _colorTween?.Kill(true);
        scaleTransform.localScale = Vector3.one;
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();

        _scaleTween?.Kill();
        _scaleTween = scaleTransform.DOScale(1.085f, 0.25f);
        // Runs in the normal update but ignores Time.timeScale, so the effect still plays while
        // the game is paused.
        _scaleTween.SetUpdate(UpdateType.Normal, true);
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();

        _scaleTween?.Kill();
        _scaleTween = scaleTransform.DOScale(1f, 0.11f).SetEase(Ease.OutSine);
        _scaleTween.SetUpdate(UpdateType.Normal, true);
    }

    protected override void Mouse0Down()
    {
        base.Mouse0Down();
        // Reacts only while the pointer is over this button and the input service reports menu
        // mousing, so presses elsewhere leave the scale alone.
        if (IsMouseEntered && InputService.Instance.IsMousingMenus)
        {
            _scaleTween?.Kill();
            _scaleTween = scaleTransform.DOScale(0.93f, 0.11f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);
        }
    }

    protected override void Mouse0Up()
    {
        base.Mouse0Up();
        if (IsMouseEntered && InputService.Instance.IsMousingMenus)
        {
            _scaleTween?.Kill();
            _scaleTween = scaleTransform.DOScale(1.085f, 0.15f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);
        }
    }
}
