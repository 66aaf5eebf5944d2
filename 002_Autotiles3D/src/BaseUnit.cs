using System.Collections.Generic;
using IxviVex.InputSystem;
using UnityEngine;

public class BaseUnit : GameplayInput, ISavable
{
    public Transform dialogueAnchor;
    /// <summary>
    /// Shared by every unit, and static, so entries outlive scene changes.
    /// </summary>
    public static Dictionary<string, BaseUnit> savableUnits = new Dictionary<string, BaseUnit>();

    public virtual SaveData Save()
    {
        // Saves the world position but Load writes localPosition; the two agree only when the unit
        // has no parent offset.
        return new BaseUnitData(transform.position);
    }

    public virtual void Load(SaveData data)
    {
        // The cast throws if the data is not a BaseUnitData.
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

    public BaseUnitData(BaseUnitData copy)
    {
        Position = copy.Position;
    }
}
