using UnityEngine;

/// <summary>
/// A story flag; the asset's name is the flag's name in BoolService.
/// </summary>
public class StateBool : ScriptableObject
{
}
