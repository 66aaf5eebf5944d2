/*
 * Adds hover and press feedback to a menu button. Entering shows the highlight image, blends the
 * text toward the selected colour and pops the scale to 1.05, and exiting reverses both. A press,
 * from the mouse or the accept input, squashes the button to 0.98, and a release springs it back
 * to 1.05, but only while the button is entered. The tweens ignore time scale, and each new tween
 * kills the one held in the same field, so at most one scale tween and one colour tween run at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;

public class MainMenuButton : BaseButton
{
    protected Tween _scaleTween;
    protected Tween _colorTween;
    public Color selectedTextColor;
    public Color unselectedTextColor;
    public TextMeshProUGUI text;

    /// <summary>
    /// When true, disabling leaves the highlight, text colour and scale as they were instead of
    /// resetting them.
    /// </summary>
    public bool onMainMenu;

    protected override void OnDisable()
    {
        base.OnDisable();
        // Kill(true) completes the tweens first, so their end values land before the reset below.
        _scaleTween?.Kill(true);
        _colorTween?.Kill(true);

        if (onMainMenu)
            return;
        image.enabled = false;
        text.color = unselectedTextColor;
        transform.localScale = Vector3.one;
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();
        image.enabled = true;
        // Captures the current colour so the blend starts from wherever an interrupted exit tween
        // left it.
        var col = text.color;
        _colorTween?.Kill(true);
        _colorTween = DOVirtual.Float(0, 1, 0.25f, f => text.color = Color.Lerp(col, selectedTextColor, f)).SetUpdate(true);

        _scaleTween?.Kill();
        _scaleTween = transform.DOScale(1.05f, .25f).SetEase(Ease.OutBack, 4.5f);
        _scaleTween.SetUpdate(UpdateType.Normal, true);
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();
        image.enabled = false;
        var col = text.color;
        _colorTween?.Kill(true);
        _colorTween = DOVirtual.Float(0, 1, 0.25f, f => text.color = Color.Lerp(col, unselectedTextColor, f)).SetUpdate(true);

        _scaleTween?.Kill();
        _scaleTween = transform.DOScale(1f, .11f).SetEase(Ease.OutSine);
        _scaleTween.SetUpdate(UpdateType.Normal, true);
    }

    protected override void Mouse0Down()
    {
        base.Mouse0Down();
        // Mouse presses count only while menus are being mouse-driven and the pointer is over this
        // button.
        if (InputService.Instance.IsMousingMenus && IsMouseEntered)
            Down();
    }

    protected override void Mouse0Up()
    {
        base.Mouse0Up();
        if (InputService.Instance.IsMousingMenus && IsMouseEntered)
            Up();
    }

    protected override void AcceptDown()
    {
        Down();
    }
    
    protected override void AcceptUp()
    {
        Up();
    }

    void Up()
    {
        if (IsEntered)
        {
            _scaleTween?.Kill();
            _scaleTween = transform.DOScale(1.05f, .15f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);
        }
    }

    void Down()
    {
        if (IsEntered)
        {
            _scaleTween?.Kill();
            _scaleTween = transform.DOScale(.98f, .11f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);
        }
    }

    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        AudioService.Instance.PlaySound("audio_ui_general_select", new Vector3());
    }
}
