/// <summary>
/// Plays the video and, when it finishes, ends sequenceTrigger if one is set; skipping stops the
/// video.
/// </summary>
public class PlayVideoCommand : CustomCommand
{
	public VideoPlay videoPlay;

	public SequenceTrigger sequenceTrigger;

	public override void Execute()
	{
		videoPlay.Play();
		videoPlay.OnFinished += FinishTrigger;
	}

	public override void FinishEarly()
	{
		base.FinishEarly();
		videoPlay.Stop();
	}

	private void FinishTrigger()
	{
		// Unsubscribing keeps a replayed video from ending the trigger twice.
		videoPlay.OnFinished -= FinishTrigger;
		if (sequenceTrigger != null)
		{
			sequenceTrigger.End();
		}
	}
}
