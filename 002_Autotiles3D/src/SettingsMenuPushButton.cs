/*
 * Adds a press effect: with the mouse over the button in mouse mode, pressing shrinks it to 0.98
 * and releasing returns it to the 1.05 hover scale.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;

public class SettingsMenuPushButton : SettingsMenuButton
{
    protected override void OnDisable()
    {
        base.OnDisable();

        _scaleTween?.Kill(true);
    }

    protected override void Mouse0Down()
    {
        base.Mouse0Down();

        if (IsMouseEntered && InputService.Instance.IsMousingMenus)
        {
            // The tween is killed without completing, so the press starts from the current scale
            // instead of jumping.
            _scaleTween?.Kill();
            _scaleTween = rectTransform.DOScale(0.98f, 0.11f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);
        }
    }

    protected override void Mouse0Up()
    {
        base.Mouse0Up();

        if (IsMouseEntered && InputService.Instance.IsMousingMenus)
        {
            _scaleTween?.Kill();
            _scaleTween = rectTransform.DOScale(1.05f, 0.15f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);
        }
    }
}
