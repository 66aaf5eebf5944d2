/*
 * Pops two images in turn: each scales from zero to full in 0.2 s and back in 0.2 s, first one and
 * then two. Both are disabled 0.1 s later, 0.9 s in all.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HappyEmotion : BaseEmotion
{
    private Sequence _happyLoopSequence;
    
    public Image happyOne;
    public Image happyTwo;

    public override void ShowEmotion()
    {
        base.ShowEmotion();

        // Must run before the images are enabled, since completing the old sequence runs its hide
        // callback.
        _showSequence?.Kill(true);
        
        happyOne.enabled = true;
        happyTwo.enabled = true;

        happyOne.rectTransform.localScale = Vector3.zero;
        happyTwo.rectTransform.localScale = Vector3.zero;

        _showSequence = DOTween.Sequence();
        _happyLoopSequence = DOTween.Sequence().SetUpdate(true);

        _happyLoopSequence.Append(happyOne.rectTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutSine));
        _happyLoopSequence.Append(happyOne.rectTransform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InSine));
        
        _happyLoopSequence.Append(happyTwo.rectTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutSine));
        _happyLoopSequence.Append(happyTwo.rectTransform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InSine));
        
        _showSequence.Append(_happyLoopSequence);
        _showSequence.Append(DOVirtual.DelayedCall(0.1f, () =>
        {
            happyOne.enabled = false;
            happyTwo.enabled = false;
        }, true));
    }
    
}
