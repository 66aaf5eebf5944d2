/*
 * Sets a named BoolService flag to newValue, from a zero-delay call on the sequence or at once
 * when the command is finished early.
 */
using DG.Tweening;

public class ChangeBoolCommand : SequenceCommand
{
    public StateBool stateBool;

    public bool newValue;
    
    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0, () =>
        {
            BoolService.SetBool(stateBool.name, newValue);
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        
        BoolService.SetBool(stateBool.name, newValue);
    }
}
