using UnityEngine;

/// <summary>
/// Frame times for the game's own movement. The game pauses by stopping Unity's time scale.
/// </summary>
public static class TimeService
{
    /// <summary>
    /// Game time of this frame; 0 while the game is paused.
    /// </summary>
    public static float DeltaTime()
    {
        return Time.deltaTime;
    }

    /// <summary>
    /// Frame time for the camera. Like the camera's follow speed it ignores the time scale, so
    /// camera moves and shakes finish even while the game is paused.
    /// </summary>
    public static float PCDeltaTime()
    {
        return Time.unscaledDeltaTime;
    }
}
