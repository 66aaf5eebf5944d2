using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slides an image from startPos to endPos, holds for 1.5 seconds, fades out over 0.5 seconds, then
/// hides it. The total is 2.4 seconds.
/// </summary>
public class SadEmotion : BaseEmotion
{
    public Image sadImage;

    public float startPos;
    public float endPos;

    public override void ShowEmotion()
    {
        base.ShowEmotion();

        // The old sequence is killed first, completing its tweens and its hide, and then the
        // position and alpha are reset.
        _showSequence?.Kill(true);

        sadImage.rectTransform.anchoredPosition = new Vector2(sadImage.rectTransform.anchoredPosition.x, startPos);
        sadImage.color = new Color(sadImage.color.r, sadImage.color.g, sadImage.color.b, 1);
        
        sadImage.enabled = true;

        _showSequence = DOTween.Sequence().SetUpdate(true);
        _showSequence.Append(sadImage.rectTransform.DOAnchorPosY(endPos, 0.3f));
        _showSequence.AppendInterval(1.5f);

        _showSequence.Append(sadImage.DOFade(0f, 0.5f));
        _showSequence.Append(DOVirtual.DelayedCall(0.1f, () =>
        {
            sadImage.enabled = false;
        }, true));
    }
}
