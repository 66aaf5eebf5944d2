/*
 * Shows a deduction as scrollable text whose linked words become clickable slots, and lets the
 * player fill each slot from a popup word list until every slot holds a correct word. Setup reads
 * the link positions out of the laid-out text, places one button per link, groups the buttons into
 * navigation rows and restores saved answers. Each pick from the popup goes through WordSelected,
 * which records the word and calls CheckForCorrect to colour the slots and choose a feedback
 * label. A solved deduction plays a stamp-and-signature sequence before handing off to a
 * conversation or closing the menu. Answers for every deduction live in one static dictionary that
 * Save copies and Load replaces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxviVex.InputSystem;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Grid menu whose rows are the lines of deduction text that contain word slots; navigation, cursor
/// and button handling come from the base class and are tuned by the overrides below.
/// </summary>
public class DeductionWordMenu : BaseScrollGridMenu
{
    public GameObject prefab;
    public TextMeshProUGUI deductionText;

    public DeductionWordPopupMenu wordSelectMenu;

    private List<DeductionWordButton> _wordButtons = new List<DeductionWordButton>();
    private DeductionSO _currentDeduction;

    /// <summary>
    /// Answers for all deductions, keyed by the deduction asset's name and shared by every
    /// instance. Each entry's currentWords is indexed in correctWordList order, not in on-screen
    /// link order, so every access from a button index goes through _wordOrderList.
    /// </summary>
    private static Dictionary<string, DeductionWorkSave> currentAnswers = new Dictionary<string, DeductionWorkSave>();

    public RectTransform wrongLabel;
    public Image doneStamp;
    public Image signature;
    public Image bigStamp;

    public LocalizableTMPText wrongLabelText;

    public List<Sprite> signatureSprites = new List<Sprite>();
    public List<Sprite> bigStampSprites = new List<Sprite>();

    public CanvasGroup canvasGroup;

    private bool _firstTimeEnable = true;
    public DeductionSO testDeduction;

    private Sequence _alphaSequence;

    /// <summary>
    /// Static event raised once when a non-trailer deduction is solved through a word pick, before
    /// the completion animation starts.
    /// </summary>
    public static Action OnCompleteDeduction;

    protected override void UpdatePosition(Vector2Int position)
    {
        // Moving to the cell already selected does nothing, so no sound plays and no scroll
        // starts.
        if (position == _currentPosition)
        {
            return;
        }
        base.UpdatePosition(position);
        // The first-frame check keeps the navigate sound from playing for the initial selection.
        if (!_firstFrame)
        {
            AudioService.Instance.PlaySound("audio_ui_book_navigate");
            // Only the last and first rows force a scroll, to the bottom (0) and top (1) of the
            // view. Middle rows leave the scroll to the base class. SetUpdate(true) runs the tween
            // on unscaled time, so it still moves when the game's time scale is zero.
            if (position.y == buttonRows.Count - 1)
            {
                _moveTween?.Kill();
                _moveTween = scrollView.GetComponent<ScrollRect>().DONormalizedPos(new Vector2(0f, 0f), 0.15f).SetUpdate(true);
            }
            else if (position.y == 0)
            {
                _moveTween?.Kill();
                _moveTween = scrollView.GetComponent<ScrollRect>().DONormalizedPos(new Vector2(0f, 1f), 0.15f).SetUpdate(true);
            }
        }
    }

    protected override void EnteredButtonFromMouse()
    {
        base.EnteredButtonFromMouse();
        AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }

    public void SetDeselectOnDisable()
    {
        // With this set, the menu deselects when it is disabled. EnableInput clears it again.
        _deselectOnDisable = true;
    }

    private void Start()
    {
        // Subscribed once for the lifetime of the object, so every word picked in the popup
        // reaches WordSelected.
        wordSelectMenu.OnWordSelected += WordSelected;
        if (testDeduction != null)
        {
            // A test deduction switches to trailer mode, which shifts button and popup offsets and
            // skips the completion sequence in WordSelected.
            _isTrailer = true;
            Setup(testDeduction);
            SetupButtons();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed here and removed in OnDisable so that re-enabling never adds the handler
        // twice.
        OnMoveEarly += CheckEarlyMove;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OnMoveEarly -= CheckEarlyMove;
        // Resets selection and cursor without the back sound. The enabled = false inside CloseMenu
        // matches the disable already under way.
        CloseMenu(false);
    }

    public override bool EnableInput()
    {
        _deselectOnDisable = false;
        if (_firstTimeEnable)
        {
            // Row -1 lies before the first row, so the menu opens with no word slot selected.
            // CloseMenu puts the same value back for the next opening.
            _currentPosition = new Vector2Int(0, -1);
            _firstTimeEnable = false;
        }
        if (base.EnableInput())
        {
            // These settings apply only when the base class accepted the input change. Slots in a
            // row can be at any x, so x bounds are ignored and neither axis wraps around.
            _ignoreXBounds = true;
            _yWrap = false;
            _xWrap = false;
            return true;
        }

        return false;
    }

    private void Desetup()
    {
        buttonRows.Clear();
        // Destroys every word button, walking from the end, and empties both the row groups and
        // the button list so a new Setup starts from nothing.
        for (int i = _wordButtons.Count - 1; i > -1; i--)
        {
            Destroy(_wordButtons[i].gameObject);
        }
        _wordButtons.Clear();
    }

    public static Dictionary<string, DeductionWorkSave> Save()
    {
        // Each entry is copied through Copy, so later edits to the live answers do not change the
        // returned save data.
        Dictionary<string, DeductionWorkSave> answersCopy = new Dictionary<string, DeductionWorkSave>();
        foreach (KeyValuePair<string, DeductionWorkSave> item in currentAnswers)
        {
            answersCopy.Add(item.Key, item.Value.Copy());
        }
        return answersCopy;
    }

    public static void Load(Dictionary<string, DeductionWorkSave> saveData)
    {
        // The passed dictionary is used as it is, not copied, so the menu keeps writing into the
        // caller's object.
        currentAnswers = saveData;
        //Checks if the infatuation/ dirty work deductions are both completed,
        //if they are the infatuation deduction is undone
        if (currentAnswers != null)
        {
            DoneFinalDeductions();
        }
    }

    /// <summary>
    /// Maps each link index (the order of buttons on screen) to an index into correctWordList and
    /// currentWords.
    /// </summary>
    private List<int> _wordOrderList;

    /// <summary>
    /// Collects the number written after each 'K' in the text, one or two digits, and turns it into
    /// a zero-based index. For example, "K3" adds 2 and "K12" adds 11. After a two-digit number the
    /// second digit is skipped, and digits without a 'K' directly before them are ignored. Setup
    /// indexes the result by link number, so the markers have to appear in the same order as the
    /// links.
    /// </summary>
    private List<int> SetupWordButtonOrder(string text)
    {
        List<int> wordOrder = new List<int>();
        for (int i = 0; i < text.Length; i++)
        {
            if (Char.IsDigit(text[i]))
            {
                if (i - 1 >= 0 && text[i - 1] == 'K')
                {
                    if (i + 1 < text.Length && Char.IsDigit(text[i + 1]))
                    {
                        wordOrder.Add(-1 + int.Parse(text[i].ToString() + text[i + 1].ToString()));
                        i++;
                    }
                    else
                    {
                        wordOrder.Add(-1 + int.Parse(text[i].ToString()));
                    }
                }
                
            }
        }
        return wordOrder;
    }

    public void Setup(DeductionSO deductionSO)
    {
        // Reopening the same deduction keeps its existing buttons, answers and scroll state.
        if (deductionSO == _currentDeduction)
        {
            return;
        }
        wordSelectMenu.baseObject.SetActive(false);
        Desetup();
        _currentDeduction = deductionSO;

        // Puts the label back under this menu before the layout branches below may move it to the
        // grandparent.
        wrongLabelText.transform.SetParent(transform);

        doneStamp.gameObject.SetActive(false);
        wrongLabel.gameObject.SetActive(false);

        if (_imageObject != null)
        {
            Destroy(_imageObject);
        }

        if (deductionSO == null)
        {
            // With no deduction, the text is cleared and the content shrinks to 100 units. No
            // buttons or answers are created.
            deductionText.text = "";
            content.sizeDelta = new Vector2(content.sizeDelta.x, 100f);
            return;
        }
        if (_currentDeduction.picturePrefab != null)
        {
            _imageObject = Instantiate(_currentDeduction.picturePrefab, content);
            // Sibling index 1 places the picture directly after the content's first child.
            _imageObject.transform.SetSiblingIndex(1);
        }
        _attemptsThisSetup = 0;
        // Stamp and wrong-label positions come from a fixed table keyed by deduction name and
        // language. In some cases the label text also moves to the grandparent so it is not
        // clipped with the content. For example, Deduction.Client puts the stamp at (-10, -75) in
        // German and (-50, -160) in any other language. Unlisted cases fall back to (-50, -270)
        // and (-36, -65).
        if (deductionSO.NameKey == "Deduction.Profession" || deductionSO.NameKey == "Deduction.Presents" || deductionSO.NameKey == "Deduction.Profession2" || deductionSO.NameKey == "Deduction.Dirty_Work" || deductionSO.NameKey == "Deduction.Infatuation" || deductionSO.NameKey == "Deduction.Vouchers")
        {
            doneStamp.rectTransform.anchoredPosition = new Vector2(-50f, -60f);
            wrongLabelText.transform.SetParent(transform.parent.parent);
            wrongLabel.anchoredPosition = new Vector2(-36f, -46f);
        }
        else if (deductionSO.NameKey == "Deduction.Client")
        {
            int y = SettingsService.Instance.CurrentLanguage == "German" ? -75 : -160;
            int x = SettingsService.Instance.CurrentLanguage == "German" ? -10 : -50;
            doneStamp.rectTransform.anchoredPosition = new Vector2(x, y);
            wrongLabel.anchoredPosition = new Vector2(-36f, -65f);
        }
        else if (SettingsService.Instance.CurrentLanguage == "Korean")
        {
            if (deductionSO.NameKey == "Deduction.Ritual" || deductionSO.NameKey == "Deduction.Disguise" || deductionSO.NameKey == "Deduction.Parent" || deductionSO.NameKey == "Deduction.Culprit") 
            {
                doneStamp.rectTransform.anchoredPosition = new Vector2(-50f, -160f);
                wrongLabelText.transform.SetParent(transform.parent.parent);
                wrongLabel.anchoredPosition = new Vector2(-36f, -46f);
            }
            else
            {
                doneStamp.rectTransform.anchoredPosition = new Vector2(-50f, -270f);
                wrongLabel.anchoredPosition = new Vector2(-36f, -65f);
            }
        }
        else if (SettingsService.Instance.CurrentLanguage == "Chinese")
        {
            if (deductionSO.NameKey == "Deduction.Ritual" || deductionSO.NameKey == "Deduction.Disguise" || deductionSO.NameKey == "Deduction.Parent" || deductionSO.NameKey == "Deduction.Dodgy") 
            {
                doneStamp.rectTransform.anchoredPosition = new Vector2(-50f, -160f);
                wrongLabelText.transform.SetParent(transform.parent.parent);
                wrongLabel.anchoredPosition = new Vector2(-36f, -46f);
            }
            else
            {
                doneStamp.rectTransform.anchoredPosition = new Vector2(-50f, -270f);
                wrongLabel.anchoredPosition = new Vector2(-36f, -65f);
            }
        }
        else if (SettingsService.Instance.CurrentLanguage == "German")
        {
            if (deductionSO.NameKey == "Deduction.Culprit" || deductionSO.NameKey == "Deduction.Girlfriend")
            {
                doneStamp.rectTransform.anchoredPosition = new Vector2(-50f, -160f);
                wrongLabel.anchoredPosition = new Vector2(-36f, -65f);
            }    
            else if (deductionSO.NameKey == "Deduction.Disguise") 
            {
                doneStamp.rectTransform.anchoredPosition = new Vector2(-50f, -80f);
                wrongLabelText.transform.SetParent(transform.parent.parent);
                wrongLabel.anchoredPosition = new Vector2(-36f, -46f);
            }
            else
            {
                doneStamp.rectTransform.anchoredPosition = new Vector2(-50f, -270f);
                wrongLabel.anchoredPosition = new Vector2(-36f, -65f);
            }
        }
        else
        {
            doneStamp.rectTransform.anchoredPosition = new Vector2(-50f, -270f);
            wrongLabel.anchoredPosition = new Vector2(-36f, -65f);
        }

        // Any earlier fade is killed first. That also kills the button repositioning calls
        // inserted into it by a previous Setup. The content then waits 0.15 s fully transparent
        // and fades in over 0.25 s on unscaled time.
        _alphaSequence?.Kill();
        canvasGroup.alpha = 0f;
        _alphaSequence = DOTween.Sequence().SetUpdate(true);
        _alphaSequence.AppendInterval(0.15f);
        _alphaSequence.Append(canvasGroup.DOFade(1f, 0.25f));

        // The content is made tall before the text is laid out, and the real height is set after
        // the buttons are placed.
        content.sizeDelta = new Vector2(content.sizeDelta.x, 1500f);
        content.anchoredPosition = new Vector2(0f, 0f);
        deductionText.text = LocalizationService.GetLocalisedText(deductionSO.TextKey);
        _wordOrderList = SetupWordButtonOrder(LocalizationService.GetLocalisedText(deductionSO.TextKey, true));
        // Forces the text to lay out now so that linkCount and the character positions read below
        // match the new text.
        deductionText.ForceMeshUpdate();

        int yIndex = -1;
        for (int i = 0; i < deductionText.textInfo.linkCount; i++)
        {
            // One button is made for each link in the text. Its first position is the bottom-left
            // of the link's first character, lowered by 4 units in trailer mode or by 12
            // otherwise.
            GameObject buttonObject = Instantiate(prefab, transform);
            RectTransform rectTrans = buttonObject.GetComponent<RectTransform>();
            rectTrans.anchoredPosition = SetButtonPosition(i) + (_isTrailer ? new Vector2(0, -4f) : new Vector2(0, -12f));

            // A button starts a new row when its world y differs from the first button of the
            // current row. For i == 0 the || short-circuits, so buttonRows[-1] is never read.
            if (i == 0 || buttonObject.transform.position.y != buttonRows[yIndex].items[0].transform.position.y)
            {
                yIndex++;
                buttonRows.Add(new BaseButtonGroup { items = new List<BaseButton>() });
            }

            buttonRows[yIndex].items.Add(buttonObject.GetComponent<BaseButton>());

            DeductionWordButton deductionWordButton = buttonObject.GetComponent<DeductionWordButton>();
            // The button's colour comes from the word type of the correct word that this slot maps
            // to.
            deductionWordButton.SetupColor(deductionSO.correctWordList[_wordOrderList[i]].wordType);
            _wordButtons.Add(deductionWordButton);

            int index = i;
            // After 0.12 s, or two frames if that is longer, each button is placed again and
            // switched to a top-left pivot. The world position is kept across the anchor change,
            // and the button is then raised 40 units. The null check covers buttons destroyed
            // before the call fires.
            _alphaSequence.Insert(0, DOVirtual.DelayedCall(Mathf.Max(0.12f, Time.unscaledDeltaTime * 2), () =>
            {
                if (rectTrans != null)
                {
                    // pivot at top-left
                    rectTrans.anchoredPosition = SetButtonPosition(index) + (_isTrailer ? new Vector2(0, -4f) : new Vector2(0, -12f));
                    Vector3 worldPosition = rectTrans.position;
                    rectTrans.anchorMin = new Vector2(0, 1);
                    rectTrans.anchorMax = new Vector2(0, 1);
                    rectTrans.pivot = new Vector2(0, 1);
                    rectTrans.position = worldPosition;
                    rectTrans.anchoredPosition += new Vector2(0, 40f);
                }
            }, true));
        }

        //Sets the content size
        content.sizeDelta = new Vector2(content.sizeDelta.x, deductionText.textBounds.size.y + 50f);
        // Presents gets 44 extra units of height. Any other text taller than 605 units gets 12.
        if (deductionSO.NameKey ==  "Deduction.Presents")
        {
            content.sizeDelta += new Vector2(0, 44);
        }
        else if (content.sizeDelta.y > 605f)
        {
            content.sizeDelta += new Vector2(0f, 12f);
        }

        if (currentAnswers.ContainsKey(_currentDeduction.name))
        {
            // A saved entry whose words were cleared or whose slot count no longer matches the
            // buttons is replaced by an empty save. This is also how a deduction reset by
            // UnDoFinalDeduction starts over.
            if ((currentAnswers[_currentDeduction.name].currentWords == null || currentAnswers[_currentDeduction.name].currentWords.Count != _wordButtons.Count))
            {
                currentAnswers[_currentDeduction.name] = new DeductionWorkSave(_currentDeduction.correctWordList.Count);
            }
            else
            {
                for (int i = 0; i < _wordButtons.Count; i++)
                {
                    // The saved word is read at the mapped index and shown on the button at link
                    // index i, using the language's alternative word type.
                    string wordName = currentAnswers[_currentDeduction.name].currentWords[_wordOrderList[i]];
                    if (wordName != null)
                    {
                        _wordButtons[i].SetWord(PlayerInventory.GetItem<InventoryItem>(wordName), true, GetAlternativeWordType(i));
                    }
                }
            }
        }
        else
        {
            currentAnswers.Add(_currentDeduction.name, new DeductionWorkSave(_currentDeduction.correctWordList.Count));
        }

        // Run once after restoring, so saved answers show their colours, label and stamp at once.
        // A filled but wrong restore also counts as one attempt.
        CheckForCorrect();
        content.anchoredPosition = new Vector2(0f, 0f); //I am not sure why this is needed, but it is.
    }

    private Vector2 SetButtonPosition(int linkIndex)
    {
        // Returns the bottom-left corner, in the text's local space, of the first character in the
        // given link.
        TMP_TextInfo textInfo = deductionText.textInfo;
        TMP_LinkInfo linkInfo = textInfo.linkInfo[linkIndex];
        return textInfo.characterInfo[linkInfo.linkTextfirstCharacterIndex].bottomLeft;
    }

    private DeductionSO.AlternativeWordType GetAlternativeWordType(int i)
    {
        // German takes the per-slot type stored on the deduction asset, and English always gets
        // None. Other languages look up their language data by name and then the deduction by
        // asset name. A missing entry gives None.
        if (SettingsService.Instance.CurrentLanguage == "German")
        {
            return _currentDeduction.germanAlternativeWordType[_wordOrderList[i]];
        }
        else if (SettingsService.Instance.CurrentLanguage != "English")
        {
            LanguageData languageData = MainService.Instance.LanguageService.Languages.Find(x => x.NameKey == SettingsService.Instance.CurrentLanguage);
            if (languageData != null)
            {
                AlternativeSpellingData alternativeSpellingData = languageData.AlternativeDeducktionSpellings.Find(x => x.NameKey == _currentDeduction.name);
                // The count is checked against the mapped index _wordOrderList[i] that the lookup
                // uses.
                if (alternativeSpellingData != null && alternativeSpellingData.AlternativeSpellings.Count > _wordOrderList[i])
                {
                    return (DeductionSO.AlternativeWordType)alternativeSpellingData.AlternativeSpellings[_wordOrderList[i]];
                }
            }
        }
        return DeductionSO.AlternativeWordType.None;
    }

    protected override void ButtonPressed(BaseButton button)
    {
        base.ButtonPressed(button);
        // Slots of a solved deduction cannot be changed. Pressing one only plays the error sound.
        if (!IsDeductionComplete(_currentDeduction))
        {
            AudioService.Instance.PlaySound("audio_ui_book_select");
            // The pressed slot is remembered so that WordSelected knows which button and which
            // answer index to fill.
            _currentWordIndex = _wordButtons.FindIndex(x => x == button);
            wordSelectMenu.baseObject.transform.position = button.transform.position;
            // The popup is first moved onto the button's world position and then shifted by a
            // fixed anchored offset, which differs in trailer mode.
            wordSelectMenu.rectTransform.anchoredPosition += _isTrailer ? new Vector2(190, -90f) : new Vector2(200, 50);
            // The popup is filled with the deduction's whole word list. It is also given the word
            // type of this slot's correct word and the language's alternative type.
            wordSelectMenu.SetupGrid(_currentDeduction.correctWordList[_wordOrderList[_currentWordIndex]].wordType, _currentDeduction.allWordList, GetAlternativeWordType(_currentWordIndex));
        }
        else
        {
            AudioService.Instance.PlaySound("audio_ui_general_error");
        }
    }

    protected override void Update()
    {
        base.Update();
        //So we don't move to the side.
        if (content.anchoredPosition.x != 0)
        {
            // Horizontal drift of the content is pulled back to x = 0 on every frame, so only
            // vertical scrolling stays.
            content.anchoredPosition = new Vector2(0f, content.anchoredPosition.y);
        }
    }

    private int _currentWordIndex;
    private Sequence _completeSequence;
    /// <summary>
    /// Applies a word picked in the popup to the slot chosen in ButtonPressed. The answer is stored
    /// under the mapped index as the item's name.
    /// </summary>
    private void WordSelected(InventoryItem word)
    {
        _wordButtons[_currentWordIndex].SetWord(word, true, GetAlternativeWordType(_currentWordIndex));
        currentAnswers[_currentDeduction.name].currentWords[_wordOrderList[_currentWordIndex]] = word.name;

        //If all the answers are correct
        if (CheckForCorrect() && !_isTrailer)
        {
            //Stop the player from moving
            PlayerUnit.Instance.StopPath();
            AudioService.Instance.PlaySound("audio_ui_deduction_finish");
            OnCompleteDeduction?.Invoke();
            // Scrolls the content to its end by shifting it up by its height minus the view's
            // height.
            content.anchoredPosition = new Vector2(0f, content.sizeDelta.y - scrollView.sizeDelta.y);
            DeductionSO deduction = _currentDeduction;
            cursor.gameObject.SetActive(false);
            // The Empty action map blocks player input while the animation plays. Only the later
            // steps restore UI input or hand over to the conversation.
            InputService.SetActionMap("Empty");
            doneStamp.rectTransform.localScale = new Vector3(1f, 1f, 1f);
            // The stamp object stays active but is hidden until the sequence reveals it. Both
            // sprites are reset to their first frames, and masking is turned off so the images can
            // draw outside the scroll mask.
            doneStamp.enabled = false;
            signature.sprite = signatureSprites[0];
            bigStamp.sprite = bigStampSprites[0];
            doneStamp.transform.SetAsLastSibling();
            doneStamp.maskable = false;
            signature.maskable = false;

            _completeSequence = DOTween.Sequence().SetUpdate(true);
            // Timeline: the joined call at 0.2 s lifts the stamp to the grandparent, and the big
            // stamp frames run from 0.65 s to 1.35 s. The stamp appears, with the optional rumble,
            // at 0.85 s. The signature frames run from 1.7 s to 2.5 s, and the sequence ends with
            // a pause to 2.8 s.
            _completeSequence?.AppendInterval(0.65f);
            //Changes the parent after the wordSelectMenu begins to shrink
            _completeSequence?.Join(DOVirtual.DelayedCall(0.2f, () =>
            {
                doneStamp.transform.SetParent(transform.parent.parent);
                doneStamp.transform.SetAsLastSibling();
            }));
            // Steps through every frame by flooring a value that runs from 0 to Count - 1. The
            // last frame shows only when the value reaches its end.
            _completeSequence.Append(DOVirtual.Float(0f, bigStampSprites.Count - 1, 0.7f, (f) => 
                { 
                    int i = Mathf.FloorToInt(f);
                    bigStamp.sprite = (bigStampSprites[i]); 
                }));
            _completeSequence?.Join(DOVirtual.DelayedCall(0.2f, () => { doneStamp.enabled = true; }));
            if(SettingsService.Instance.Vibration)
            {
                _completeSequence?.Join(DOVirtual.DelayedCall(0.2f, () => { InputService.Instance.Rumble(0.2f, 0.75f, 0.75f); }));
            }
            _completeSequence?.AppendInterval(0.35f);
            _completeSequence.Append(DOVirtual.Float(0f, signatureSprites.Count - 1, 0.8f, (f) =>
            {
                int i = Mathf.FloorToInt(f);
                signature.sprite = (signatureSprites[i]);
            }));
            _completeSequence?.AppendInterval(0.3f);

            // With a follow-up conversation, the sequence first returns to the player menu at 2.8
            // s and keeps input empty. After 0.2 s more it puts the stamp back under this menu,
            // turns masking on again and starts the conversation.
            if (deduction.OnCompleteConversation != null)
            {
                _completeSequence?.Append(DOVirtual.DelayedCall(0, () =>
                {
                    MenuService.Instance.CheckToPlayerMenu();
                    InputService.SetActionMap("Empty");
                }, true));
                _completeSequence?.Append(DOVirtual.DelayedCall(0.2f, () =>
                {
                    doneStamp.transform.SetParent(transform);
                    doneStamp.transform.SetAsLastSibling();
                    doneStamp.maskable = true;
                    signature.maskable = true;
                    DialogueService.Instance.PlayConversation(deduction.OnCompleteConversation.name);
                    }, true));
            }
            else
            {
                // Without a conversation, the stamp is put back, UI input is restored and the menu
                // closes quietly once the whole sequence finishes.
                _completeSequence.OnComplete(() =>
                {
                    doneStamp.transform.SetParent(transform);
                    doneStamp.transform.SetAsLastSibling();
                    doneStamp.maskable = true;
                    signature.maskable = true;
                    InputService.SetActionMap("UI");
                    CloseMenu(false);
                });
            }
        }
        // This runs after every pick, solved or not, so mouse users get mouse-mode selection
        // again.
        if (InputService.Instance.IsMousingMenus)
        {
            ChangedToMouse();        
        }
}

    private bool _isTrailer = false;

    /// <summary>
    /// Counts filled but wrong checks since the last Setup. It drives the help message on every
    /// fifth attempt.
    /// </summary>
    private int _attemptsThisSetup = 0;

    private GameObject _imageObject;

    //Returns true if all the answers are correct
    private bool CheckForCorrect()
    {
        // This is true only when every slot is filled and none is wrong. A true value means the
        // deduction is solved.
        bool allCorrect = true;
        bool allFilled = true;

        int incorrectCount = 0;

        // Any empty slot makes the deduction unfilled and wrong. The colour checks below are then
        // skipped.
        for (int i = 0; i < _currentDeduction.correctWordList.Count; i++)
        {
            if (currentAnswers[_currentDeduction.name].currentWords[i] == null)
            {
                allFilled = false;
                allCorrect = false;
                break;
            }
        }

        if (allFilled)
        {
            //UseAnswerGroup allows the words to be in a different order to become correct.
            if (_currentDeduction.UseAnswerGroups)
            {
                // Inside a group, each given word must match one of the group's correct names, and
                // each correct name can be used only once. For example, with correct A and B, the
                // answers B, A are both correct. With A, A the second A is marked incorrect
                // because A was already removed.
                foreach (AnswerGroup answerGroup in _currentDeduction.AnswerGroups)
                {
                    List<string> correctNames = new List<string>();
                    foreach (int i in answerGroup.GroupedIndices)
                    {
                        correctNames.Add(_currentDeduction.correctWordList[_wordOrderList[i]].name);
                    }

                    foreach (int i in answerGroup.GroupedIndices)
                    {
                        string answer = currentAnswers[_currentDeduction.name].currentWords[_wordOrderList[i]];
                        if (correctNames.Contains(answer))
                        {
                            _wordButtons[i].SetStrokeColor(DeductionWordButton.ResultType.Correct);
                            correctNames.Remove(answer);
                        }
                        else
                        {
                            allCorrect = false;
                            incorrectCount++;
                            _wordButtons[i].SetStrokeColor(DeductionWordButton.ResultType.Incorrect);
                        }
                    }
                }
            }
            else
            {
                // Without groups, each slot is compared only with its own correct word, through
                // the same link-to-answer mapping.
                for (int i = 0; i < _currentDeduction.correctWordList.Count; i++)
                {
                    if (_currentDeduction.correctWordList[_wordOrderList[i]].name != currentAnswers[_currentDeduction.name].currentWords[_wordOrderList[i]])
                    {
                        allCorrect = false;
                        incorrectCount++;
                        _wordButtons[i].SetStrokeColor(DeductionWordButton.ResultType.Incorrect);
                    }
                    else
                    {
                        _wordButtons[i].SetStrokeColor(DeductionWordButton.ResultType.Correct);
                    }
                }
            }
            
        }

        if (allCorrect)
        {
            // Marking the entry completed is what IsDeductionComplete reads, and it locks the
            // slots in ButtonPressed. The signature shows its final frame right away.
            currentAnswers[_currentDeduction.name].Completed = true;
            doneStamp.gameObject.SetActive(true);
            wrongLabel.gameObject.SetActive(false);

            signature.sprite = signatureSprites[signatureSprites.Count - 1];

            foreach (var item in _wordButtons)
            {
                item.SetComplete(false);
            }

            return true;
        }

        if (allFilled)
        {
            wrongLabel.gameObject.SetActive(true);

            float grey = 96f / 255f;
            wrongLabelText.GetText().color = new Color(grey, grey, grey, 1f);

            // For example, the 5th and 10th wrong checks show the red help text. Otherwise more
            // than three wrong slots give Deduction.Wrong, exactly three give Deduction.Wrong3,
            // and one or two give Deduction.Wrong2.
            _attemptsThisSetup++;

            if (_attemptsThisSetup % 5 == 0)
            {
                wrongLabelText.GetText().color = new Color(191f / 255, 48f / 255, 48f / 255, 1);
                wrongLabelText.Key = "Deduction.WrongHelp";
            }
            else if (incorrectCount > 3)
            {
                wrongLabelText.Key = "Deduction.Wrong";
            }
            else if (incorrectCount == 3)
            {
                wrongLabelText.Key = "Deduction.Wrong3";
            }
            else
            {
                wrongLabelText.Key = "Deduction.Wrong2";
            }
        }
        else
        {
            // While slots are still empty, no slot shows a result colour.
            foreach (var item in _wordButtons)
            {
                item.SetStrokeColor(DeductionWordButton.ResultType.Hidden);
            }
        }

        return false;
    }

    public static bool IsDeductionComplete(DeductionSO deduction)
    {
        // A deduction never set up has no entry and counts as not complete.
        if (!currentAnswers.ContainsKey(deduction.name))
        {
            return false;
        }

        return currentAnswers[deduction.name].Completed;
    }

    public static void DoneFinalDeductions()
    {
        bool infatuation = false;
        bool dirtyWork = false;
        // Missing entries count as not completed, so the reset happens only when both entries
        // exist and are completed.
        if (currentAnswers.ContainsKey("deduction_infatuation")) { infatuation = currentAnswers["deduction_infatuation"].Completed; }
        if (currentAnswers.ContainsKey("deduction_dirty_work")) { dirtyWork = currentAnswers["deduction_dirty_work"].Completed; }

        if (infatuation && dirtyWork)
        {
            UnDoFinalDeduction("deduction_infatuation");
        }
    }

    /// <summary>
    /// Clears the completed flag and the stored words. The next Setup of that deduction sees the
    /// null words and replaces them with an empty save.
    /// </summary>
    public static void UnDoFinalDeduction(string key)
    {
        if (currentAnswers.ContainsKey(key))
        {
            currentAnswers[key].Completed = false;
            currentAnswers[key].currentWords = null;
        }
    }

    protected override void DeclineDown()
    {
        base.DeclineDown();
        CloseMenu();
    }

    protected override void StartDown()
    {
        base.StartDown();
        CloseMenu();
    }

    private void CheckEarlyMove()
    {
        // A mostly horizontal push to the left while the first column is selected closes the menu.
        if(Mathf.Abs(_movementDirection.y) < 0.5f && _movementDirection.x < -0.51f && _currentPosition.x == 0)
        {
            CloseMenu();
        }
    }

    private void CloseMenu(bool useSound = true)
    {
        if (useSound)
        {
            AudioService.Instance.PlaySound("audio_ui_book_back");
        }

        foreach (var row in buttonRows)
        {
            foreach (var item in row.items)
            {
                // Clears the hover state of every button before the selection resets, so no
                // highlight is left when the menu reopens.
                item.OnPointerExited();
            }
        }
        _currentPosition = new Vector2Int(0, -1);
        cursor.gameObject.SetActive(false);
        // Disabling the component runs OnDisable, which calls CloseMenu again without sound and
        // unsubscribes the early-move handler.
        enabled = false;
    }
}
