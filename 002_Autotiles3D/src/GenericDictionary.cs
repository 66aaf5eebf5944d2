using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dictionary Unity can serialize, as a list of keys and a list of values. It keeps the order
/// entries were added in, so enumerating it gives the first entry first.
/// </summary>
[System.Serializable]
public class GenericDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
{
    [SerializeField] private List<TKey> keys = new List<TKey>();
    [SerializeField] private List<TValue> values = new List<TValue>();

    public TValue this[TKey key]
    {
        get
        {
            int index = keys.IndexOf(key);
            if (index == -1)
            {
                throw new KeyNotFoundException("The key '" + key + "' is not in the dictionary.");
            }

            return values[index];
        }
    }

    public IEnumerable<TValue> Values => values;

    public void Add(TKey key, TValue value)
    {
        if (keys.Contains(key))
        {
            throw new System.ArgumentException("The key '" + key + "' is already in the dictionary.");
        }

        keys.Add(key);
        values.Add(value);
    }

    public bool ContainsKey(TKey key)
    {
        return keys.Contains(key);
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        for (int i = 0; i < keys.Count; i++)
        {
            yield return new KeyValuePair<TKey, TValue>(keys[i], values[i]);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
