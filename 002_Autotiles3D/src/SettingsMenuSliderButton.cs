/*
 * A draggable knob on a ten-step track between offsetRectTransform and endRectTransform. A mouse
 * press while hovering starts a drag, and Update then follows the mouse x each frame and reports
 * the nearest step through OnDragged. Releasing the mouse or pressing any key ends the drag.
 * SetKnobPosition moves the knob to a step from outside, and the tweens ignore time scale, so they
 * play while time is stopped.
 */
using System;
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;

public class SettingsMenuSliderButton : BaseButton
{
    /// <summary>
    /// True from a mouse press on the knob until release or any key press; hover scaling is
    /// suppressed meanwhile.
    /// </summary>
    private bool _dragging;
    
    public RectTransform offsetRectTransform;
    public RectTransform endRectTransform;
    private float _minXPosition;
    
    /// <summary>
    /// Raised on every frame of a drag with a step index from 0 to 9, even when the step has not
    /// changed.
    /// </summary>
    public Action<int> OnDragged;
    private Tween _moveTween;
    private Sequence _scaleSequence;
    
    protected override void OnEnable()
    {
        base.OnEnable();

        // This is a static event, so it is removed in OnDisable to stop a disabled knob from
        // reacting to key presses.
        InputService.OnPressedAnyKey += StopDragging;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        _dragging = false;
        _moveTween?.Kill(true);
        _scaleSequence?.Kill(true);
        InputService.OnPressedAnyKey -= StopDragging;
        transform.localScale = Vector3.one;
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();

        // Keeps the 0.9 press scale during a drag instead of applying hover scales.
        if (_dragging)
        {
            return;
        }

        if (InputService.Instance.IsMousingMenus)
        {
            _scaleSequence?.Kill();
            _scaleSequence = DOTween.Sequence();
            _scaleSequence.SetUpdate(UpdateType.Normal, true);
            _scaleSequence.Append(transform.DOScale(1.2f, 0.1f).SetEase(Ease.OutSine));
        }
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();

        if (_dragging)
        {
            return;
        }
        
        if (InputService.Instance.IsMousingMenus)
        {
            _scaleSequence?.Kill();
            _scaleSequence = DOTween.Sequence();
            _scaleSequence.SetUpdate(UpdateType.Normal, true);
            _scaleSequence.Append(transform.DOScale(1f, 0.1f).SetEase(Ease.OutSine));
        }
    }

    protected override void Mouse0Down()
    {
        base.Mouse0Down();

        if (!IsMouseEntered)
        {
            return;
        }
        
        if (InputService.Instance.IsMousingMenus)
        {
            _dragging = true;
            
            // Stops any slide toward a step so the tween does not overwrite the dragged position.
            _moveTween?.Kill();
            _scaleSequence?.Kill();
            _scaleSequence = DOTween.Sequence();
            _scaleSequence.SetUpdate(UpdateType.Normal, true);
            _scaleSequence.Append(transform.DOScale(0.9f, 0.1f).SetEase(Ease.OutSine));
        }
    }

    protected override void Mouse0Up()
    {
        base.Mouse0Up();

        if (!_dragging)
        {
            return;
        }

        if (InputService.Instance.IsMousingMenus)
        {
            StopDragging();
        }
    }

    protected void Update()
    {
        if (!_dragging)
        {
            return;
        }
        
        float maxXPosition = endRectTransform.position.x;
        float min = offsetRectTransform.position.x;
        
        var pos = UnityEngine.InputSystem.Mouse.current.position.ReadValue();

        // The knob x follows the mouse but is clamped between the track start plus _minXPosition
        // and the track end.
        rectTransform.position = new Vector2(Mathf.Clamp(pos.x, _minXPosition + min, maxXPosition), rectTransform.position.y);
        OnDragged?.Invoke(ConvertPositionToIncrement());
    }

    private int ConvertPositionToIncrement()
    {
        float maxXPosition = endRectTransform.position.x;
        float min = offsetRectTransform.position.x;

        // Example: on a track from 100 to 280, a knob at 200 gives 100 / 180 * 9 = 5, which is
        // step 5.
        var pos = rectTransform.position.x - min;
        // Nine gaps between ten steps, as SetKnobPosition places them, so the nearest step is
        // taken and the end of the track is step 9.
        return Mathf.Clamp(Mathf.RoundToInt((pos / (maxXPosition - min)) * 9f), 0, 9);
    }

    public void KeyPressedAnimation()
    {
        // A quick dip to 0.9 and back over 0.1 s in total, played when the value steps.
        _scaleSequence?.Kill();
        _scaleSequence = DOTween.Sequence();
        _scaleSequence.Append(transform.DOScale(0.9f, 0.05f).SetEase(Ease.OutSine));
        _scaleSequence.Append(transform.DOScale(1f, 0.05f).SetEase(Ease.InSine));
        _scaleSequence.SetUpdate(UpdateType.Normal, true);
    }

    public void StopDragging()
    {
        if (_dragging)
        {
            _scaleSequence?.Kill();
            _scaleSequence = DOTween.Sequence();
            _scaleSequence.SetUpdate(UpdateType.Normal, true);
            // Returns to the 1.2 hover size if the mouse is still over the knob, otherwise to 1.
            _scaleSequence.Append(transform.DOScale(InputService.Instance.IsMousingMenus && IsMouseEntered ? 1.2f : 1f, 0.1f).SetEase(Ease.OutSine));
        }
        
       _dragging = false;
    }
    
    public void SetKnobPosition(int position, bool instant = false)
    {
        var max = endRectTransform.position.x;
        var min = offsetRectTransform.position.x;
        
        // Nine equal gaps: on a track from 100 to 280 each gap is 20, so step 3 lands at 160.
        var space = ((max - min) / 9f);

        _moveTween?.Kill();
        _moveTween = rectTransform.DOMoveX(min + (space * position), 0.1f).SetEase(Ease.InSine);
        _moveTween.SetUpdate(UpdateType.Normal, true);

        if (instant)
        {
            // Completing the tween at once turns the slide into a jump.
            _moveTween?.Kill(true);
        }
    }
}
