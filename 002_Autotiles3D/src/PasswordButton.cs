/*
 * Lets the player cycle through a list of localised words with up and down arrows, as one slot of
 * a password puzzle. While hovered, the button shows its arrows, scales up, turns on the shared
 * PasswordSubMenu and follows that menu's position updates. Arrow presses wrap the index around
 * the list, refresh the shown word or sprite, and push the new index back to the sub-menu. The
 * stroke image shows a hidden, incorrect or correct state, but only in story mode.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Instantiable Object for the PasswordPuzzle, containing Up and Down buttonpress events
/// </summary>
public class PasswordButton : BaseButton
{
    [Header("Password Settings")]
    public PasswordSubMenu subMenu;
    public GameObject arrows;
    public PasswordArrowButton upArrow;
    public PasswordArrowButton downArrow;
    public LocalizableTMPText text;
    public List<string> wordKeys;

    [Header("Sprites (DISABLED)")]

    public bool useSprites = false;
    public List<Sprite> sprites = new List<Sprite>(); 
    public Image spriteImage;

    /// <summary>
    /// Index into wordKeys, and into sprites when sprites are used. It is kept between 0 and
    /// wordKeys.Count - 1 by wrapping.
    /// </summary>
    private int _wordIndex;

    private Sequence _selectSequence;

    [Header("Colors")]
    public Color correctColor = new Color(126f / 255f, 177f / 255f, 45f / 255f, 1);
    public Color enterColor = Color.white;
    public Color exitColor = Color.grey;
    //Optional: Scripter can enable/disable the below settings
    [Header("Optional Stroke")]
    public Image strokeImage;
    public Sprite strokeSprite;
    public Sprite stripeyStrokeSprite;
    public bool useEnterExitColors = false;

    /// <summary>
    /// Returns the current position of this Button - for saving
    /// </summary>
    /// <returns></returns>
    public int GetPosition()
    {
        return _wordIndex;
    }
    private Tween _upArrowTween;
    private Tween _downArrowTween;

    ////Setup
    protected override void OnEnable()
    {
        // With enter/exit colours the button starts in its exit colour; otherwise it is set white
        // at the end of this method.
        if (useEnterExitColors)
        {
            image.color = exitColor;
        }
        base.OnEnable();
        upArrow.OnPressed += UpArrowPressed;
        downArrow.OnPressed += DownArrowPressed;
        text.Key = wordKeys[_wordIndex];
        // The sub-menu is told the word count so its positions match this button's indices.
        subMenu.Setup(wordKeys.Count);

        if (!useEnterExitColors)
        {
            image.color = Color.white;
        }
        if (!SettingsService.Instance.StoryMode)
        {
            // Outside story mode the stroke is hidden from the start, because SetStrokeColor would
            // force Hidden there anyway.
            SetStrokeColor(DeductionWordButton.ResultType.Hidden);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        upArrow.OnPressed -= UpArrowPressed;
        downArrow.OnPressed -= DownArrowPressed;
        // Running the exit logic here hides the arrows, turns the sub-menu off and unsubscribes
        // UpdatePosition, so a disabled button no longer reacts to the sub-menu.
        OnPointerExited();
        _upArrowTween?.Kill(true);
        _downArrowTween?.Kill(true);
        _selectSequence?.Kill();
        // Resets scale at once, since the exit sequence started just above has been killed.
        transform.localScale = Vector3.one;
    }

    ////'Interaction'
    public override void OnPointerEntered()
    {
        base.OnPointerEntered();

        arrows.SetActive(true);
        subMenu.Activate(true);
        // The subscription lasts only while the pointer is over the button, so the sub-menu drives
        // only the hovered button. The exit handler removes it.
        subMenu.OnUpdatePosition += UpdatePosition;

        _selectSequence?.Kill();
        _selectSequence = DOTween.Sequence().SetUpdate(true);
        _selectSequence.Append(transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutQuad));

        if (useEnterExitColors)
        {
            image.color = enterColor;
        }
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();

        arrows.SetActive(false);
        subMenu.Activate(false);
        subMenu.OnUpdatePosition -= UpdatePosition;

        _selectSequence?.Kill();
        _selectSequence = DOTween.Sequence().SetUpdate(true);
        _selectSequence.Append(transform.DOScale(1f, 0.3f).SetEase(Ease.OutQuad));

        if (useEnterExitColors)
        {
            image.color = exitColor;
        }
    }

    private void UpArrowPressed(BaseButton button)
    {




        // Stepping up wraps from the first word to the last. For example, with 4 words, index 0
        // becomes -1 and is then set to 3.
        _wordIndex--;
        if (_wordIndex < 0)
        {
            _wordIndex = wordKeys.Count - 1;
        }
        SetText();
        subMenu.SetPosition(new Vector2Int(0, _wordIndex));
        AnimateUpArrow();
    }

    private void DownArrowPressed(BaseButton button)
    {


        // Stepping down wraps with modulo. For example, with 4 words, index 3 becomes 4 % 4 = 0.
        _wordIndex = (_wordIndex + 1) % wordKeys.Count;
        SetText();
        subMenu.SetPosition(new Vector2Int(0, _wordIndex));
        AnimateDownArrow();
    }

    /// <summary>
    /// Updates the word animation & local Index
    /// </summary>
    /// <param name="position"></param>
    private void UpdatePosition(Vector2Int position)
    {
        // Picks which arrow to animate from the jump. A difference of 1 is a step down, and a
        // difference of -2 or less is taken as a wrap down, such as 3 to 0 with 4 words, giving
        // -3. A difference of -1, or of 2 or more such as the wrap 0 to 3, animates the up arrow
        // instead.
        if ((position.y - _wordIndex) == 1 || (position.y - _wordIndex) <= -2)
        {
            AnimateDownArrow();
        }
        else
        {
            AnimateUpArrow();
        }
        _wordIndex = position.y;
        SetText();
    }

    private void SetText()
    {
        if (useSprites && spriteImage != null)
        {
            // Sprites are read at the word index, so the sprites list must be at least as long as
            // wordKeys when useSprites is on.
            spriteImage.sprite = sprites[_wordIndex];
        }
        else
        {
            text.Key = wordKeys[_wordIndex];
        }
        AudioService.Instance.PlaySound("audio_ui_general_click");
    }

    private void AnimateUpArrow()
    {
        _upArrowTween?.Kill();
        // The arrow snaps to 0.85 and eases back to 1 over half a second, which gives a press
        // feedback that ignores time scale.
        upArrow.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        _upArrowTween = upArrow.transform.DOScale(1f, 0.5f).SetEase(Ease.OutQuad).SetUpdate(true);
        PressAnimation();
    }

    private void AnimateDownArrow()
    {
        _downArrowTween?.Kill();
        downArrow.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        _downArrowTween = downArrow.transform.DOScale(1f, 0.5f).SetEase(Ease.OutQuad).SetUpdate(true);
        PressAnimation();
    }

    private void PressAnimation()
    {
        // The button pops to 1.2 and then settles at 1.1, its hovered scale, rather than at 1.
        transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        _selectSequence?.Kill();
        _selectSequence = DOTween.Sequence().SetUpdate(true);
        _selectSequence.Append(transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutQuad));
    }

    public void OnCorrect()
    {
        arrows.SetActive(false);
        image.DOColor(correctColor, 0.5f).SetUpdate(true);
    }

    public void SetStrokeColor(DeductionWordButton.ResultType result)
    {
        // Outside story mode every result is treated as Hidden, so the stroke stays off.
        if (!SettingsService.Instance.StoryMode)
        {
            result = DeductionWordButton.ResultType.Hidden;
        }
        switch (result)
        {
            case DeductionWordButton.ResultType.Hidden:
                strokeImage.enabled = false;
                break;
            case DeductionWordButton.ResultType.Incorrect:
                strokeImage.enabled = true;
                strokeImage.sprite = stripeyStrokeSprite;
                strokeImage.color = DeductionWordButton.RedColor;
                break;
            case DeductionWordButton.ResultType.Correct:
                strokeImage.enabled = true;
                strokeImage.sprite = strokeSprite;
                strokeImage.color = DeductionWordButton.GreenColor;
                break;
        }
    }
}
