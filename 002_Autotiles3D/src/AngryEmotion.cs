/*
 * Pops one image: it grows from zero to twice its size in 0.1 s, shrinks back in 0.3 s and is
 * disabled 0.1 s later, with timing that ignores time scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AngryEmotion : BaseEmotion
{
    public Image angryOne;
    
    private Sequence _angryLoopSequence;

    public override void ShowEmotion()
    {
        base.ShowEmotion();

        // Comes before the image is enabled, because completing the old sequence runs its hide
        // callback, which would switch the new image off.
        _showSequence?.Kill(true);
        
        angryOne.enabled = true;
        angryOne.rectTransform.localScale = Vector3.zero;

        _showSequence = DOTween.Sequence().SetUpdate(true);
        _angryLoopSequence = DOTween.Sequence().SetUpdate(true);

        _angryLoopSequence.Append(angryOne.rectTransform.DOScale(Vector3.one * 2f, 0.1f).SetEase(Ease.OutSine));
        _angryLoopSequence.Append(angryOne.rectTransform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InSine));
        
        _showSequence.Append(_angryLoopSequence);
        _showSequence.Append(DOVirtual.DelayedCall(0.1f, () =>
        {
            angryOne.enabled = false;
        }, true));
    }
}
