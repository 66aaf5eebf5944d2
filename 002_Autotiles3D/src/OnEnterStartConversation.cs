using UnityEngine;

/// <summary>
/// Starts a dialogue named after the TextAsset on entry, unless a conversation is already running.
/// </summary>
public class OnEnterStartConversation : OnEnterTrigger
{
    public TextAsset conversation;

    protected override bool OnEnter()
    {
        base.OnEnter();

        if (!DialogueService.InDialogue)
        {
            DialogueService.Instance.PlayConversation(conversation.name);
            return true;
        }
        else
        {
            DebugService.Log("Already in conversation, on enter convo failed.");
            // Returning false leaves _hasTriggered unset, so a TriggerOnce trigger can still fire
            // on a later entry.
            return false;
        }
    }
}
