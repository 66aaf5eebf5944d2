using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays a Newton's cradle swing on entry: eight half-second swings that alternate between the left
/// three balls and the right three balls, with the middle ball moving in both groups. Everything is
/// placed on one DOTween sequence by absolute time, and any sequence still running is killed first.
/// </summary>
public class OnEnterNewtonsCradle : OnEnterTrigger
{
    public Transform ball1;
    public Transform ball2;
    public Transform ball3;
    public Transform ball4;
    public Transform ball5;

    private Sequence _swingSequence;
    
    protected override bool OnEnter()
    {
        AudioService.Instance.PlaySound("audio_dd2_newtons_cradle", Vector3.zero);
        
        if (_swingSequence != null)
        {
            _swingSequence.Kill();
        }
        
        _swingSequence = DOTween.Sequence();

        // The swing out and the swing back each take time seconds, so one iteration lasts 0.5 s.
        var time = 0.25f;
        
        var reverse = 0;

        // Starts at 40 degrees and drops by 5 each iteration, so the last swing reaches 5 degrees.
        var angle = 40;
        
        var totalTime = 0.0f;
        
        // Example: iteration 0 moves balls 1 to 3 to +40 at 0 s and back at 0.25 s. Iteration 1
        // moves balls 3 to 5 to -35 at 0.5 s and back at 0.75 s. Iteration 7, which is odd, moves
        // balls 3 to 5 to -5 at 3.5 s, and the sequence ends at 4.0 s.
        for (var i = 0; i < 8; i++)
        {
            if (reverse % 2 == 0)
            {
                // Insert places each tween at an absolute time, so the three balls start together
                // and the return tweens begin exactly when the outward ones end.
                _swingSequence.Insert(totalTime, ball1
                    .DOLocalRotate(new Vector3(angle, 0, 0), time, RotateMode.Fast).SetEase(Ease.OutSine));
                
                _swingSequence.Insert(totalTime, ball2
                    .DOLocalRotate(new Vector3(angle, 0, 0), time, RotateMode.Fast).SetEase(Ease.OutSine));
                
                _swingSequence.Insert(totalTime, ball3
                    .DOLocalRotate(new Vector3(angle, 0, 0), time, RotateMode.Fast).SetEase(Ease.OutSine));
                
                // The return starts at totalTime + time and uses InSine, mirroring the OutSine
                // swing out.
                _swingSequence.Insert(totalTime + time, ball1
                    .DOLocalRotate(new Vector3(0, 0, 0), time, RotateMode.Fast).SetEase(Ease.InSine));
                
                _swingSequence.Insert(totalTime + time, ball2
                    .DOLocalRotate(new Vector3(0, 0, 0), time, RotateMode.Fast).SetEase(Ease.InSine));
                
                _swingSequence.Insert(totalTime + time, ball3 
                    .DOLocalRotate(new Vector3(0, 0, 0), time, RotateMode.Fast).SetEase(Ease.InSine));
            }
            else
            {
                _swingSequence.Insert(totalTime, ball3
                    .DOLocalRotate(new Vector3(-angle, 0, 0), time, RotateMode.Fast).SetEase(Ease.OutSine));
                
                _swingSequence.Insert(totalTime, ball4
                    .DOLocalRotate(new Vector3(-angle, 0, 0), time, RotateMode.Fast).SetEase(Ease.OutSine));
                
                _swingSequence.Insert(totalTime, ball5
                    .DOLocalRotate(new Vector3(-angle, 0, 0), time, RotateMode.Fast).SetEase(Ease.OutSine));
                
                _swingSequence.Insert(totalTime + time, ball3
                    .DOLocalRotate(new Vector3(0, 0, 0), time, RotateMode.Fast).SetEase(Ease.InSine));
                
                _swingSequence.Insert(totalTime + time, ball4
                    .DOLocalRotate(new Vector3(0, 0, 0), time, RotateMode.Fast).SetEase(Ease.InSine));
                
                _swingSequence.Insert(totalTime + time, ball5 
                    .DOLocalRotate(new Vector3(0, 0, 0), time, RotateMode.Fast).SetEase(Ease.InSine));
            }

            reverse++;

            totalTime += time * 2;

            angle -= 5;
        }
        
        return base.OnEnter();
    }
}
