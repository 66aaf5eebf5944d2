/*
 * Turns the unit to facingDirection when the step plays, and at once when skipped, so the end
 * state matches.
 */
using DG.Tweening;

public class SetFacingDirectionCommand : SequenceCommand
{
    public MovingUnit unit;

    public MovingUnit.FacingDirection facingDirection;

    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            unit.SetFacingDirection(facingDirection);
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        unit.SetFacingDirection(facingDirection);
    }
}
