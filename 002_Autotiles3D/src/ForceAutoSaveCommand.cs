/*
 * Forces InstanceService's auto-save check. The appended zero-delay call routes through
 * FinishEarly, so playing the step and skipping it both save.
 */
using DG.Tweening;

public class ForceAutoSaveCommand : SequenceCommand
{
    public override DG.Tweening.Sequence Execute()
    {
        return base.Execute().Append(DG.Tweening.DOVirtual.DelayedCall(0, () =>
        {
            FinishEarly();
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        
        AutoSave();
    }
    
    private void AutoSave()
    {
        InstanceService.CheckForAutoSave(true);
    }
}
