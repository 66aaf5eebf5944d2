using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks an NPC's conversation from the story state; NPCUnit runs it on Start and after loading.
/// </summary>
public class ChangeConversationOnStart : MonoBehaviour
{
    public InteractObject interact;
    public List<NextConversationCheck> conversations = new List<NextConversationCheck>();

    /// <summary>
    /// The first entry whose check is null or passes wins, so list order is priority. If none
    /// passes, the conversation is left as it was.
    /// </summary>
    public void ChangeConversation()
    {
        for (int i = 0; i < conversations.Count; i++)
        {
            if (conversations[i].check == null || conversations[i].check.Output())
            {
                interact.SetConversation(conversations[i].conversation);
                break;
            }
        }
    }
}
