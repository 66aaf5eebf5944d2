/*
 * Turns a DoorObject into a door you walk through. Start marks it fake, and entering the trigger
 * fires the door's Talk action and returns true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OnEnterDoor : OnEnterTrigger
{
    public DoorObject door;

    private void Start()
    {
        door.SetFakeDoor();
    }

    protected override bool OnEnter()
    {
        base.OnEnter();

        door.DoAction(InteractObject.InteractType.Talk);

        return true;
    }
}
