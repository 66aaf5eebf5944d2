/// <summary>
/// Plays the arrest video and ends sequenceTrigger once OnFinished fires; skipping leaves the video
/// running.
/// </summary>
public class PlayArrestCommand : CustomCommand
{
    public ArrestVideoPlayer videoPlay;
    public SequenceTrigger sequenceTrigger;

    public override void Execute()
    {
        videoPlay.Play();
        videoPlay.OnFinished += FinishTrigger;
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
    }

    private void FinishTrigger()
    {
        // Unsubscribing first keeps a later finish from ending the trigger again.
        videoPlay.OnFinished -= FinishTrigger;
        sequenceTrigger.End();
    }
}
