using DG.Tweening;
using UnityEngine;

/// <summary>
/// The arrow beside the hovered speech-bubble option. One arrow serves every option of the menu.
/// </summary>
public class DialogueOptionArrow : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public RectTransform rectTransform;

    private Tween _fadeTween;

    /// <summary>
    /// Jumps to the hovered option's height and fades in.
    /// </summary>
    public void Show(float y)
    {
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
        _fadeTween?.Kill();
        _fadeTween = canvasGroup.DOFade(1, 0.2f);
    }

    public void Hide()
    {
        _fadeTween?.Kill();
        _fadeTween = canvasGroup.DOFade(0, 0.2f);
    }
}
