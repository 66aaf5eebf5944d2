using UnityEngine;

/// <summary>
/// A condition on the game's state, evaluated by Output. Kinds of check derive from it; the base
/// has no condition and passes, as a missing check does.
/// </summary>
public class StateCheck : ScriptableObject
{
    public virtual bool Output()
    {
        return true;
    }
}
