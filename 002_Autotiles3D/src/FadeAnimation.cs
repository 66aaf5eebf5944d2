using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen fade: the image fades in to black (or white), holds, and fades out again. A
/// negative hold stays faded until the next Play.
/// </summary>
public class FadeAnimation : MonoBehaviour
{
    public static FadeAnimation Instance;

    public Canvas canvas;
    public Image image;

    private Sequence _fadeSequence;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Fades to black over the given seconds and stays there, for example before a load; the area
    /// that loads fades back in.
    /// </summary>
    public void Play(float seconds)
    {
        Play(seconds, -1f, 0f, 100, false, true, true);
    }

    /// <summary>
    /// start, hold and end are the seconds of the three phases. sortingOrder puts the fade above or
    /// below other canvases. unscaledTime keeps it running while game time is stopped.
    /// resetColorAlpha starts from clear; otherwise the fade goes on from the current alpha.
    /// </summary>
    public void Play(float start, float hold, float end, int sortingOrder, bool white, bool unscaledTime, bool resetColorAlpha)
    {
        canvas.sortingOrder = sortingOrder;

        Color color = white ? Color.white : Color.black;
        color.a = resetColorAlpha ? 0f : image.color.a;
        image.color = color;

        _fadeSequence?.Kill();
        _fadeSequence = DOTween.Sequence().SetUpdate(unscaledTime);
        _fadeSequence.Append(image.DOFade(1f, start));
        if (hold >= 0)
        {
            _fadeSequence.AppendInterval(hold);
            _fadeSequence.Append(image.DOFade(0f, end));
        }
    }
}
