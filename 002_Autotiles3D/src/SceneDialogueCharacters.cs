using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The speakers placed in this area scene: each dialogue character with the unit that speaks for
/// it, so a speech bubble can stand over that unit.
/// </summary>
public class SceneDialogueCharacters : MonoBehaviour
{
    public static SceneDialogueCharacters Instance;

    public List<SceneDialogueCharacter> characters;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The dialogue anchor of the unit that speaks for the character.
    /// </summary>
    public Transform GetCharacter(DialogueCharacter character)
    {
        return characters.Find(x => x.character == character).unit.dialogueAnchor;
    }
}

[System.Serializable]
public class SceneDialogueCharacter
{
    public DialogueCharacter character;
    public BaseUnit unit;
}
