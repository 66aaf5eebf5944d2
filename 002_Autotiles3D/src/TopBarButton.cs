/*
 * Animates one tab of a top bar. Hover, press and release scale baseObject, and hovering moves the
 * button to the end of its sibling list so it draws over its neighbours. TopBarMenu calls Chosen
 * and Unchosen as tabs switch. The _chosen flag they set decides whether the pointer leaving
 * shrinks the tab and sends it to the back, or keeps it enlarged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using IxviVex.InputSystem;
using DG.Tweening;

public class TopBarButton : BaseButton
{
    protected Tween _scaleTween;

    protected Tween _colorTween;

    public GameObject baseObject;

    public Color selectedColor;
    public Color unselectedColor;

    public LocalizableTMPText text;
    public Color selectedTextColor;
    public Color unselectedTextColor;

    protected bool _chosen;
    
    protected override void OnDisable()
    {
        base.OnDisable();
        _scaleTween?.Kill(true);
        _colorTween?.Kill(true);
        image.color = unselectedColor;
        transform.localScale = Vector3.one;
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();

        _scaleTween?.Kill();
        // OutBack with overshoot 4.5 makes the tab swell past 1.15 before it settles, a bouncier
        // pop than the sine ease used elsewhere.
        _scaleTween = baseObject.transform.DOScale(1.15f, 0.25f).SetEase(Ease.OutBack, 4.5f);
        _scaleTween.SetUpdate(UpdateType.Normal, true);

		rectTransform.SetAsLastSibling();
	}

    public override void OnPointerExited()
    {
        base.OnPointerExited();

        if (!_chosen)
        {
            _scaleTween?.Kill();
            _scaleTween = baseObject.transform.DOScale(1f, 0.11f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);

            // An unchosen tab drops to the front of the sibling list, which draws it beneath the
            // others, so a chosen tab stays on top.
            rectTransform.SetAsFirstSibling();
        }
        else
        {
            _scaleTween?.Kill();
            _scaleTween = baseObject.transform.DOScale(1.15f, 0.11f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);
        }
        
    }

    protected override void Mouse0Down()
    {
        base.Mouse0Down();
        if (IsMouseEntered && InputService.Instance.IsMousingMenus)
        {
            _scaleTween?.Kill();
            _scaleTween = baseObject.transform.DOScale(0.98f, 0.11f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);
        }
    }

    protected override void Mouse0Up()
    {
        base.Mouse0Up();
        if (IsMouseEntered && InputService.Instance.IsMousingMenus)
        {
            _scaleTween?.Kill();
            _scaleTween = baseObject.transform.DOScale(1.15f, 0.15f).SetEase(Ease.OutSine);
            _scaleTween.SetUpdate(UpdateType.Normal, true);
        }
    }

    public virtual void Chosen()
    {
        _chosen = true;

        var col = image.color;
        _colorTween?.Kill(true);
        // The color and scale tweens here ignore Time.timeScale, so a tab switch animates even
        // while the game is paused.
        _colorTween = DOVirtual.Float(0, 1, 0.25f, (f) => { image.color = Color.Lerp(col, selectedColor, f); }).SetUpdate(true);
		_scaleTween?.Kill();
		_scaleTween = baseObject.transform.DOScale(1.15f, 0.25f).SetEase(Ease.OutBack, 4.5f);
		_scaleTween.SetUpdate(UpdateType.Normal, true);
		// The move to the end waits two unscaled frame deltas, about 0.033 s at 60 fps. This lets
		// sibling moves that other tabs make in the current frame, such as a hovered tab calling
		// SetAsLastSibling, happen first.
		DOVirtual.DelayedCall(Time.unscaledDeltaTime * 2, () => 
        {
            rectTransform.SetAsLastSibling();
        }, true);

        // The text color changes instantly rather than being tweened; tabs without text skip this
        // step.
        if (text != null)
            text.GetText().color = selectedTextColor;
	}

    public virtual void Unchosen()
    {
        _chosen = false;

        var col = image.color;
        _colorTween?.Kill(true);
        _colorTween = DOVirtual.Float(0, 1, 0.25f, (f) => { image.color = Color.Lerp(col, unselectedColor, f); }).SetUpdate(true);
        _scaleTween?.Kill();
		_scaleTween = baseObject.transform.DOScale(1f, 0.11f).SetEase(Ease.OutSine);
		_scaleTween.SetUpdate(UpdateType.Normal, true);

		if (text != null)
			text.GetText().color = unselectedTextColor;
	}
}
