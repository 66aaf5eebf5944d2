/*
 * Shows a character's portrait once met, or a question mark before then. For a met character, the
 * exclamation appears if the interrogation has an available conversation, the conversation hasn't
 * been played, or the inspection key isn't completed. Unassigned interrogation or conversation
 * assets are skipped, and it is evaluated only on enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPortrait : MonoBehaviour
{
    private void OnEnable()
    {
        this.Setup();
    }

    private void Setup()
    {
        bool isMet = SuspectService.GetSuspect(this.character).isMet;
        this.portrait.gameObject.SetActive(isMet);
        this.question.gameObject.SetActive(!isMet);
        this.exclaimation.gameObject.SetActive(isMet && (((this.interrogation != null && this.interrogation.IsThereAvailableConversation()) || (this.conversation != null && DialogueService.Instance.GetConversationPlays(this.conversation.name) < 1)) || !InvestigateMenu.CompletedInspections.Contains(this.inspection)));
    }

    public DialogueCharacter character;

    public InterrogateSO interrogation;

    public string inspection;

    public Image portrait;

    public Image question;

    public Image exclaimation;

    public TextAsset conversation;
}
