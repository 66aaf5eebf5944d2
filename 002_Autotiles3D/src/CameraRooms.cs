/*
 * Holds the list of camera rooms and which one is current, and finds which room contains a world
 * position. A Room's Rect x and y are its centre, and y is compared against world Z. Entering a
 * room by index or ID records the previous index and raises OnChangeRoom; CameraFollow reads
 * CurrentRoom for its bounds and size.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


[Serializable]
public class Room
{
    public Rect Dimensions;
    public string ID = "";
    public float CameraSize = 20;

    public Room(Room otherRoom)
    {
          // Only Dimensions is copied; ID and CameraSize keep their defaults.
          Dimensions = otherRoom.Dimensions;
    }

    /// <summary>
    /// Default room constructor
    /// </summary>
    public Room()
    {
    }

    public Room(string id, Rect dimensions, int camSize)
    {
        ID = id;
        Dimensions = dimensions;
        CameraSize = camSize;
    }
}

public class CameraRooms : MonoBehaviour
{
    public Room CurrentRoom
    {
        get
        {
            // Returns null for -1 (no room entered yet, or after ExitRoom) and for any
            // out-of-range index.
            if (CurrentRoomIndex < 0 || CurrentRoomIndex >= Rooms.Count)
            {
                return null;
            }

            return Rooms[CurrentRoomIndex];
        }
    }

    public int CurrentRoomIndex { get; private set; } = -1;
    public int PreviousRoomIndex { get; private set; } = -1;

    public List<Room> Rooms = new List<Room>();

    public float OriginalSize { get; private set; }

    public Action OnChangeRoom;

    private void Start()
    {
        // If no room was entered before Start, index 0 is selected; with an empty list CurrentRoom
        // still returns null.
        if (CurrentRoom == null)
        {
            CurrentRoomIndex = 0;
        }
    }

    public void AddRoom(string id, Vector2 position, Vector2 size, int camSize)
    {
        Rooms.Add(new Room(id, new Rect(position, size), camSize));
    }

    public void RemoveRoom(string id)
    {
        Rooms.Remove(Rooms.Find(x => x.ID == id));
    }

    public string ComputeCurrentRoom(Vector3 targetPos)
    {
        // Rooms are searched from the last down to index 1, so later rooms win where rooms
        // overlap. Index 0 is the fallback whatever its bounds.
        for (var i = Rooms.Count - 1; i > 0; i--)
        {
            Rect r = Rooms[i].Dimensions;

            float left = r.x - r.width / 2;
            float right = r.x + r.width / 2;

            float down = r.y - r.height / 2;
            float up = r.y + r.height / 2;

            if (targetPos.x >= left && targetPos.x <= right && targetPos.z >= down && targetPos.z <= up)
            {
                return Rooms[i].ID;
            }
        }

        if (Rooms.Count < 1)
        {
            return (null);
        }
        return (Rooms[0].ID);
    }

    public void EnterRoom(int roomIndex)
    {
        // Invalid indices throw, whereas unknown IDs in the overload below are only logged.
        if (roomIndex < 0 || roomIndex > Rooms.Count - 1)
        {
            throw new Exception("Can't find room with index: " + roomIndex);
        }

        // The previous index is overwritten even when re-entering the same room.
        PreviousRoomIndex = CurrentRoomIndex;
        CurrentRoomIndex = roomIndex;

        OnChangeRoom?.Invoke();
    }

    public void EnterRoom(string roomID)
    {
        int roomIndex = Rooms.FindIndex(room => room.ID == roomID);

        if (roomIndex < 0)
        {
            DebugService.Log("Can't find room with ID: " + roomID);
            return;
        }

        EnterRoom(roomIndex);
    }

    public void ExitRoom()
    {
        // PreviousRoomIndex is left unchanged and OnChangeRoom is not raised.
        CurrentRoomIndex = -1;
    }
}
