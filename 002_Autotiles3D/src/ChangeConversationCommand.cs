/*
 * Swaps an NPC's conversation asset as a sequence step. Playing and skipping both go through
 * FinishEarly, through a zero-delay call appended in Execute.
 */
using DG.Tweening;
using UnityEngine;

public class ChangeConversationCommand : SequenceCommand
{
    public TextAsset conversation;

    public InteractObject npc;

    public StateCheck check;
    
    public override DG.Tweening.Sequence Execute()
    {
        return base.Execute().Append(DG.Tweening.DOVirtual.DelayedCall(0, () =>
        {
            FinishEarly();
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        
        // A null check means no condition, so the swap always happens. A null npc skips it
        // quietly.
        if (check == null || check.Output())
        {
            if (npc != null)
            {
                npc.SetConversation(conversation);
            }
        }
    }

}
