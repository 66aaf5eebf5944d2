using DG.Tweening;
using UnityEngine;

/// <summary>
/// Opens a suitcase or box lid on entry and closes it on exit, with sounds chosen by isScarfBox.
/// The lid collider is turned off while the lid is open.
/// </summary>
public class OnEnterSuitcaseOpen : OnEnterTrigger
{
    public Transform door;

    public BoxCollider lidCollider;

    private Tween _openTween;

    public bool isTobiSuitcase;

    public bool isScarfBox;

    public Vector3 customLidRotation;

    protected override bool OnEnter()
    {
        if (_openTween != null)
        {
            _openTween.Kill();
        }

        // A zero customLidRotation selects the built-in angles. This means an exact zero rotation
        // cannot be requested through this field.
        if (customLidRotation == Vector3.zero)
        {
            // The default lid turns -120 degrees on X. The isTobiSuitcase lid turns -120 on Z
            // instead.
            _openTween = door
                .DOLocalRotate(new Vector3(isTobiSuitcase ? 0 : -120, 0, (isTobiSuitcase ? -120 : 0)), 0.5f,
                    RotateMode.Fast)
                .SetEase(Ease.OutBack);
        }
        else
        {
            _openTween = door
                .DOLocalRotate(customLidRotation, 0.5f,
                    RotateMode.Fast)
                .SetEase(Ease.OutBack);
        }

        // The collider is turned off at once, not at the end of the tween, and only turned back on
        // in OnExit.
        lidCollider.enabled = false;

        AudioService.Instance.PlaySound(
            isScarfBox ? "audio_dd2_woodcase_open" : "audio_dd2_suitcase_open",
            Vector3.zero);

        return base.OnEnter();
    }

    protected override void OnExit()
    {
        if (_openTween != null)
        {
            _openTween.Kill();
        }

        // Closing takes 0.45 s with InOutSine, with no overshoot, unlike the 0.5 s OutBack
        // opening.
        _openTween = door.DOLocalRotate(new Vector3(0, 0, 0), 0.45f, RotateMode.Fast)
            .SetEase(Ease.InOutSine);

        AudioService.Instance.PlaySound(
            isScarfBox ? "audio_dd2_woodcase_close" : "audio_dd2_suitcase_close",
            Vector3.zero);

        lidCollider.enabled = true;

        base.OnExit();
    }
}
