using DG.Tweening;
using UnityEngine;

/// <summary>
/// Turns a faucet on while the player is inside and off on exit. An optional lever rotates on X,
/// the particle system starts or stops, and a sound plays.
/// </summary>
public class OnEnterWaterFaucet : OnEnterTrigger
{
    public ParticleSystem PS;

    public Transform lever;

    private Sequence _openSequence;

    protected override bool OnEnter()
    {
        // The lever is optional, and the particles and sound still run without it.
        if (lever != null)
        {
            // The previous lever sequence is killed so the on and off rotations do not overlap.
            if (_openSequence != null)
            {
                _openSequence.Kill();
            }
            
            _openSequence = DOTween.Sequence();
            
            // The lever turns to 45 degrees on X over 0.3 s, and on exit returns to zero over the
            // same time.
            _openSequence.Append(
                lever.DOLocalRotate(new Vector3(45, 0, 0), 0.3f, RotateMode.Fast)
            );
        }
        
        PS.Play();

        AudioService.Instance.PlaySound("audio_dd2_faucet_on", Vector3.zero);
        
        return base.OnEnter();
    }

    protected override void OnExit()
    {
        if (lever != null)
        {
            if (_openSequence != null)
            {
                _openSequence.Kill();
            }
            
            _openSequence = DOTween.Sequence();
            
            _openSequence.Append(
                lever.DOLocalRotate(new Vector3(0, 0, 0), 0.3f, RotateMode.Fast)
            );
        }
        
        PS.Stop();

        AudioService.Instance.PlaySound("audio_dd2_faucet_off", Vector3.zero);
        
        base.OnExit();
    }
}
