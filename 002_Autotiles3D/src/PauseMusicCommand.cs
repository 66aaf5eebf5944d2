/*
 * Works in pairs. A command with PauseOn plays the snapshot clip picked by snapshotType and keeps
 * its player. A later command with PauseOn off returns the player kept by commandToUnpause.
 * Skipping only sets the base flag, so a skipped step neither starts nor ends a pause.
 */
using DG.Tweening;

public class PauseMusicCommand : SequenceCommand
{
    public enum SnapshotType { LongInLongOut, MedInLongOut, MedInMedOut, ShortInShortOut }
    public SnapshotType snapshotType = SnapshotType.MedInLongOut;

    public bool PauseOn = false;
    public float fadeTime;

    public AudioClipPlayer audioClipPlayer;
    public PauseMusicCommand commandToUnpause;

    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            if (PauseOn)
            {
                audioClipPlayer = AudioService.PlaySound(GetClip());
            }
            else
            {
                // commandToUnpause must be set here; a null player, as when its pause never
                // played, is passed over.
                if(commandToUnpause.audioClipPlayer != null)
                {
                    commandToUnpause.audioClipPlayer.Return();
                }
            }
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
    }

    private AudioClipSO GetClip()
    {
        switch (snapshotType)
        {
            // Values not listed fall through to the LongInLongOut clip.
            default:
            case SnapshotType.LongInLongOut:
                    return AudioService.Instance.longInLongOut;
            case SnapshotType.MedInLongOut:
                    return AudioService.Instance.longInLongOut;
            case SnapshotType.MedInMedOut:
                    return AudioService.Instance.medInMedOut;
            case SnapshotType.ShortInShortOut:
                    return AudioService.Instance.shortInShortOut;
        }
    }
}
