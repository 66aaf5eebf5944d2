using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using IxviVex.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;

/// <summary>
/// Link button to the demo menu.
/// Applies visual effects on hover.
/// </summary>
public class MenuAltGameButton : DemoMenuLinkButton
{
    /// <summary>
    /// Sequence for logo state change.
    /// </summary>
    //Sequence
    private Sequence _logoSequence;
    
    /// <summary>
    /// Transform of the logo.
    /// </summary>
    public Transform logoTransform;
    
    /// <summary>
    /// Transform of the duck logo.
    /// </summary>
    public Transform duckTransform;
    
    /// <summary>
    /// Image component of the background.
    /// </summary>
    public Image buttonBG;

    /// <summary>
    /// Unity function, empty for enabled toggle.
    /// </summary>
    private void Start()
    {
        
    }
    
    /// <summary>
    /// On disable, kill sequence.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        // Completes the tween rather than just stopping it, so the logo is not left at a middle
        // scale when the button is hidden.
        _logoSequence?.Kill(true);
    }

    /// <inheritdoc/>
    public override void OnPointerEntered()
    {
        base.OnPointerEntered();
        _logoSequence?.Kill();
        // Uses unscaled time, so the hover still animates while the game is paused.
        _logoSequence = DOTween.Sequence().SetUpdate(UpdateType.Normal, true);
        _logoSequence.Append(logoTransform.DOScale(1.08f, 0.11f).SetEase(Ease.OutSine));
        // The duck eases over 0.38 seconds against the logo's 0.11 seconds, so it trails behind
        // the logo. Exit uses 0.54 against 0.15 seconds.
        _logoSequence.Join(duckTransform.DOScale(1.08f, 0.38f).SetEase(Ease.OutSine));
        buttonBG.enabled = true;
    }

    /// <inheritdoc/>
    public override void OnPointerExited()
    {
        base.OnPointerExited();
        _logoSequence?.Kill();
        _logoSequence = DOTween.Sequence().SetUpdate(UpdateType.Normal, true);
        _logoSequence.Append(logoTransform.DOScale(1f, 0.15f).SetEase(Ease.OutSine));
        _logoSequence.Join(duckTransform.DOScale(1f, 0.54f).SetEase(Ease.OutSine));
        buttonBG.enabled = false;
    }
}
