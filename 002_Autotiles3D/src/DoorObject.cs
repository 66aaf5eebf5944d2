using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A door the player talks to in order to go through it, to its area, position and camera room.
/// A locked door stays shut and plays its conversation instead.
/// </summary>
public class DoorObject : InteractObject, ISavable
{
    /// <summary>
    /// Registry of doors keyed by GameObject name, used for the area saves.
    /// </summary>
    public static Dictionary<string, DoorObject> savables = new Dictionary<string, DoorObject>();

    public bool Locked;

    /// <summary>
    /// Where the door leads. A zero position keeps the spot the area's scene gives the player, and
    /// room -1 leaves the camera in the room around the player.
    /// </summary>
    public InstanceArea area;
    public Vector3 position;
    public int room = -1;

    /// <summary>
    /// The swinging part; it opens by turning about its local Y axis and closes back to zero.
    /// </summary>
    public Transform door;
    public float openAngle = -90f;
    private Tween _doorTween;

    private void Awake()
    {
        _isDoor = true;

        if (!savables.ContainsKey(name))
        {
            savables.Add(name, this);
        }
    }

    private void OnDestroy()
    {
        if (savables.TryGetValue(name, out DoorObject registered) && registered == this)
        {
            savables.Remove(name);
        }
    }

    /// <summary>
    /// For a door that an OnEnterDoor zone walks the player through: the door itself takes no
    /// interaction.
    /// </summary>
    public void SetFakeDoor()
    {
        GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Talk goes through an unlocked door. Anything else, or a locked door, is handled like any
    /// object, which plays the door's conversation.
    /// </summary>
    public override bool DoAction(InteractType interactType = InteractType.Talk)
    {
        if (Locked || dontInterat || interactType != InteractType.Talk)
        {
            return base.DoAction(interactType);
        }

        InstanceService.ChangeInstance(area, position, room);
        OnDoAction?.Invoke();
        return true;
    }

    /// <summary>
    /// Goes through at once, without the fade, for a skipped cutscene.
    /// </summary>
    public void ChangeRoomInstantly()
    {
        InstanceService.ChangeInstance(area, position, room, false);
    }

    public void OpenDoorAnimation()
    {
        RotateDoor(openAngle);
    }

    public void CloseDoorAnimation()
    {
        RotateDoor(0f);
    }

    private void RotateDoor(float angle)
    {
        _doorTween?.Kill();
        _doorTween = door.DOLocalRotate(new Vector3(0f, angle, 0f), 0.45f);
    }

    public SaveData Save()
    {
        return new DoorSaveData(Locked);
    }

    public void Load(SaveData data)
    {
        Locked = ((DoorSaveData)data).Locked;
    }
}
