/// <summary>
/// On entering the trigger, switches the camera to the room named by RoomID and always reports the
/// enter as handled.
/// </summary>
public class OnEnterChangeRoom : OnEnterTrigger
{
    public string RoomID;

    protected override bool OnEnter()
    {
        base.OnEnter();
        CameraFollow.Instance.ChangeRoom(RoomID, false);
        return true;
    }
}
