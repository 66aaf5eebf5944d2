/*
 * Keeps per-character suspect records keyed by dialogue character Id, and creates an empty record
 * the first time a character is looked up or marked met. Save returns a new dictionary of copied
 * records, while Load adopts the given dictionary itself as the live store. Name checks compare a
 * record's chosen first and last names with the names of the character's correct items. Completion
 * checks whether the player holds both correct items for a met character.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SuspectService
{
    public static Dictionary<string, SuspectCharacter> suspectCharacters = new Dictionary<string, SuspectCharacter>();

    /// <summary>
    /// Records go through Copy into a new dictionary, so later adds or removes in the live store do
    /// not change the returned one.
    /// </summary>
    public static Dictionary<string, SuspectCharacter> Save()
    {
        Dictionary<string, SuspectCharacter> saveDict = new Dictionary<string, SuspectCharacter>();

        foreach (KeyValuePair<string, SuspectCharacter> kvPair in suspectCharacters)
        {
            saveDict.Add(kvPair.Key, kvPair.Value.Copy());
        }

        return saveDict;
    }

    public static void Load(Dictionary<string, SuspectCharacter> saveData)
    {
        // Stores the passed reference rather than a copy, so the caller's dictionary becomes the
        // live store. A null here makes later ContainsKey calls throw.
        suspectCharacters = saveData;
    }

    public static SuspectCharacter GetSuspect(DialogueCharacter dialogueCharacter)
    {
        // Lookups never miss: an unknown Id gets a record with empty first and last names, which
        // is added to the store and returned.
        if (!suspectCharacters.ContainsKey(dialogueCharacter.Id))
        {
            suspectCharacters.Add(dialogueCharacter.Id, new SuspectCharacter("", ""));
        }

        return suspectCharacters[dialogueCharacter.Id];
    }

    public static void SetMet(DialogueCharacter dialogueCharacter)
    {
        if (!suspectCharacters.ContainsKey(dialogueCharacter.Id))
        {
            suspectCharacters.Add(dialogueCharacter.Id, new SuspectCharacter("", ""));
        }

        suspectCharacters[dialogueCharacter.Id].isMet = true;
    }

    public static bool CheckForCorrect(DialogueCharacter dialogueCharacter)
    {
        if (dialogueCharacter == null)
        {
            return false;
        }

        // This lookup runs before the null-item check, so even a character without correct items
        // gets a stored record.
        SuspectCharacter suspect = GetSuspect(dialogueCharacter);
        if (dialogueCharacter.firstNameCorrect == null || dialogueCharacter.lastNameCorrect == null)
        {
            return false;
        }
        
        // A stored "A"/"B" against items named "A" and "B" gives true; either mismatch gives
        // false.
        return suspect.firstName == dialogueCharacter.firstNameCorrect.name && suspect.lastName  == dialogueCharacter.lastNameCorrect.name;
    }

    public static bool CheckCanComplete(DialogueCharacter dialogueCharacter)
    {
        SuspectCharacter suspect = GetSuspect(dialogueCharacter);
        // A suspect not yet met can never be completed, even when both items are held.
        if (dialogueCharacter.firstNameCorrect == null || dialogueCharacter.lastNameCorrect == null || !suspect.isMet)
        {
            return false;
        }
        
        return PlayerInventory.HasItem(dialogueCharacter.firstNameCorrect) && PlayerInventory.HasItem(dialogueCharacter.lastNameCorrect);
    }

    /// <summary>
    /// True at the first met, not-yet-correct suspect whose two correct items are both held. False
    /// for an empty store.
    /// </summary>
    public static bool CanCompleteAnyName()
    {
        bool result = false;
        foreach (KeyValuePair<string, SuspectCharacter> suspect in suspectCharacters)
        {
            DialogueCharacter dialogueCharacter = CharactersService.Instance.GetCharacter(suspect.Key);
            if (CheckForCorrect(dialogueCharacter) || !suspect.Value.isMet)
            {
                continue;
            }
            if (CheckCanComplete(dialogueCharacter))
            {
                result = true;
                break;
            }
        }

        return result;
    }
}
