using UnityEngine;

/// <summary>
/// A sound asset: the FMOD event it plays.
/// </summary>
[CreateAssetMenu(menuName = "SYRINIA/Audio Clip")]
public class AudioClipSO : ScriptableObject
{
    public string eventPath;
}
