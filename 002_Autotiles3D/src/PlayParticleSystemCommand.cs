/*
 * Plays a particle system when the step plays or, with Stop set, halts it.
 */
using DG.Tweening;
using UnityEngine;

public class PlayParticleSystemCommand : SequenceCommand
{
    public ParticleSystem particles;
    public bool Stop;

    public override Sequence Execute()
    {
		return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            if(!Stop)
            {
                particles.Play();
            }
            else
            {
                if (particles.isPlaying && Stop)
                    particles.Stop();
            }
		}));
	}

    public override void FinishEarly()
    {
        base.FinishEarly();
        // When skipped, a non-looping system is left unplayed and only a looping one starts; a
        // stop still applies to a running system.
        if (!Stop)
        {
            if (particles.main.loop)
            {
                particles.Play();
            }
        }
        else
        {
            if (particles.isPlaying && Stop)
                particles.Stop();
        }
    }
}
