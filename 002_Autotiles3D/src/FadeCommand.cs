/*
 * Starts a fade with start, hold and end timings as a sequence step. The fade plays either on the
 * dialogue cutscene background or through the shared FadeAnimation, which also gets the sorting
 * order, the colour choice and the alpha reset.
 */
using DG.Tweening;

public class FadeCommand : SequenceCommand
{
    public float start;

    public float hold;

    public float end;

    public bool white;
    
    public int sortingOrder = 100;

    public bool resetColorAlpha = true;

    public bool cutsceneBackground;
    
    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0, () =>
        {
            if (cutsceneBackground)
            {
                // The cutscene is filled in on demand from CanvasFinder, so the background fade
                // works even before any dialogue has assigned one.
                if (DialogueService.Instance.dialogueCutscene == null)
                {
                    DialogueService.Instance.dialogueCutscene = CanvasFinder.Instance.cutscene;
                }

                DialogueService.Instance.dialogueCutscene.background.Fade(start, hold, end);
            }
            else
            {
                FadeAnimation.Instance.Play(start, hold, end, sortingOrder, white, true, resetColorAlpha);
            }
            
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();

        // Only the cutscene-background fade is cancelled here; a FadeAnimation fade is not
        // touched.
        if (cutsceneBackground)
        {
            DialogueService.Instance.dialogueCutscene.background.CancelFade();
        }
    }
}
