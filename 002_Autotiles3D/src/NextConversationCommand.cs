/*
 * Picks the next dialogue when the step plays or is skipped: the first entry whose check is null
 * or passes sets NextConversation to its asset name.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class NextConversationCommand : SequenceCommand
{
    public List<NextConversationCheck> conversations = new List<NextConversationCheck>();

    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            FinishEarly();
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();

        for(int i = 0; i < conversations.Count; i++)
        {
            // A null check always matches, so entries after it are never reached; if nothing
            // matches, NextConversation keeps its old value.
            if(conversations[i].check == null || conversations[i].check.Output())
            {
                DialogueService.Instance.NextConversation = conversations[i].conversation.name;
                break;
            }
        }
    }
}
