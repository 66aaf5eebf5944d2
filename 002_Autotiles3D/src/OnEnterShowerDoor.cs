using DG.Tweening;
using UnityEngine;

/// <summary>
/// Swings a shower door open on entry and plays the open sound. A forward door also turns off its
/// collider, and the door object on the other side is hidden in either direction.
/// </summary>
public class OnEnterShowerDoor : OnEnterTrigger
{
    public bool IsForward = true;
    
    public Transform door;

    public BoxCollider doorCollider;

    private Sequence _openSequence;

    public GameObject otherSideDoor;
    
    protected override bool OnEnter()
    {
        if (IsForward)
        {
            doorCollider.enabled = false;
        }
        otherSideDoor.SetActive(false);

        if (_openSequence != null)
        {
            _openSequence.Kill();
        }

        _openSequence = DOTween.Sequence();

        // A forward opening turns to -127 degrees and a reverse one to 119, over 0.45 s, inside a
        // fresh sequence that replaces any killed one.
        _openSequence.Append(
            door.DOLocalRotate(new Vector3(0, IsForward ? -127 : 119, 0), 0.45f, RotateMode.Fast)
        );

        AudioService.Instance.PlaySound("audio_dd2_showerdoor_open", Vector3.zero);

        return base.OnEnter();
    }
}
