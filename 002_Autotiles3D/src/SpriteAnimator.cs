/*
 * Swaps a sprite with a squash tween: the object scales to 0.9, the sprite is changed, then it
 * scales back to 1. The x sign follows CharacterAnimator's direction, so a flipped sprite stays
 * mirrored. Idle animation is paused during the swap, and a flip event completes any running swap
 * at once.
 */
using DG.Tweening;
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public CharacterAnimator idleSqueeze;
    Sequence _changeSequence;

    void OnEnable()
    {
        idleSqueeze.OnFlip += EndSequenceEarly;
    }
    
    void OnDisable()
    {
        idleSqueeze.OnFlip -= EndSequenceEarly;
    }
    
    void EndSequenceEarly()
    {
        // Kill(true) completes the swap at once, applying its sprite and re-enabling idle.
        _changeSequence?.Kill(true);
    }
    
    public void ChangeSprite(Sprite sprite)
    {
        bool wasDirectionFlipped = idleSqueeze.GetDirection();
        // Completing the previous swap first applies its sprite and re-enables idle, so idle is
        // turned off after it.
        _changeSequence?.Kill(true);
        idleSqueeze.CanIdle = false;
        _changeSequence = DOTween.Sequence();
        // A flipped direction gives (-0.9, 0.9, 0.9), reached over 0.12 seconds.
        _changeSequence.Append(transform.DOScale(new Vector3(wasDirectionFlipped ? -.9f : .9f, .9f, .9f), .12f).SetEase(Ease.InBack, 3f));
        _changeSequence.Append(DOVirtual.DelayedCall(0, () =>
        {
            spriteRenderer.sprite = sprite;
        }));
        _changeSequence.Append(transform.DOScale(new Vector3(wasDirectionFlipped ? -1 : 1,1, 1), .12f).SetEase(Ease.OutBack, 3f));
        _changeSequence.OnComplete(() =>
        {
            // The sprite is set again here, so it is applied even when the sequence is completed
            // early by Kill(true).
            spriteRenderer.sprite = sprite;
            idleSqueeze.CanIdle = true;
        });
    }
}
