/*
 * Restyles a difficulty-choice button whenever its state changes, adding DOTween colour and scale
 * animations on top of the base colour-button behaviour. Each state change kills the running
 * sequence before building a new one, so at most one sequence drives this button's colours and
 * scale at a time. Disabling the object kills it as well.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyModeButton : ChangeColorButton
{
    public Image duckBG;
    public Image banner;
    public TextMeshProUGUI labelText;
    public TextMeshProUGUI bannerLabel;
    public TextMeshProUGUI recommendedText;

    public Color duckBGNormalColor;
    public Color duckBGenteredColor;
    public Color bannerNormalColor;
    public Color bannerEnteredColor;
    public Color bannerLabelNormalColor;
    public Color bannerLabelEnteredColor;

    /// <summary>
    /// The single live tween sequence, which each state change replaces rather than stacks.
    /// </summary>
    private Sequence _colorSequence;

    protected override void OnDisable()
    {
        base.OnDisable();
        // Stops a sequence from going on tweening colours and scale after the button is disabled.
        _colorSequence?.Kill();
    }

    protected override StateButton.ButtonState ChangeState(StateButton.ButtonState state)
    {
        // The switch acts on the state the base call returns, and that same value is what this
        // method returns.
        state = base.ChangeState(state);
        switch (state)
        {
            case StateButton.ButtonState.Normal:
                image.enabled = true;
                labelText.color = bannerLabelNormalColor;
                _colorSequence?.Kill();
                // SetUpdate(true) runs on unscaled time, so the tween plays even with
                // Time.timeScale at 0. Zero-duration colours snap at once, while the scale eases
                // back to 1 over 0.4s.
                _colorSequence = DOTween.Sequence()
                    .SetUpdate(true)
                    .Append(duckBG.DOColor(duckBGNormalColor, 0f))
                    .Join(banner.DOColor(bannerNormalColor, 0f))
                    .Join(bannerLabel.DOColor(bannerLabelNormalColor, 0f))
                    .Join(recommendedText.DOColor(bannerLabelNormalColor, 0f))
                    .Join(transform.DOScale(1f, 0.4f));
                break;
            case StateButton.ButtonState.Entered:
                // In Entered the base image is hidden and the duck background fades in over 0.25s
                // while the banner and text colours snap, and the button grows to 1.025.
                image.enabled = false;
                labelText.color = bannerLabelEnteredColor;
                _colorSequence?.Kill();
                _colorSequence = DOTween.Sequence()
                    .SetUpdate(true)
                    .Append(duckBG.DOColor(duckBGenteredColor, 0.25f))
                    .Join(banner.DOColor(bannerEnteredColor, 0f))
                    .Join(bannerLabel.DOColor(bannerLabelEnteredColor, 0f))
                    .Join(recommendedText.DOColor(bannerLabelEnteredColor, 0f))
                    .Join(transform.DOScale(1.025f, 0.4f));
                break;
            // Clicked only adds a 0.2s scale bump to 1.01 and leaves colours wherever the killed
            // sequence had left them.
            case StateButton.ButtonState.Clicked:
                _colorSequence?.Kill();
                _colorSequence = DOTween.Sequence()
                    .SetUpdate(true)
                    .Join(transform.DOScale(1.01f, 0.2f));
                break;
        }
        return state;
    }
}
