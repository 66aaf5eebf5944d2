/*
 * Opens the overlay tutorial menu with overlayTutorial when the step plays, and at once when
 * skipped, since both go through FinishEarly.
 */
using DG.Tweening;

public class ShowTutorialCommand : SequenceCommand
{
    public TutorialMessageSO overlayTutorial;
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
        MenuService.Instance.OpenTutorialOverlayMenu(overlayTutorial);
    }
}
