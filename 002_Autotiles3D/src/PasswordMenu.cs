/*
 * A combination lock screen: AcceptDown compares each PasswordButton's position with the expected
 * index in correctIndicies, and with index4 when Use4Index is set. A match locks input and plays
 * the success effects; after 1.55 s it restores the UI map, closes, and starts the
 * correctAfterConvo conversation. A miss marks each button correct or incorrect and shakes them,
 * and repeated misses show a help label. Enabling enters the menu state and hooks the close and
 * accept buttons, disabling undoes both, and closing deactivates baseObject.
 */
using System.Collections.Generic;
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PasswordMenu : HorizontalListMenu
{
    /// <summary>
    /// Expected positions for the first three buttons, compared as floats against each button's
    /// position; the hut lock overwrites this on enable.
    /// </summary>
    public Vector3 correctIndicies;
    public TextAsset correctAfterConvo;
    public BaseButton closeButton;
    public BaseButton acceptButton;
    public BaseButton acceptPromptButton;
    public CanvasGroup wrongMessageCanvasGroup;
    public InvestigateStarEffect starEffect;

    /// <summary>
    /// Filled in Start by casting every entry in buttons, so each entry must be a PasswordButton;
    /// AcceptDown checks them by this index order.
    /// </summary>
    private List<PasswordButton> _buttons = new List<PasswordButton>();
    public static bool On;
    public bool isSheepScreen;
    public bool isHutLock;
    public Image lockImage;
    public Sprite tick;
    public bool Use4Index;
    public int index4;

    private int _wrongCount;
    public LocalizableTMPText wrongLabelText;
    private Sequence _correctSequence;

    void Start()
    {
        foreach (BaseButton button in buttons)
        {
            _buttons.Add((PasswordButton) button);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        closeButton.OnPressed += CloseMenu;
        acceptButton.OnPressed += CheckCorrect;
        acceptPromptButton.OnPressed += CheckCorrect;
        
        MenuService.Instance.EnterMenu();
        On = true;

        // The miss count and help label reset on every enable, so the help appears only after
        // three misses in one visit.
        _wrongCount = 0;
        if (wrongLabelText != null)
        {
            wrongLabelText.gameObject.SetActive(false);
        }
        
        DOVirtual.DelayedCall(2 * Time.deltaTime, delegate { UpdatePosition(Vector2Int.zero); });
        
        if (isHutLock)
        {
            // The hut lock answer depends on the current language. Two languages are fixed here.
            // Others use their language entry's hutLockDD2 when it has three values and a first
            // value other than -1, with each value clamped to 0..3; for example {1, 5, -2} gives
            // (1, 3, 0). Anything else falls back to (2, 3, 1).
            switch (SettingsService.Instance.CurrentLanguage)
            {
                case "German":
                    correctIndicies = new Vector3(2, 1, 3);
                    break;
                case "English":
                    correctIndicies = new Vector3(2, 3, 1);
                    break;
                default:
                {
                    // Is this language supported by the base code? If not see if its in the languages custom dropdown order
                    var lang = MainService.Instance.LanguageService.Languages
                        .Find(x => x.NameKey == SettingsService.Instance.CurrentLanguage);
                    if (lang != null)
                    {
                        if (lang.hutLockDD2.Length == 3 && lang.hutLockDD2[0] != -1)
                        {
                            correctIndicies = new Vector3(Mathf.Clamp(lang.hutLockDD2[0], 0, 3), Mathf.Clamp(lang.hutLockDD2[1], 0, 3), Mathf.Clamp(lang.hutLockDD2[2], 0, 3));
                        }
                        else
                        {
                            correctIndicies = new Vector3(2, 3, 1);
                        }
                    }
                    else
                    {
                        correctIndicies = new Vector3(2, 3, 1);
                    }
                    break;
                }
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        closeButton.OnPressed -= CloseMenu;
        acceptButton.OnPressed -= CheckCorrect;
        acceptPromptButton.OnPressed -= CheckCorrect;
        
        MenuService.Instance.ExitMenu();
        On = false;
    }

    protected override void UpdatePosition(Vector2Int position)
    {
        // Returning early for an unchanged position stops the navigate sound from replaying when
        // the cursor has not moved.
        if (position == _currentPosition)
        {
            return;
        }
        
        base.UpdatePosition(position);
        
        if (!_firstFrame)
        {
            AudioService.Instance.PlaySound("audio_ui_book_navigate");
        }
    }

    protected override void EnteredButtonFromMouse()
    {    
        AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }

    protected override void AcceptDown()
    {
        base.AcceptDown();
        AnimateAcceptButton();
        
        bool corr1 = _buttons[0].GetPosition() == correctIndicies.x;
        bool corr2 = _buttons[1].GetPosition() == correctIndicies.y;
        bool corr3 = _buttons[2].GetPosition() == correctIndicies.z;
        // corr4 stays false without Use4Index, and the check below ignores it in that case.
        bool corr4 = false;
        if (Use4Index)
        {
             corr4 = _buttons[3].GetPosition() == index4;
        }
        if (corr1 && corr2 && corr3 && (!Use4Index || corr4))
        {
            _correctSequence?.Kill();
            foreach (PasswordButton button in _buttons)
            {
                button.SetStrokeColor(DeductionWordButton.ResultType.Hidden);
            }
            acceptButton.image.color = Color.white;
            
            // The empty action map blocks input while the success effects play; the delayed call
            // switches back to UI before closing.
            InputService.SetActionMap("Empty");
            foreach (var word in _buttons)
            {
                word.OnCorrect();
            }
            
            AudioService.Instance.PlaySound("audio_ui_inspect_clue_select");
            
            starEffect.AnimateStars();
            
            if (lockImage != null && tick != null)
            {
                lockImage.sprite = tick;
                lockImage.rectTransform.sizeDelta = new Vector2(100, 100);
            }

            _correctSequence = DOTween.Sequence().SetUpdate(true);
            _correctSequence.Append(DOVirtual.DelayedCall(1.55f, delegate
            {
                if (isSheepScreen)
                {
                    AudioService.Instance.PlaySound("audio_pc_unlock");
                }
                InputService.SetActionMap("UI");
                CloseMenu();
                DialogueService.Instance.PlayConversation(correctAfterConvo.name);
            }));
        }
        else
        {
            _buttons[0].SetStrokeColor(corr1 ? DeductionWordButton.ResultType.Correct : DeductionWordButton.ResultType.Incorrect);
            _buttons[1].SetStrokeColor(corr2 ? DeductionWordButton.ResultType.Correct : DeductionWordButton.ResultType.Incorrect);
            _buttons[2].SetStrokeColor(corr3 ? DeductionWordButton.ResultType.Correct : DeductionWordButton.ResultType.Incorrect);
            if (Use4Index)
            {
                _buttons[3].SetStrokeColor(corr4 ? DeductionWordButton.ResultType.Correct : DeductionWordButton.ResultType.Incorrect);
            }
            AudioService.Instance.PlaySound("audio_ui_general_error");
            WrongShake();
            
            _wrongCount += 1;
            // Misses 1 and 2 only shake; from the third miss on, each miss shows the label and
            // sets it to the red help text again.
            if (_wrongCount > 2)
            {
                if (wrongLabelText != null)
                {
                    wrongLabelText.gameObject.SetActive(true);
                    wrongLabelText.GetText().color = new Color(191 / 255f, 48 / 255f, 48 / 255f);
                    wrongLabelText.Key = "Deduction.WrongHelp";
                }
            }
        }
    }
    
    /// <summary>
    /// Lets both accept buttons run the same check as the accept key.
    /// </summary>
    private void CheckCorrect(BaseButton button)
    {
        AcceptDown();
    }

    private Tween _checkCorrectTween;
    private void AnimateAcceptButton()
    {
        _checkCorrectTween?.Kill();
        // Snaps the accept button to 85% size and springs it back over 0.7 s; killing the previous
        // tween first lets rapid presses restart it from 85%.
        acceptButton.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        _checkCorrectTween = acceptButton.transform.DOScale(1f, 0.7f).SetEase(Ease.OutBack, 3).SetUpdate(true);
    }

    private Sequence _shakeSequence;
    private void WrongShake()
    {
        // Kill(true) jumps a running shake to its end before the fade and new shakes are built.
        _shakeSequence?.Kill(true);
        wrongMessageCanvasGroup.alpha = 1;

        _shakeSequence = DOTween.Sequence().SetUpdate(true);
        _shakeSequence.Append(wrongMessageCanvasGroup.DOFade(0, 2).SetEase(Ease.InSine));
        foreach (BaseButton button in buttons)
        {
            _shakeSequence.Join(button.rectTransform.DOShakeAnchorPos(0.15f, 10f));
        }
    }

    private void CloseMenu()
    {
        baseObject.SetActive(false);
    }
    /// <summary>
    /// Matches the OnPressed signature so the close button can subscribe to it.
    /// </summary>
    private void CloseMenu(BaseButton button)
    {
        CloseMenu();
    }
    
    protected override void StartDown()
    {
        base.StartDown();
        CloseMenu();
    }
    protected override void DeclineDown()
    {
        base.DeclineDown();
        CloseMenu();
    }
}
