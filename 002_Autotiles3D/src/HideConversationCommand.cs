/*
 * Hides the current dialogue when the step plays, or at once when skipped, but only while a
 * dialogue is active and its CanEnd check returns false.
 */
using DG.Tweening;
public class HideConversationCommand : SequenceCommand
{
    public override Sequence Execute()
    {
        // The zero-delay call defers the hide until the returned sequence plays, rather than when
        // Execute builds it.
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            if (DialogueService.InDialogue && !DialogueService.Instance.CurrentDialogue.CanEnd())
            {
                DialogueService.Instance.CurrentDialogue.HideConversation();
            }
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        if (DialogueService.InDialogue && !DialogueService.Instance.CurrentDialogue.CanEnd())
        {
            DialogueService.Instance.CurrentDialogue.HideConversation();
        }
    }
}
