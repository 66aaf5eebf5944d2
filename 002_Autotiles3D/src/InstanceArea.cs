/*
 * Asset that pairs a scene name with a music type and an outdoor flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SYRINIA/Instance Area")]
[System.Serializable]
public class InstanceArea : ScriptableObject
{
    public string sceneName;

    public AudioService.MusicType musicType;
    public bool Outside;
}
