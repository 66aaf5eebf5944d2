using UnityEngine;

/// <summary>
/// A sound asset: the FMOD event it plays.
/// </summary>
public class AudioClipSO : ScriptableObject
{
    public string eventPath;
}
