/*
 * Animates a bus door with DOTween as the trigger is entered and left. Opening slides the door out
 * along local Z and then up along Y. Closing runs the same two moves in reverse order. Each
 * direction plays its sound.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class OnEnterBusDoor : OnEnterTrigger
{
    public Transform door;
    private Sequence _openSequence;

    protected override bool OnEnter()
    {
        // Killing the running sequence first stops an opening and a closing tween from fighting
        // over the same transform when the player steps in and out quickly.
        _openSequence?.Kill();
        _openSequence = DOTween.Sequence();

        _openSequence.Append(door.DOLocalMoveZ(1.05f, 0.1f));
        _openSequence.Append(door.DOLocalMoveY(1.5f, 0.3f));
        AudioService.Instance.PlaySound("audio_door_bus_open");

        return base.OnEnter();
    }

    protected override void OnExit()
    {
        _openSequence?.Kill();
        _openSequence = DOTween.Sequence();

        _openSequence.Append(door.DOLocalMoveY(0.846f, 0.3f));
        _openSequence.Append(door.DOLocalMoveZ(0.984f, 0.1f));
        AudioService.Instance.PlaySound("audio_door_bus_close");

        base.OnExit();
    }
}
