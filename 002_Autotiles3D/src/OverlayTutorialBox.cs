/*
 * Paged tutorial popup that steps through a TutorialMessageSO's messages with arrows, keys or
 * clicks, and allows closing only after the last page has been reached. SetupTutorial loads the
 * asset and shows page one. Each page change runs a slide-and-fade sequence that keeps input
 * disabled until it ends. Closing fades out, sets the tutorial's flag and may exit the menu, then
 * after the fade may open a player menu page or the investigate menu. Fades use unscaled time, so
 * they run while the game is paused.
 */
using System;
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class OverlayTutorialBox : MenuInput
{
    public RectTransform rectTransform;
    private TutorialMessageSO _currentTutorial;
    public SettingsMenuArrowButton leftArrow;
    public SettingsMenuArrowButton rightArrow;

    public TextMeshProUGUI valueText;
    public VideoPlayer videoPlayer;
    public LocalizableTMPText message;
    public LocalizableTMPText title;
    public CanvasGroup canvasGroup;
    private Sequence _messageSequence;
    public GameObject closePrompt;
    private bool _canClose;
    public BaseButton promptCloseButton;

    public Action OnClose;

    protected override void AcceptDown()
    {
        base.AcceptDown();
        if (_canClose)
        {
            CloseMenu();
        }
    }

    protected override void Mouse0Down()
    {
        // A click anywhere except on an active, hovered left arrow advances one page; TryMoveRight
        // ignores it on the last page.
        if (!leftArrow.isActiveAndEnabled || !leftArrow.IsEntered)
        {
            TryMoveRight(_currentPosition + new Vector2Int(1, 0));
        }
    }

    private Sequence _turnSequence;

    public override void TurnOn()
    {
        base.TurnOn();
        AudioService.Instance.PlaySound("audio_ui_tutorial_popup", Vector3.zero);
        // Killing an earlier sequence without completing it stops a pending fade-out from running
        // its completion callback.
        _turnSequence?.Kill();
        canvasGroup.alpha = 0f;
        _turningOffOrOn = true;
        // Input stays off through the 0.3 s delay and the 0.25 s fade-in, so the box cannot be
        // paged or closed until it is fully visible.
        DisableInput();
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.AppendInterval(0.3f);
        _turnSequence.Append(canvasGroup.DOFade(1f, 0.25f).SetEase(Ease.Linear));
        _turnSequence.OnComplete(() =>
        {
            _turningOffOrOn = false;
            EnableInput();
        });
    }

    public override void TurnOff()
    {
        DisableInput();
        _turnSequence?.Kill();
        _turningOffOrOn = true;
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.Append(canvasGroup.DOFade(0f, 0.15f).SetEase(Ease.Linear));
        // base.TurnOff and the follow-up menu opening run only after the 0.15 s fade completes.
        _turnSequence.OnComplete(() =>
        {
            _turningOffOrOn = false;
            base.TurnOff();
            TryFinishCloseMenu();
        });
    }

    private void TryFinishCloseMenu()
    {
        // -1 means no page. Any other value opens that player menu page and waits for the HUD to
        // reappear before the closing conversation.
        if (_currentTutorial.openSubMenu != -1)
        {
            MenuService.Instance.OpenPlayerMenuOnSpecificPage(_currentTutorial.openSubMenu);
            MenuService.Instance.OnHideHUD += TryStartTutorialAfterConvo;
        }
        else if (!_currentTutorial.exitMenu)
        {
            MenuService.Instance.OpenInvestigateMenu();
        }
    }

    private void CloseMenu()
    {
        TurnOff();
        // The flag is set, the menu exited and OnClose raised at once, before the fade-out
        // finishes.
        if (_currentTutorial.boolToSet != null)
        {
            BoolService.SetBool(_currentTutorial.boolToSet.name, true);
        }

        if (_currentTutorial.exitMenu)
        {
            MenuService.Instance.ExitMenu();
        }

        OnClose?.Invoke();
    }

    private void TryStartTutorialAfterConvo(bool hide)
    {
        // Only the HUD showing again removes the handler, so it acts once per close. The
        // conversation plays if one is set and its check is absent or passes.
        if (!hide)
        {
            MenuService.Instance.OnHideHUD -= TryStartTutorialAfterConvo;
            if (_currentTutorial.conversationOnClose != null)
            {
                if (_currentTutorial.checkForConvoOnClose == null || _currentTutorial.checkForConvoOnClose.Output())
                {
                    DialogueService.Instance.PlayConversation(_currentTutorial.conversationOnClose.name);
                }
            }
        }
    }

    protected override void OnEnable()
    {
        // The arrows are activated before base.OnEnable. Navigation is horizontal only, with no
        // wrap and no hold-repeat.
        leftArrow.gameObject.SetActive(true);
        rightArrow.gameObject.SetActive(true);
        base.OnEnable();
        leftArrow.OnPressed += LeftArrowPressed;
        rightArrow.OnPressed += RightArrowPressed;
        _yMovement = false;
        _xMovement = true;
        _holdMoving = false;
        _xWrap = false;
        _yWrap = false;
        EnableInput();
        _canClose = false;
        closePrompt.SetActive(false);
        canvasGroup.alpha = 0f;
        _currentPosition = new Vector2Int(0, 0);
        CheckArrowsForEnable();
        promptCloseButton.OnPressed += CloseMenu;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        leftArrow.OnPressed -= LeftArrowPressed;
        rightArrow.OnPressed -= RightArrowPressed;
        _canClose = false;
        closePrompt.SetActive(false);
        promptCloseButton.OnPressed -= CloseMenu;
    }

    private void CloseMenu(BaseButton button)
    {
        CloseMenu();
    }

    public void SetupTutorial(TutorialMessageSO tutorialMessages)
    {
        _currentTutorial = tutorialMessages;
        // _xLength is the page count. The list needs at least one message, since SetMessage reads
        // index 0.
        _xLength = _currentTutorial.messages.Count;
        valueText.text = $"1/{_xLength}";
        title.Key = _currentTutorial.titleKey;
        _currentPosition.x = 0;
        SetMessage();
    }

    private void SetMessage(bool backwards = false)
    {
        // The video clip changes at once. The box then fades out over 0.1 s while sliding 300
        // units away (left going forward, right going back). After a 0.05 s step it jumps to the
        // opposite side and updates the text, then fades back in over 0.2 s while sliding to 0.
        var currentMessage = _currentTutorial.messages[_currentPosition.x];
        videoPlayer.clip = currentMessage.videoClip;
        DisableInput();
        _messageSequence?.Kill();
        _messageSequence = DOTween.Sequence().SetUpdate(true);
        _messageSequence.Append(canvasGroup.DOFade(0f, 0.1f));
        _messageSequence.Join(rectTransform.DOAnchorPosX(300 * (backwards ? 1 : -1), 0.1f));
        _messageSequence.Append(DOVirtual.DelayedCall(0.05f, () =>
        {
            rectTransform.anchoredPosition = new Vector2(-300 * (backwards ? 1 : -1), rectTransform.anchoredPosition.y);
            message.Key = currentMessage.messageKey;
            valueText.text = $"{_currentPosition.x + 1}/{_xLength}";
            // This runs 0.1 s in, after CheckArrowsForEnable has updated the arrows. _canClose
            // latches true once the right arrow is hidden on the last page, and paging back does
            // not reset it.
            if (!_canClose)
            {
                _canClose = !rightArrow.gameObject.activeSelf;
            }
        }, true));
        _messageSequence.Append(canvasGroup.DOFade(1f, 0.2f));
        _messageSequence.Join(rectTransform.DOAnchorPosX(0f, 0.2f));
        _messageSequence.OnComplete(() =>
        {
            EnableInput();
            if (_canClose)
            {
                closePrompt.SetActive(true);
            }
        });
    }

    private void LeftArrowPressed(BaseButton button)
    {
        ChangeValue(-1);
        CheckArrowsForEnable();
    }

    private void RightArrowPressed(BaseButton button)
    {
        ChangeValue(1);
        CheckArrowsForEnable();
    }

    protected virtual void ChangeValue(int change)
    {
        // Clamped to 0 through _xLength-1. With 5 pages, +1 from index 4 stays at 4 but still
        // replays the transition.
        _currentPosition.x = Mathf.Clamp(_currentPosition.x + change, 0, _xLength - 1);
        SetMessage(change < 0);
        AudioService.Instance.PlaySound("audio_ui_general_navigate", Vector3.zero);
    }

    protected void CheckArrowsForEnable()
    {
        // With a single page both arrows are hidden.
        leftArrow.gameObject.SetActive(_currentPosition.x != 0);
        rightArrow.gameObject.SetActive(_currentPosition.x != _xLength - 1);
    }

    /// <summary>
    /// Acts only on a target one step left or right that lies inside 0 to _xLength-1. For example,
    /// from index 2 a target of 1 goes left, while from 0 a target of -1 is ignored.
    /// </summary>
    protected override void UpdatePosition(Vector2Int position)
    {
        TryMoveLeft(position);
        TryMoveRight(position);
    }

    private void TryMoveLeft(Vector2Int position)
    {
        if (position.x < _currentPosition.x && position.x > -1)
        {
            LeftArrowPressed(null);
            leftArrow.KeyPressedAnimation();
        }
    }

    private void TryMoveRight(Vector2Int position)
    {
        if (position.x > _currentPosition.x && position.x < _xLength)
        {
            rightArrow.KeyPressedAnimation();
            RightArrowPressed(null);
        }
    }
}
