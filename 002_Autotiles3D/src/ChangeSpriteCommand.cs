/*
 * Changes a character's sprite through the animator when the sequence plays, or writes the sprite
 * straight to the renderer when the step is skipped.
 */
using DG.Tweening;
using UnityEngine;

public class ChangeSpriteCommand : SequenceCommand
{
    public SpriteAnimator character;

    public Sprite sprite;
    
    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0, () =>
        {
            character.ChangeSprite(sprite);
        }));
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        
        character.spriteRenderer.sprite = sprite;
    }
}
