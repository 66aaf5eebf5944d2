/*
 * Base for sequence steps: Execute hands back a fresh empty DOTween Sequence for subclasses to
 * append to and clears the finished-early flag, which FinishEarly sets.
 */
using DG.Tweening;
using UnityEngine;

public class SequenceCommand : MonoBehaviour
{
    private SequenceTrigger _trigger;

    protected bool _finishedEarlyOnce;

    public SequenceTrigger Trigger
    {
        get
        {
            // The trigger is looked up once on this GameObject or a parent and then cached;
            // SetTrigger overrides it.
            if (_trigger == null)
            {
                _trigger = GetComponentInParent<SequenceTrigger>();
            }
            return _trigger;
        }
    }

    public virtual Sequence Execute()
    {
        Sequence s = DOTween.Sequence();
        _finishedEarlyOnce = false;
        return s;
    }

    public void SetTrigger(SequenceTrigger trigger)
    {
        _trigger = trigger;
    }

    public virtual void FinishEarly()
    {
        _finishedEarlyOnce = true;
    }
}
