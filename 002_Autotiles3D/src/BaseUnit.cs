/*
 * A unit whose saved state is only its local position: Save wraps it in a BaseUnitData and Load
 * casts the data back and writes it.
 */
using System.Collections.Generic;
using IxviVex.InputSystem;
using UnityEngine;

public class BaseUnit : GameplayInput, ISavable
{
    public Transform dialogueAnchor;
    public static Dictionary<string, BaseUnit> savableUnits = new Dictionary<string, BaseUnit>();

    public virtual SaveData Save()
    {
        // The local position, as Load writes it back.
        return new BaseUnitData(transform.localPosition);
    }

    public virtual void Load(SaveData data)
    {
        // The cast throws if given any SaveData that is not a BaseUnitData.
        BaseUnitData posData = (BaseUnitData) data;
        transform.localPosition = posData.Position;
    }
}

[System.Serializable]
public class BaseUnitData : SaveData
{
    public Vector3 Position;

    public BaseUnitData(Vector3 position)
    {
        Position = position;
    }

    /// <summary>
    /// Vector3 is a struct, so the copy shares no state with the source.
    /// </summary>
    public BaseUnitData(BaseUnitData copy)
    {
        Position = copy.Position;
    }
}
