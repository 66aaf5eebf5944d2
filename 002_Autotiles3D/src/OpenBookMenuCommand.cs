/*
 * Stores Menu in the static SequenceTrigger.OpenMenu, shared by every trigger, at once whether
 * executed or skipped.
 */
using UnityEngine;

public class OpenBookMenuCommand : CustomCommand
{
    [Header("0 for deductions, 1 for suspects")]
    public int Menu;

    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        SequenceTrigger.OpenMenu = Menu;
    }
}
