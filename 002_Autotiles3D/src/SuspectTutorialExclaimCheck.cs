/*
 * Shows exclamation marks beside the first and last name slots of one suspect when the player
 * holds the matching correct name item. Markers are set on enable and cleared on disable, or when
 * the name-completion event fires, which also unsubscribes the handler.
 */
using IxviVex.InputSystem;
using UnityEngine;

public class SuspectTutorialExclaimCheck : MonoBehaviour
{
    public DialogueCharacter dialogueCharacter;
    public DialogueCharacter dialogueCharacterDD2;
    public GameObject exclaimationFirst;
    public GameObject exclaimationLast;

    /// <summary>
    /// Fetched on the first enable and kept for later enables.
    /// </summary>
    private SuspectCharacter suspect;

    private void OnEnable()
    {
        DialogueCharacter dialogueCharacterToUse = dialogueCharacter;
        if (suspect == null)
        {
            suspect = SuspectService.GetSuspect(dialogueCharacterToUse);
        }

        // A met suspect who is already solved returns early, without subscribing or touching the
        // markers.
        if (suspect.isMet && SuspectService.CheckForCorrect(dialogueCharacterToUse))
        {
            return;
        }
        
        bool firstCanComplete = PlayerInventory.HasItem(dialogueCharacterToUse.firstNameCorrect);
        bool lastCanComplete = PlayerInventory.HasItem(dialogueCharacterToUse.lastNameCorrect);

        SuspectNameVerticalList.OnCompleteName += CompletedName;
        // An unmet suspect shows no markers, even when the items are held.
        if (suspect.isMet)
        {
            exclaimationFirst.SetActive(firstCanComplete);
            exclaimationLast.SetActive(lastCanComplete);
        }
        else
        {
            exclaimationFirst.SetActive(false);
            exclaimationLast.SetActive(false);
        }
    }

    private void OnDisable()
    {
        SuspectNameVerticalList.OnCompleteName -= CompletedName;
        exclaimationFirst.SetActive(false);
        exclaimationLast.SetActive(false);
    }

    private void CompletedName()
    {
        SuspectNameVerticalList.OnCompleteName -= CompletedName;
        exclaimationFirst.SetActive(false);
        exclaimationLast.SetActive(false);
    }
}
