/*
 * Snapshots the live state of NPCs, on-enter triggers, doors and pushable objects into one
 * dictionary per kind. Each dictionary uses the same string keys as the static registry it was
 * read from. The parameterless constructor reads those registries when it runs, calls Save on each
 * non-null entry and casts the result to the matching data type. The copy constructor builds a new
 * data object for each entry of another snapshot.
 */
using System.Collections.Generic;

[System.Serializable]
public class InstanceSave
{
    public Dictionary<string, NPCUnitData> npcSaves = new Dictionary<string, NPCUnitData>();
    public Dictionary<string, OnEnterData> onEnterSaves = new Dictionary<string, OnEnterData>();
    public Dictionary<string, DoorSaveData> doorSaves = new Dictionary<string, DoorSaveData>();
    public Dictionary<string, PushableUnitData> pushObjSaves = new Dictionary<string, PushableUnitData>();

    public InstanceSave()
    {
        foreach (var onEnter in OnEnterTrigger.savables)
        {
            // Null registry entries are skipped. A Save result of a different data type makes the
            // cast throw InvalidCastException.
            if (onEnter.Value != null)
                onEnterSaves.Add(onEnter.Key, (OnEnterData)onEnter.Value.Save());
        }

        foreach (var npc in NPCUnit.savableNPCs)
        {
            if (npc.Value != null)
                npcSaves.Add(npc.Key, (NPCUnitData)npc.Value.Save());
        }

        foreach (var door in DoorObject.savables)
        {
            if (door.Value != null)
                doorSaves.Add(door.Key, (DoorSaveData)door.Value.Save());
        }

        foreach (var pushable in PushableUnit.pushableObjs)
        {
            if (pushable.Value != null)
                pushObjSaves.Add(pushable.Key, (PushableUnitData)pushable.Value.Save());
        }

    }

    /// <summary>
    /// The NPC and on-enter dictionaries of the source must be non-null, because they are iterated
    /// without a check.
    /// </summary>
    public InstanceSave(InstanceSave copy)
    {
        foreach (var npcSave in copy.npcSaves)
        {
            npcSaves.Add(npcSave.Key, new NPCUnitData(npcSave.Value));
        }

        foreach (var onEnterSave in copy.onEnterSaves)
        {
            onEnterSaves.Add(onEnterSave.Key, new OnEnterData(onEnterSave.Value));
        }

        // If the source has a null door or pushable dictionary, the copy gets an empty one
        // instead.
        if (copy.doorSaves != null)
        {
            foreach (var doorSave in copy.doorSaves)
            {
                doorSaves.Add(doorSave.Key, new DoorSaveData(doorSave.Value));
            }
        }

        if (copy.pushObjSaves != null)
        {
            foreach (var pushSave in copy.pushObjSaves)
            {
                pushObjSaves.Add(pushSave.Key, new PushableUnitData(pushSave.Value));
            }
        }
    }
}
