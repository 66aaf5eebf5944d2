using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles turning on and off the Achievement menu
/// </summary>
public class AchievementMenu : BaseScrollGridMenu
{
    public CanvasGroup canvasGroup;
    public RectTransform rectTransform;
    Sequence _turnSequence;

    public Image fillImage;
    public TextMeshProUGUI fillText;
    private bool _setup;
    private int _totalAchievementCount;

    /// <summary>
    /// When we change positions, play the audio
    /// </summary>
    protected override void UpdatePosition(Vector2Int position)
    {
        // Repeating the same cell returns early so no navigate sound plays when the position did
        // not change.
        if (position == this._currentPosition)
        {
            return;
        }

        base.UpdatePosition(position);
        // The first frame sets the initial selection, which should stay silent.
        if (!_firstFrame)
        {
            AudioService.Instance.PlaySound("audio_ui_general_navigate", Vector3.zero);
        }
    }

    /// <summary>
    /// When we enter a new button via the mouse, play the navigate sound
    /// </summary>
    protected override void EnteredButtonFromMouse()
    {
        base.EnteredButtonFromMouse();
        AudioService.Instance.PlaySound("audio_ui_general_navigate", Vector3.zero);
    }

    /// <summary>
    /// When the menu gets enabled, count the total number of valid achievements
    /// </summary>
    protected override void OnEnable()
    {
        // The total is counted once, from rows whose first item is active, so hidden placeholder
        // rows never count toward the completion bar.
        if (!_setup)
        {
            _totalAchievementCount = 0;

            foreach (var row in buttonRows)
            {
                if (row.items[0].gameObject.activeSelf)
                {
                    _totalAchievementCount++;
                }
            }
        }
        base.OnEnable();
        // PostSetupGrid runs after the base enable has built the grid.
        PostSetupGrid();

        _setup = true;
    }

    /// <summary>
    /// When we can input again, turn off y-wrap
    /// </summary>
    /// <returns></returns>
    public override bool EnableInput()
    {
        if (base.EnableInput())
        {
            // Y-wrap is turned off each time input is re-enabled, so moving past the last row does
            // not jump back to the top.
            _yWrap = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// When we turn on, animate the transforms
    /// </summary>
    public override void TurnOn()
    {
        base.TurnOn();
        _turningOffOrOn = true;

        _turnSequence?.Kill(false);

        canvasGroup.alpha = 0;
        // The panel starts 1100 units above its rest spot and fully clear, then drops in after a
        // 0.3 s pause.
        rectTransform.anchoredPosition = new Vector2(0, 1100f);
        _turnSequence = DOTween.Sequence().SetUpdate(isIndependentUpdate: true);
        _turnSequence.AppendInterval(.3f);
        _turnSequence.Append(canvasGroup.DOFade(1, .25f).SetEase(Ease.Linear));
        _turnSequence.Join(rectTransform.DOAnchorPosY(0, .25f).SetEase(Ease.OutBack, 1));
        // A zero-delay call joined after the interval fills the bar as the panel starts to appear,
        // once the buttons have read their unlock state in OnEnable.
        _turnSequence.Join(DOVirtual.DelayedCall(0, SetFillAmount));

        _turnSequence.OnComplete(() => _turningOffOrOn = false);
    }

    /// <summary>
    /// Updates the fill bar to show # of achievements unlocked / total valid achievements
    /// </summary>
    private void SetFillAmount()
    {
        var unlockedCount = 0;
        foreach (var row in buttonRows)
        {
            foreach (var rowItem in row.items)
            {
                // Every grid item is cast to AchievementButton, so the grid must hold only
                // achievement buttons.
                if (((AchievementButton) rowItem).isUnlocked)
                {
                    unlockedCount++;
                }
            }
        }

        // For example 4 of 11 unlocked gives 0.364, shown as 36%; with a total of zero the
        // division gives NaN or infinity.
        var completionFraction = (float)unlockedCount / _totalAchievementCount;
        fillImage.fillAmount = completionFraction;
        var achievementPercent = Mathf.RoundToInt(100 * completionFraction);
        fillText.text = achievementPercent + "%";

        // The percent label tracks the bar's end: x runs from 30 at empty to 900 at full.
        fillText.rectTransform.anchoredPosition = new Vector2(30.000f + 870 * completionFraction,
            fillText.rectTransform.anchoredPosition.y);
    }

    /// <summary>
    /// When we turn off, start the turn sequence
    /// </summary>
    public override void TurnOff()
    {
        // Input is cut first so no selection or press lands while the panel slides away.
        DisableInput();

        _turnSequence?.Kill(false);
        _turningOffOrOn = true;

        _turnSequence = DOTween.Sequence().SetUpdate(isIndependentUpdate: true);
        _turnSequence.Append(canvasGroup.DOFade(0f, .15f).SetEase(Ease.Linear));
        _turnSequence.Join(rectTransform.DOAnchorPosY(1100f, .35f));

        _turnSequence.OnComplete(() =>
        {
            _turningOffOrOn = false;
            // The base turn-off runs only after the slide finishes, so the panel stays drawn for
            // the whole exit animation.
            base.TurnOff();
        });
    }
}
