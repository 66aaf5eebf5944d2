/*
 * Plays an emotion on npc, or on the player when npc is null, when the step plays; skipping
 * cancels that handler's emotions.
 */
using DG.Tweening;

public class ShowEmotionCommand : SequenceCommand
{
    public Emotion emotion;
    public NPCUnit npc;

    private EmotionHandler _emotionHandler;

    public override Sequence Execute()
    {
        // The handler is chosen while the sequence is built, so FinishEarly can cancel it even
        // before the step plays; before any Execute it stays null.
        _emotionHandler = npc != null ? npc.emotionHandler : PlayerUnit.Instance.emotionHandler;
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            // Surprised and any unlisted emotion both call GetAggresive.
            switch (emotion)
            {
                case Emotion.Angry:
                    _emotionHandler.GetAngry();
                    break;
                case Emotion.Sad:
                    _emotionHandler.GetSad();
                    break;
                case Emotion.Surprised:
                    _emotionHandler.GetAggresive();
                    break;
                case Emotion.Happy:
                    _emotionHandler.GetHappy();
                    break;
                default:
				    _emotionHandler.GetAggresive();
                    break;
            }
        }));
    }

	public override void FinishEarly()
	{
		base.FinishEarly();
        if(_emotionHandler != null)
        {
            _emotionHandler.CancelEmotions();
        }
	}
}
