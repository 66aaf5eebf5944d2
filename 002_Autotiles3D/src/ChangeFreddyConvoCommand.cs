using UnityEngine;

public class ChangeFreddyConvoCommand : CustomCommand
{
    public TextAsset conversation;
    public override void Execute()
    {
        // FYI: Dumb way of doing this, but basically just change the conversation that he has set
        GameObject npcStatue = GameObject.Find("dd2_NPC_Croc_Follower");
        // With no such object, or no InteractObject under it, the conversation stays as it was.
        // Skipping changes nothing.
        if(npcStatue != null)
        {
            InteractObject interactTrigger = npcStatue.GetComponentInChildren<InteractObject>();
            if(interactTrigger != null)
            {
                interactTrigger.SetConversation(conversation.name);
            }
        }
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
    }
}
