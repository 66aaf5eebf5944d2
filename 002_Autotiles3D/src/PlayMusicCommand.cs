/*
 * Switches the audio service to musicType when the step plays; skipping only sets the base flag,
 * so the music type stays unchanged.
 */
using DG.Tweening;

public class PlayMusicCommand : SequenceCommand
{
    public AudioClipSO music;
    public AudioService.MusicType musicType;
    public float fadeOutPreviousSong = 0.1f;
    public float fadeInNewSong = 0.1f;
    public bool restart;

    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            AudioService.Instance.SetMusicType(musicType);
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
    }
}
