/*
 * Groups a costume's sprites, with extra sprites keyed by string, and lists the emotion kinds.
 */
using UnityEngine;

[System.Serializable]
public struct CharacterEmotions
{
    public string costumeId;
    public Sprite Normal;
    public Sprite Detailed;
    public GenericDictionary<string, Sprite> specialSprites;
}

public enum Emotion
{
    Normal,
    Happy,
    Sad,
    Angry,
    Surprised,
}
