/*
 * Drives the settings top bar: turning it on or off slides and fades it, and switching tabs
 * cross-fades between the general, video and audio pages. Every sequence is built with
 * SetUpdate(true), so it runs on unscaled time and keeps playing while the time scale is zero.
 * _turningOffOrOn is true from the start of a slide until it completes, and this class enables
 * input once the slide-in ends. A finished page switch and a finished slide-in both call
 * ForceSettingsMenuButtonActive on the shown page's PauseMenu, so each page needs that component.
 */
using DG.Tweening;
public class SettingsMenuTopBar : TopBarMenu
{
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    private DG.Tweening.Sequence _turnSequence;
    public UnityEngine.CanvasGroup generalPage;
    public UnityEngine.CanvasGroup audioPage;
    public UnityEngine.CanvasGroup videoPage;
    
    public UnityEngine.GameObject prompts;

    private UnityEngine.CanvasGroup _currentPage;
    private UnityEngine.CanvasGroup _oldPage;
    
    /// <summary>
    /// Tab index 0 is general, 1 is video and 2 is audio; any other index gives null.
    /// </summary>
    private UnityEngine.CanvasGroup GetPage(int menu)
    {
        switch (menu)
        {
            case 0:
                return generalPage;
            
            case 1:
                return videoPage;
            
            case 2:
                return audioPage;
        }
        
        return null;
    }
    
    public override void SwitchMenu(int menu, bool playSound = true, int direction = 0)
    {
        base.SwitchMenu(menu, playSound);
        // Re-selecting the page already shown does nothing, so a switch to it still running plays
        // on to its end.
        if (GetPage(menu) == _currentPage)
            return;

        // Killing without completing skips the old switch's OnComplete, so its outgoing page is
        // hidden just below instead.
        _switchSequence?.Kill(false);
        
        if (_oldPage != null)
            _oldPage.gameObject.SetActive(false);
        
        _switchSequence = DG.Tweening.DOTween.Sequence().SetUpdate(true);
        
        if (_currentPage != null)
            _switchSequence.Append(_currentPage.DOFade(0f, 0.15f));

        _oldPage = _currentPage;
        
        _currentPage = GetPage(menu);
        _currentPage.alpha = 0f;
        
        // The old page fades out over 0.15 s, the new page is activated after a further 0.15 s
        // delay, and it then fades in over 0.15 s, about 0.45 s in all.
        _switchSequence.Append(DG.Tweening.DOVirtual.DelayedCall(0.15f, () =>
        {
            _currentPage.gameObject.SetActive(true);
            _currentPage.alpha = 0f;

        }, true));
        
        _switchSequence.Append(_currentPage.DOFade(1f, 0.15f));

        _switchSequence.OnComplete(() =>
        {
            if (_oldPage != null)
                _oldPage.gameObject.SetActive(false);
            
            _currentPage.gameObject.GetComponent<PauseMenu>().ForceSettingsMenuButtonActive();
        });
    }
    
    public override void TurnOn()
    {
        base.TurnOn();
        
        _turnSequence?.Kill(false);

        _turningOffOrOn = true;
        
        prompts.SetActive(true);
        
        canvasGroup.alpha = 0f;
        // The bar starts 1100 units down and rises to -30 while it fades in, both over 0.15 s.
        rectTransform.anchoredPosition = new UnityEngine.Vector2(0f, -1100f);
        
        _turnSequence = DG.Tweening.DOTween.Sequence().SetUpdate(true);
        
        _turnSequence.Append(canvasGroup.DOFade(1f, 0.15f).SetEase(Ease.Linear));
        _turnSequence.Join(rectTransform.DOAnchorPosY(-30f, 0.15f));

        _turnSequence.OnComplete(() =>
        {
            EnableInput();

            _turningOffOrOn = false;
            
            _currentPage.gameObject.GetComponent<PauseMenu>().ForceSettingsMenuButtonActive();
        });
    }
    
    public override void TurnOff()
    {
        DisableInput();
        
        _turnSequence?.Kill(false);

        _turningOffOrOn = true;

        prompts.SetActive(false);
        
        _turnSequence = DG.Tweening.DOTween.Sequence().SetUpdate(true);
        
        _turnSequence.Append(canvasGroup.DOFade(0f, 0.15f).SetEase(Ease.Linear));
        _turnSequence.Join(rectTransform.DOAnchorPosY(-1100f, 0.25f));

        _turnSequence.OnComplete(() =>
        {
            _turningOffOrOn = false;
            
            base.TurnOff();
        });
    }
}
