/*
 * Sets the door's Locked flag to locked when the step plays, and at once when skipped.
 */
using DG.Tweening;

public class UnlockDoorCommand : SequenceCommand
{
    public DoorObject door;
    public bool locked;

    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            door.Locked = locked;
        }));
	}

	public override void FinishEarly()
	{
        base.FinishEarly();
        door.Locked = locked;
	}
}
