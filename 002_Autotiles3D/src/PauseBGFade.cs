/*
 * Fades a pause background in and out over 0.6 s of unscaled time, with the blur image enabled
 * only while it is shown. On activates the object first, and Off deactivates it only when its fade
 * ends. Each call kills the previous fade, so an On right after Off cancels the pending
 * deactivation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PauseBGFade : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Image blurImage;
    public Image bgImage;

    private Tween _fadeTween;
    
    public void On()
    {
        gameObject.SetActive(true);
        blurImage.enabled = true;
        _fadeTween?.Kill();
        _fadeTween = canvasGroup.DOFade(1, 0.6f).SetUpdate(true);
    }

    public void Off()
    {
        blurImage.enabled = false;
        _fadeTween?.Kill();
        _fadeTween = canvasGroup.DOFade(0, 0.6f).SetUpdate(true);
        _fadeTween.OnComplete(delegate
        {
            gameObject.SetActive(false);
        });
    }
}
