/*
 * Shows one achievement entry whose look depends on whether its key is in AchievementService's
 * unlocked set, and nudges it when hovered. OnEnable reads that state, then picks the icon tint,
 * the tick, the alpha and the four state colors before handing off to the base button. Pointer
 * enter and exit each replace the running tween with a 0.2 second scale-and-slide. OnDisable kills
 * the tween and snaps the rect back to its resting pose. The menu's fill bar counts the public
 * isUnlocked flag.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the visual display of an individual achievement
/// </summary>
public class AchievementButton : ChangeColorButton
{
    public string AchievementKey = "Achievement.EarlyBird";
    public Image icon;
    public Image tick;
    public CanvasGroup canvasGroup;

    public bool isUnlocked;

    /// <summary>
    /// When we enable, we update the display based on whether we have the achievement or not
    /// </summary>
    protected override void OnEnable()
    {
        // The state is read once per enable, so an unlock while the button is active shows only
        // after it is disabled and enabled again.
        isUnlocked = AchievementService.IsUnlocked(AchievementKey);

        this.icon.color = (isUnlocked ? Color.white : Color.grey);
        tick.enabled = isUnlocked;

        if (isUnlocked)
        {
            normalColor = normalColorUnlocked;
            enteredColor = enteredColorUnlocked;
            clickedColor = clickedColorUnlocked;
            disabledColor = disabledColorUnlocked;
            this.canvasGroup.alpha = 1;
        }
        else
        {
            // Locked entries use one dark grey for every state, so hover and click give no color
            // change.
            normalColor = _greyColor;
            enteredColor = _greyColor;
            clickedColor = _greyColor;
            disabledColor = _greyColor;
            this.canvasGroup.alpha = .8f;
        }

        // The colors are assigned before these two calls, so the base class and the forced normal
        // state see the values chosen above.
        base.OnEnable();
        ForceChangeNormalState();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        _animateSequence?.Kill();
        rectTransform.localScale = Vector3.one;
        // The resting pose is scale 1 at x 160, the same target OnPointerExited tweens to; hover
        // moves the entry 14 units left, to 146.
        rectTransform.anchoredPosition = new Vector2(160.000f, rectTransform.anchoredPosition.y);
    }

    Sequence _animateSequence;
    public override void OnPointerEntered()
    {
        base.OnPointerEntered();

        // Killing first keeps an unfinished enter tween from fighting the new exit tween over the
        // same properties.
        _animateSequence?.Kill();
        // Independent update runs the tween apart from Time.timeScale, so it still plays while the
        // game is paused.
        _animateSequence = DOTween.Sequence().SetUpdate(isIndependentUpdate: true);
        _animateSequence.Append(rectTransform.DOScale(1.02f, .2f));
        _animateSequence.Join(rectTransform.DOAnchorPosX(146, .2f));
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();

        _animateSequence?.Kill();
        _animateSequence = DOTween.Sequence().SetUpdate(isIndependentUpdate: true);
        _animateSequence.Append(rectTransform.DOScale(1, .2f));
        _animateSequence.Join(rectTransform.DOAnchorPosX(160, .2f));
    }

    private static Color _greyColor = new Color(0.14f, 0.14f, 0.14f, 1f);
    public Color normalColorUnlocked = Color.grey;
    public Color enteredColorUnlocked = Color.grey;
    public Color clickedColorUnlocked = Color.grey;
    public Color disabledColorUnlocked = Color.grey;
}
