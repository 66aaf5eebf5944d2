/*
 * Fades the canvas group in over 2.5 seconds, holds it for 2.5 seconds, then fades it out over one
 * second, all independent of time scale.
 */
using UnityEngine;
using DG.Tweening;

public class FadeTheEnd : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    Sequence _sequence;

    void Start()
    {
        _sequence = DOTween.Sequence().SetUpdate(true);
        _sequence.Append(canvasGroup.DOFade(1, 2.5f).SetEase(Ease.Linear));
        _sequence.AppendInterval(2.5f);
        _sequence.Append(canvasGroup.DOFade(0, 1f).SetEase(Ease.Linear));
    }

    void OnDisable()
    {
        // Killing the sequence here keeps it from running on after the object is disabled.
        _sequence?.Kill();
    }
}
