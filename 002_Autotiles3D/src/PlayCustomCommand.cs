/*
 * Adapts a CustomCommand into a sequence step: its Execute runs when the step plays, and skipping
 * passes FinishEarly on to it.
 */
using DG.Tweening;

public class PlayCustomCommand : SequenceCommand
{
	public CustomCommand customCommand;

    public override Sequence Execute()
    {
        // Preparing a video while the sequence is built lets it load before the step is reached.
        if(customCommand is PlayVideoCommand)
        {
            ((PlayVideoCommand)customCommand).videoPlay.videoPlayer.Prepare();
        }

        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            customCommand.Execute();
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        customCommand.FinishEarly();
    }
}
