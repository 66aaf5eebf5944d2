/*
 * Swings a door open on its local Y axis when a valid body enters the trigger and closes it on
 * exit, with matching sounds. A single tween field is shared by the open and close moves, so each
 * one kills the last before starting.
 */
using DG.Tweening;
using UnityEngine;

public class OnEnterFridgeDoor : OnEnterTrigger
{
    public Transform door;

    private Tween _openTween;

    public bool IsToiletDoor;

    public BoxCollider doorCollider;

    protected override bool OnEnter()
    {
        // Killing the running swing stops open and close from fighting over the rotation when the
        // player steps in and out quickly.
        if (_openTween != null)
        {
            _openTween.Kill();
        }

        // A toilet door turns to -135 degrees and the default door to 140.6, over 0.5 s. OutBack
        // overshoots slightly before settling.
        _openTween = door.DOLocalRotate(new Vector3(0, IsToiletDoor ? -135 : 140.6f, 0), 0.5f, RotateMode.Fast)
            .SetEase(Ease.OutBack);

        if (doorCollider != null)
        {
            // The collider stays off while the door moves and comes back on in OnComplete. A swing
            // killed early does not fire its callback, but the new swing re-enables the collider
            // when it ends.
            doorCollider.enabled = false;
            _openTween.OnComplete(() => { doorCollider.enabled = true; });
        }

        AudioService.Instance.PlaySound(IsToiletDoor ? "audio_dd2_toiletdoor_open" : "audio_door_fridge_open",
            Vector3.zero);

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

        if (doorCollider != null)
        {
            doorCollider.enabled = false;
            _openTween.OnComplete(() => { doorCollider.enabled = true; });
        }

        AudioService.Instance.PlaySound(IsToiletDoor ? "audio_dd2_toiletdoor_close" : "audio_door_fridge_close",
            Vector3.zero);

        base.OnExit();
    }
}
