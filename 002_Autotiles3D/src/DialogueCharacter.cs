using UnityEngine;

/// <summary>
/// A character who speaks in conversations and, for the suspects, is named and described in the
/// journal. Conversation files name the speaker by Id.
/// </summary>
public class DialogueCharacter : ScriptableObject
{
    /// <summary>
    /// Speaker id used by the conversation files and the suspect store; compared
    /// case-insensitively.
    /// </summary>
    public string Id;
    /// <summary>
    /// Localisation key of the name on the dialogue name label.
    /// </summary>
    public string nameKey;
    /// <summary>
    /// Colour of the name label and of the option buttons while this character speaks.
    /// </summary>
    public Color Color;
    public CharacterEmotions CostumeOne;

    /// <summary>
    /// The name words a solved suspect is given; null for characters who are not suspects.
    /// </summary>
    public InventoryItem firstNameCorrect;
    public InventoryItem lastNameCorrect;
    /// <summary>
    /// Word item handed out once the name is solved.
    /// </summary>
    public InventoryItem fullNameWordItem;
    public Sprite suspectMenuSprite;
    /// <summary>
    /// Inspection that unlocks the enlarged costume view on the suspects page.
    /// </summary>
    public string InspectionSpriteKey;
    /// <summary>
    /// Localisation keys of the three attributes found about the suspect.
    /// </summary>
    public string attribute1;
    public string attribute2;
    public string attribute3;

    public string GetCharacterNameForDialogue()
    {
        return LocalizationService.GetLocalisedText(nameKey);
    }

    public Color GetDarkerColor()
    {
        return LocalizationService.GetDarkerColor(Color);
    }
}
