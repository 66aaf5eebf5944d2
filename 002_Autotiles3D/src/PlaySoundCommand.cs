/*
 * Either plays sound and keeps its player in soundInstance, or, with stopSound, fades out the
 * instance kept by another PlaySoundCommand over fadeTime.
 */
using DG.Tweening;
using UnityEngine;

public class PlaySoundCommand : SequenceCommand
{
    public AudioClipSO sound;
    [HideInInspector]
    public AudioClipPlayer soundInstance;

    public bool stopSound;
    public PlaySoundCommand soundToStop;
    public float fadeTime;

    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            // If soundToStop has no instance yet, the else branch runs and sound plays if set,
            // even with stopSound on.
            if(stopSound && soundToStop.soundInstance != null)
            {
                AudioService.StopSound(soundToStop.soundInstance, fadeTime);
            }
            else
            {
                if(sound != null)
                {
                    soundInstance = AudioService.PlaySound(sound);
                }
            }
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
    }
}
