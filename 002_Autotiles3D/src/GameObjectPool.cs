using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fixed number of copies of one effect prefab, kept under PoolService. Each Spawn restarts the
/// oldest copy at the new place.
/// </summary>
[System.Serializable]
public class GameObjectPool
{
    public GameObject prefab;
    public int size = 10;

    private readonly List<GameObject> _objects = new List<GameObject>();
    private int _next;

    public GameObject Spawn(Vector3 position)
    {
        if (_objects.Count < size)
        {
            _objects.Add(Object.Instantiate(prefab, PoolService.Instance.transform));
        }

        GameObject spawned = _objects[_next];
        _next = (_next + 1) % size;

        // Switching it off and on again replays the effect from the start.
        spawned.SetActive(false);
        spawned.transform.position = position;
        spawned.SetActive(true);
        return spawned;
    }
}
