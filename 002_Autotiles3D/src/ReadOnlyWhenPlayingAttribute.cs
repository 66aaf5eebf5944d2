using UnityEngine;

/// <summary>
/// Shows a field read-only in the inspector while the game is playing.
/// </summary>
public class ReadOnlyWhenPlayingAttribute : PropertyAttribute
{
}
