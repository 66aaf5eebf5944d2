/*
 * Pushable object that, when PushAnimation is called, tweens itself over 0.3 seconds to a set
 * local end position and rotation instead of being moved by physics. On completion it releases the
 * listed rigidbodies with an explosion force, and a bin raises the static OnPushedOver event
 * unless the current instance is named DuckApartment.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class ScriptedPushUnit : PushableUnit
{
    public CharacterAnimator.FloorType floorType;
    public Vector3 endPosition;
    public Vector3 endRotation;
    Sequence _pushSequence;
    public List<Rigidbody> rigidbodiesOnComplete;
    public static Action OnPushedOver;
    public bool outsideBin = false;
    public bool isBin = true;
    
    protected override void OnDisable()
    {
        // Kill(true) completes the tween, so disabling mid-push snaps the object to its end pose
        // and runs the completion callback.
        _pushSequence?.Kill(true);
        base.OnDisable();
    }

    public void PushAnimation()
    {
        if (isBin)
        {
            AudioService.Instance.PlaySound("audio_bin_fall", Vector3.zero);
        }
        else
        {
            AudioService.Instance.PlaySound("audio_penholder_fall", Vector3.zero);
        }
        // A push that is still running is stopped where it is, and the new tween starts from the
        // current pose.
        _pushSequence?.Kill();
        _pushSequence = DOTween.Sequence();
        _pushSequence.Append(transform.DOLocalMove(endPosition, .3f).SetEase(Ease.InSine));
        _pushSequence.Join(transform.DOLocalRotate(endRotation, .3f).SetEase(Ease.InSine));
        _pushSequence.OnComplete(() =>
        {
            foreach (Rigidbody otherRigidbody in rigidbodiesOnComplete)
            {
                otherRigidbody.isKinematic = false;
                // The force and radius are both 100 for an outside bin and 1 otherwise. Each force
                // is centred on the body's own position.
                otherRigidbody.AddExplosionForce(outsideBin ? 100 : 1, otherRigidbody.transform.position, outsideBin ? 100 : 1);
            }

            if (isBin)
            {
                if (InstanceService.CurrentInstance.name != "DuckApartment")
                    OnPushedOver?.Invoke();
            }
        });
    }
}
