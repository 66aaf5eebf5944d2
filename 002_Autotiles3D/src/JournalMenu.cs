/*
 * Drives the journal's animated open, close and page switching. TurnOn slides the panel up from
 * below while fading it in, and it enables input only after the tween ends. TurnOff disables input
 * first, slides the panel down and calls the base TurnOff when finished. SwitchMenu fades the page
 * and banner title out, swaps the page, title key and banner color, then fades the new page in,
 * rebuilding the grid on the deductions page. Enabling sets the thinking music and hooks both
 * close buttons; disabling restores the current area's music.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JournalMenu : TopBarMenu
{
    /// <summary>
    /// Open/close animation, kept so a new TurnOn or TurnOff can kill one still running.
    /// </summary>
    private Sequence _turnSequence;

    public Image bannerImage;

    public LocalizableTMPText leftBannerTitle;

    public CanvasGroup deductionPage;

    public CanvasGroup evidencePage;

    public CanvasGroup suspectsPage;

    public CanvasGroup mapPage;

    public GameObject prompts;

    public BaseButton closePromptButton;

    public BaseButton closeBorderButton;

    /// <summary>
    /// Page shown now; _oldPage is the one the running switch is fading out.
    /// </summary>
    private CanvasGroup _currentPage;

    public DeductionListMenu deductionListMenu;

    private CanvasGroup _oldPage;

    protected override void OnEnable()
    {
        base.OnEnable();
        this.closePromptButton.OnPressed += CloseMenu;
        this.closeBorderButton.OnPressed += CloseMenu;
        AudioService.Instance.SetMusicType(AudioService.MusicType.GP_Thinky);
    }

    protected override void OnDisable()
    {
        // Completing rather than just killing moves the switch tweens to their end values, so no
        // page is left half faded when the menu goes away.
        if (this._switchSequence != null)
        {
            TweenExtensions.Kill(this._switchSequence, true);
        }
        base.OnDisable();
        // Killed without completing, so a pending TurnOff OnComplete, and its base TurnOff call,
        // does not run here.
        if (this._turnSequence != null)
        {
            TweenExtensions.Kill(this._turnSequence, false);
        }
        this.closePromptButton.OnPressed -= CloseMenu;
        this.closeBorderButton.OnPressed -= CloseMenu;
        AudioService.Instance.SetMusicType(InstanceService.CurrentInstance.musicType);
    }

    /// <summary>
    /// Returns the base sub-menu index, which is the same index GetPage and GetTitleKey map to a
    /// page.
    /// </summary>
    public int GetCurrentPage()
    {
        return this._currentSubMenu;
    }

    public override void SwitchMenu(int menu, bool playSound = true, int direction = 0)
    {
        // The caller's direction is replaced by 1 when passed to the base switch.
        base.SwitchMenu(menu, playSound, 1);
        // A running switch is jumped to its end first, so a rapid second switch starts from a
        // settled page.
        if (this._switchSequence != null)
        {
            TweenExtensions.Kill(this._switchSequence, true);
        }
        // The page faded out by the previous switch is hidden before this switch starts.
        if (this._oldPage != null)
        {
            this._oldPage.gameObject.SetActive(false);
        }
        // Independent update lets page turns animate while the game is paused.
        this._switchSequence = TweenSettingsExtensions.SetUpdate<Sequence>(DOTween.Sequence(), true);
        if (this._currentPage != null)
        {
            // Step one fades the outgoing page to 0 over 0.15 s, and the banner tint and title
            // fade join it; on the first switch there is no current page, so those joins start the
            // sequence.
            TweenSettingsExtensions.Append(this._switchSequence, DG.Tweening.DOTweenModuleUI.DOFade(this._currentPage, 0f, 0.15f));
        }
        this._oldPage = this._currentPage;
        // menu must be 0 to 3; GetPage returns null for any other value and the alpha write would
        // fail.
        this._currentPage = this.GetPage(menu);
        // The new page is made transparent before it is activated, so it doesn't flash at full
        // alpha.
        this._currentPage.alpha = 0f;
        // Tints the banner to the selected color of the tab at the same index, so subMenuButtons
        // must have an entry for each page.
        TweenSettingsExtensions.Join(this._switchSequence, DG.Tweening.DOTweenModuleUI.DOColor(this.bannerImage, this.subMenuButtons[menu].selectedColor, 0.15f));
        TweenSettingsExtensions.Join(this._switchSequence, DG.Tweening.DOTweenModuleUI.DOFade(this.leftBannerTitle.GetText(), 0f, 0.15f));
        // A zero-length callback between the fades deactivates the old page, sets the new title
        // key and activates the new page while both are invisible.
        TweenSettingsExtensions.Append(this._switchSequence, DOVirtual.DelayedCall(0f, delegate ()
        {
            if (this._oldPage != null)
            {
                this._oldPage.gameObject.SetActive(false);
            }
            this.leftBannerTitle.Key = this.GetTitleKey(menu);
            this._currentPage.gameObject.SetActive(true);
        }, true));
        // Step three fades the new page and title back in over 0.15 s, so a full switch takes
        // about 0.3 s.
        TweenSettingsExtensions.Append(this._switchSequence, DG.Tweening.DOTweenModuleUI.DOFade(this._currentPage, 1f, 0.15f));
        TweenSettingsExtensions.Join(this._switchSequence, DG.Tweening.DOTweenModuleUI.DOFade(this.leftBannerTitle.GetText(), 1f, 0.15f));
        // For the deductions page, a callback joined to the fade-in rebuilds the deduction grid as
        // the page appears.
        if (this._currentPage == this.deductionPage)
        {
            TweenSettingsExtensions.Join(this._switchSequence, DOVirtual.DelayedCall(0f, delegate ()
            {
                this.deductionListMenu.SetupGrid();
            }, true));
        }
    }

    /// <summary>
    /// Localisation key per page index: 0 deductions, 1 suspects, 2 inventory (the evidence page in
    /// GetPage), 3 map; any other index gives an empty key.
    /// </summary>
    private string GetTitleKey(int menu)
    {
        string result;
        switch (menu)
        {
            case 0:
                result = "PlayerMenu.Deductions";
                break;
            case 1:
                result = "PlayerMenu.Suspects";
                break;
            case 2:
                result = "PlayerMenu.Inventory";
                break;
            case 3:
                result = "PlayerMenu.Map";
                break;
            default:
                result = "";
                break;
        }
        return result;
    }

    private CanvasGroup GetPage(int menu)
    {
        CanvasGroup result;
        switch (menu)
        {
            case 0:
                result = this.deductionPage;
                break;
            case 1:
                result = this.suspectsPage;
                break;
            case 2:
                result = this.evidencePage;
                break;
            case 3:
                result = this.mapPage;
                break;
            default:
                result = null;
                break;
        }
        return result;
    }

    public override void TurnOn()
    {
        base.TurnOn();
        if (this._turnSequence != null)
        {
            TweenExtensions.Kill(this._turnSequence);
        }
        // Marks the panel as animating until the tween's OnComplete clears it.
        _turningOffOrOn = true;
        prompts.SetActive(true);
        // Starts invisible and 1100 units below, then fades in over 0.15 s while rising to -30.
        canvasGroup.alpha = 0f;
        rectTransform.anchoredPosition = new Vector2(0f, -1100f);
        _turnSequence = TweenSettingsExtensions.SetUpdate<Sequence>(DOTween.Sequence(), true);
        TweenSettingsExtensions.Append(_turnSequence, TweenSettingsExtensions.SetEase<DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions>>(DG.Tweening.DOTweenModuleUI.DOFade(canvasGroup, 1f, 0.15f), Ease.Linear));
        TweenSettingsExtensions.Join(_turnSequence, DG.Tweening.DOTweenModuleUI.DOAnchorPosY(rectTransform, -30f, 0.15f));
        TweenSettingsExtensions.OnComplete<Sequence>(_turnSequence, delegate ()
        {
            // Input is enabled only once the panel has finished arriving.
            EnableInput();
            _turningOffOrOn = false;
        });
    }

    public override void TurnOff()
    {
        // Input goes off before the exit tween, so nothing reacts during the slide.
        DisableInput();
        if (this._turnSequence != null)
        {
            TweenExtensions.Kill(this._turnSequence);
        }
        _turningOffOrOn = true;
        prompts.SetActive(false);
        _turnSequence = TweenSettingsExtensions.SetUpdate<Sequence>(DOTween.Sequence(), true);
        TweenSettingsExtensions.Append(_turnSequence, TweenSettingsExtensions.SetEase<DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions>>(DG.Tweening.DOTweenModuleUI.DOFade(canvasGroup, 0f, 0.15f), Ease.Linear));
        // The fade takes 0.15 s and the slide 0.25 s, so the panel is invisible before it reaches
        // -1100.
        TweenSettingsExtensions.Join(_turnSequence, DG.Tweening.DOTweenModuleUI.DOAnchorPosY(rectTransform, -1100f, 0.25f));
        TweenSettingsExtensions.OnComplete<Sequence>(_turnSequence, delegate ()
        {
            _turningOffOrOn = false;
            // The base TurnOff runs only after the slide completes.
            base.TurnOff();
        });
    }

    private void CloseMenu(BaseButton button)
    {
        MenuService.Instance.CheckToPlayerMenu();
    }
}
