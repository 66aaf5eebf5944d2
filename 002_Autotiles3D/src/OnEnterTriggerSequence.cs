using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Starts a SequenceTrigger on entry, and every entry counts as fired.
/// </summary>
public class OnEnterTriggerSequence : OnEnterTrigger
{
    public SequenceTrigger sequence;

    public bool overridePlay;

    protected override bool OnEnter()
    {
        base.OnEnter();
        if (overridePlay)
        {
            // overridePlay turns the component on directly. Otherwise TriggerService starts the
            // sequence by the GameObject's name.
            sequence.enabled = true;
        }
        else
        {
            TriggerService.PlayTrigger(sequence.name);
        }
        
        return true;
    }
}
