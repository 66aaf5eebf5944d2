/*
 * Jumps the animator straight to the named state, on Execute and when skipped.
 */
using UnityEngine;

public class Play3DAnimationCommand : CustomCommand
{
    public Animator animator;
    public string animationName;
    
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly() 
    {
        base.FinishEarly();
        animator.Play(animationName);
    }
}
