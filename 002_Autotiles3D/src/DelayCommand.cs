/*
 * Pads the command's sequence with a pause of DelayLength seconds, 1 by default.
 */
using DG.Tweening;
using UnityEngine;

public class DelayCommand : SequenceCommand
{
    public float DelayLength = 1f;
    
    public override Sequence Execute()
    {
        return base.Execute().AppendInterval(DelayLength);
    }
}
