using UnityEngine;

/// <summary>
/// Debug output of the game's services.
/// </summary>
public static class DebugService
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
