/*
 * Opens a laptop lid by rotating it on the local X axis when a valid body enters, and closes it
 * back to zero on exit, with open and close sounds. One shared tween field lets each move kill the
 * previous one.
 */
using DG.Tweening;
using UnityEngine;

public class OnEnterLaptopOpen : OnEnterTrigger
{
    public Transform door;

    private Tween _openTween;

    public bool VIPRoom;

    protected override bool OnEnter()
    {
        if (_openTween != null)
        {
            _openTween.Kill();
        }

        // The VIP room lid turns to -120 degrees and the default to +120, both over 0.5 s with an
        // OutBack overshoot.
        _openTween = door.DOLocalRotate(new Vector3(VIPRoom ? -120 : 120, 0, 0), 0.5f, RotateMode.Fast)
            .SetEase(Ease.OutBack);

        AudioService.Instance.PlaySound("audio_dd2_laptop_open", Vector3.zero);

        return base.OnEnter();
    }

    protected override void OnExit()
    {
        if (_openTween != null)
        {
            _openTween.Kill();
        }

        _openTween = door.DOLocalRotate(new Vector3(0, 0, 0), 0.5f, RotateMode.Fast)
            .SetEase(Ease.InBack);

        AudioService.Instance.PlaySound("audio_dd2_laptop_close", Vector3.zero);

        base.OnExit();
    }
}
