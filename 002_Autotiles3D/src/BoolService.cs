using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The story flags ("b_" names, a StateBool asset's name) and the conditions ("c_" names, a
/// StateCheck asset's name). Flags never set read as false.
/// </summary>
public static class BoolService
{
    private static Dictionary<string, bool> _bools = new Dictionary<string, bool>();

    public static bool CheckBool(string name)
    {
        return _bools.TryGetValue(name, out bool value) && value;
    }

    public static void SetBool(string name, bool value)
    {
        _bools[name] = value;
    }

    /// <summary>
    /// Evaluates the StateCheck asset of that name, from the Resources folder "States".
    /// </summary>
    public static bool CheckCondition(string name)
    {
        StateCheck check = Resources.LoadAll("States", typeof(StateCheck)).Cast<StateCheck>().First(x => x.name == name);
        return check.Output();
    }

    public static List<StateBoolData> Save()
    {
        return _bools.Select(x => new StateBoolData(x.Key, x.Value)).ToList();
    }

    /// <summary>
    /// Replaces every flag with the saved ones.
    /// </summary>
    public static void Load(List<StateBoolData> bools)
    {
        _bools.Clear();
        foreach (StateBoolData data in bools)
        {
            _bools[data.name] = data.value;
        }
    }
}
