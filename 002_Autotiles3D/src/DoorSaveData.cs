/// <summary>
/// A door's saved state: whether it is locked.
/// </summary>
[System.Serializable]
public class DoorSaveData : SaveData
{
    public bool Locked;

    public DoorSaveData(bool locked)
    {
        Locked = locked;
    }

    public DoorSaveData(DoorSaveData copy)
    {
        Locked = copy.Locked;
    }
}
