using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every dialogue character and finds them by the ids the conversation files use.
/// </summary>
public class CharactersService : MonoBehaviour
{
    public static CharactersService Instance;

    /// <summary>
    /// In the order of the suspects page grid, which reads them by index.
    /// </summary>
    public List<DialogueCharacter> DialogueCharacters;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Ids are compared case-insensitively; an unknown id gives null.
    /// </summary>
    public DialogueCharacter GetCharacter(string id)
    {
        return DialogueCharacters.Find(x => x.Id.ToLower() == id.ToLower());
    }

    /// <summary>
    /// The portraits a character wears in cutscenes.
    /// </summary>
    public static CharacterEmotions GetCostume(DialogueCharacter character)
    {
        return character.CostumeOne;
    }
}
