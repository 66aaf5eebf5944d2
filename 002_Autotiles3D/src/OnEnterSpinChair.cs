using DG.Tweening;
using UnityEngine;

/// <summary>
/// Spins a chair or carousel on entry by adding angleToAdd to its current local rotation, with a
/// push sound.
/// </summary>
public class OnEnterSpinChair : OnEnterTrigger
{
    public Transform chair;

    private Tween _spinTween;

    public Vector3 angleToAdd;

    public bool Carousel;

    protected override bool OnEnter()
    {
        if (_spinTween != null)
        {
            _spinTween.Kill();
        }

        AudioService.Instance.PlaySound(Carousel ? "audio_dd2_carousel_push" : "audio_chair_spin", Vector3.zero);

        // LocalAxisAdd makes the rotation relative, so each entry spins further. A carousel eases
        // out over 12 s and a chair over 2.2 s.
        _spinTween = chair.DORotate(angleToAdd, Carousel ? 12 : 2.2f, RotateMode.LocalAxisAdd).SetEase(Ease.OutExpo);

        return base.OnEnter();
    }
}
