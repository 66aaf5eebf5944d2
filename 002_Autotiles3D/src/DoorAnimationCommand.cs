/*
 * Plays the door's open or close animation with its matching sound, chosen by Open; Execute goes
 * straight to FinishEarly, so running and skipping act alike.
 */
using UnityEngine;
using DG.Tweening;

public class DoorAnimationCommand : CustomCommand
{
    public DoorObject door;
    public bool Open = false;
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly() 
    {
        base.FinishEarly();
        if(Open)
        {
            AudioService.Instance.PlaySound("audio_dd2_freddy_door_open");
            door.OpenDoorAnimation();
        }
        else
        {
            AudioService.Instance.PlaySound("audio_dd2_freddy_door_close");
            door.CloseDoorAnimation();
        }
    }
}
