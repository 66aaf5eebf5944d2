/*
 * Sends the player through a door by running the door's Talk action during the sequence, or by
 * changing room at once when the step is skipped.
 */
using DG.Tweening;

public class EnterDoorCommand : SequenceCommand
{
    public DoorObject door;
    
    public override DG.Tweening.Sequence Execute()
    {
        return base.Execute().Append(DG.Tweening.DOVirtual.DelayedCall(0, () =>
        {
            door.DoAction(InteractObject.InteractType.Talk);
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        
        door.ChangeRoomInstantly();
    }
}
