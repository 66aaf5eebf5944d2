/*
 * Swings the door open on Execute with a half-second local rotation to -135 degrees on Y, using
 * the overshooting OutBack ease, and plays a door sound.
 */
using DG.Tweening;
using UnityEngine;

public class BrokenToiletDoorOpenCommand : CustomCommand
{
    public Transform door;
    private Tween _openTween;

    public override void Execute()
    {
        // Killing the previous tween stops repeated runs from stacking rotations.
        _openTween?.Kill();
        _openTween = door.DOLocalRotate(new Vector3(0f, -135f, 0f), 0.5f).SetEase(Ease.OutBack);
        AudioService.Instance.PlaySound("audio_door_fridge_open");
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
    }
}
