using DG.Tweening;
using UnityEngine;

/// <summary>
/// Letterbox bars at the top and bottom of the screen for camera moves in cutscenes. They grow to
/// barHeight and shrink back to nothing.
/// </summary>
public class CutsceneBars : MonoBehaviour
{
    public static CutsceneBars Instance;

    public RectTransform topBar;
    public RectTransform bottomBar;
    public float barHeight = 100f;

    private Sequence _barSequence;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowBars()
    {
        MoveBars(barHeight);
    }

    public void HideBars()
    {
        MoveBars(0f);
    }

    private void MoveBars(float height)
    {
        // The running move is dropped, so showing right after hiding starts from where the bars
        // are.
        _barSequence?.Kill();
        _barSequence = DOTween.Sequence();
        _barSequence.Append(topBar.DOSizeDelta(new Vector2(topBar.sizeDelta.x, height), 0.5f));
        _barSequence.Join(bottomBar.DOSizeDelta(new Vector2(bottomBar.sizeDelta.x, height), 0.5f));
    }
}
