/*
 * Fades a background image in, optionally holds it and fades it out, keeping it first among its
 * siblings while the fade is active; the fade runs on unscaled time. A negative hold leaves the
 * image shown and _enabled set until CancelFade, which OnDisable also calls.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DialogueCutsceneBackground: MonoBehaviour
{
    public Image bg;
    private Color _startColor = new (36.0f / 255, 36.0f / 255, 36.0f / 255, 0.0f);

    private Sequence _fadeSequence;

    private bool _enabled = false;
    void OnDisable()
    {
        CancelFade();
    }

    void Update()
    {
        // Re-applied every frame while active, so the image stays first even if siblings are added
        // or reordered.
        if(_enabled) bg.rectTransform.SetAsFirstSibling();
    }

    public void Fade(float start, float hold, float end)
    {
        bg.rectTransform.SetAsFirstSibling();
        _enabled = true;
        _fadeSequence?.Kill();
        _fadeSequence = DOTween.Sequence().SetUpdate(true);
        _fadeSequence.Append(bg.DOFade(1.0f, start));
        if (hold >= 0)
        {
            _fadeSequence.AppendInterval(hold);
            _fadeSequence.Append(bg.DOFade(0.0f, end));
            _fadeSequence.OnComplete(() =>
            {
                _enabled = false;
            });
        }
    }

    public void CancelFade()
    {
        _fadeSequence?.Kill();
        bg.color = _startColor;
        _enabled = false;
    }
}
