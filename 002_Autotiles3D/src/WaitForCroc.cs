/*
 * Holds a sequence until the croc unit ends its path or two seconds pass. It then ends the trigger
 * of this GameObject's SequenceCommand 0.15 seconds later. If the croc is not on a path, only that
 * delay applies.
 */
using DG.Tweening;

public class WaitForCroc : CustomCommand
{
    private Tween _waitTween;

    public override void Execute()
    {
        _waitTween?.Kill();

        if (CrocUnit.Instance.OnPath)
        {
            _waitTween = DOVirtual.DelayedCall(2f, delegate
            {
                FinishPath();
            });
            CrocUnit.Instance.OnFinishPath += FinishPath;
        }
        else
        {
            FinishPath();
        }
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        FinishPath();
    }

    private void FinishPath()
    {
        _waitTween?.Kill();
        CrocUnit.Instance.OnFinishPath -= FinishPath;

        SequenceCommand command = GetComponent<SequenceCommand>();
        // Reusing _waitTween means a second FinishPath call, such as from skipping, cancels the
        // pending end and restarts the 0.15-second delay.
        _waitTween = DOVirtual.DelayedCall(0.15f, delegate
        {
            command.Trigger.End();
        });
    }
}
