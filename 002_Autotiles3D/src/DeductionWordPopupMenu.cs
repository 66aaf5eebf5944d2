/*
 * Shows a pop-up list of the player's owned words of one type, lets the player pick one by
 * keyboard, pad or mouse, and reports the pick through OnWordSelected. SetupGrid filters and sorts
 * the words, builds the grid through the base menu's PreSetupGrid and PostSetupGrid, then sizes
 * and places the panel and plays a grow-then-fade opening sequence. A click blocker is subscribed
 * while the menu is open. Every close path goes through CloseMenu, which unsubscribes the blocker
 * and hides both it and the menu. When no words are available, a hint message fades in and Accept
 * shakes it.
 */
using System.Collections.Generic;
using System.Linq;
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class DeductionWordPopupMenu : BaseScrollGridMenu {
    public RectTransform rectTransform;
    public CanvasGroup wordCanvasGroup;

    private Sequence _appearSequence;

    public LocalizableTMPText moreClueMessage;
    public BaseButton clickBlocker;

    /// <summary>
    /// An unchanged position returns early, so repeated calls play no sound. The navigate sound is
    /// also skipped on the first frame and when the grid has no rows.
    /// </summary>
    protected override void UpdatePosition(Vector2Int position) {
        if (position == _currentPosition) {
            return;
        }

        base.UpdatePosition(position);
        if (!_firstFrame && buttonRows.Count > 0) {
            AudioService.Instance.PlaySound("audio_ui_book_navigate");
        }
    }

    protected override void EnteredButtonFromMouse() {
        base.EnteredButtonFromMouse();
        AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }

    /// <summary>
    /// Closes silently and stops the opening sequence. The shake is killed with completion, so the
    /// hint message ends at its resting position rather than mid-shake.
    /// </summary>
    protected override void OnDisable() {
        base.OnDisable();
        CloseMenu(false);
        _appearSequence?.Kill();
        _shakeTween?.Kill(true);
    }

    /// <summary>
    /// Sets up the grid to contain the correct items.
    /// </summary>
    /// <param name="wordType"></param>
    /// <param name="allowedWordList"></param>
    /// <param name="alternativeWordType"></param>
    public void SetupGrid(InventoryItem.WordType wordType, List<InventoryItem> allowedWordList = null, DeductionSO.AlternativeWordType alternativeWordType = DeductionSO.AlternativeWordType.None) {
        clickBlocker.gameObject.SetActive(true);
        // The handler is added here and removed only in CloseMenu. Each call should therefore be
        // followed by a close before the next one, or one click runs the handler more than once.
        clickBlocker.OnPressed += CloseMenuFromClick;

        baseObject.SetActive(true);

        Color messageColor = moreClueMessage.GetText().color;
        // The hint starts fully transparent, and only the opening sequence for an empty list fades
        // it in.
        moreClueMessage.GetText().color = new Color(messageColor.r, messageColor.g, messageColor.b, 0);

        List<InventoryItem> allWords = PlayerInventory.GetAllOwnedWordsOfType(wordType);
        List<InventoryItem> wordList = new List<InventoryItem>();

        // Suspect lists ignore allowedWordList. For other types that are given a list, only owned
        // words that are also allowed are kept, in the owned-list order, before sorting.
        if (wordType != InventoryItem.WordType.Suspect && allowedWordList != null) {
            foreach (InventoryItem item in allWords) {
                if (allowedWordList.Contains(item)) {
                    wordList.Add(item);
                }
            }
        }
        else if (wordType == InventoryItem.WordType.FirstName || wordType == InventoryItem.WordType.LastName) {
            wordList = allWords;
            foreach (DialogueCharacter dialogueCharacter in CharactersService.Instance.DialogueCharacters) {
                if (SuspectService.CheckForCorrect(dialogueCharacter)) {
                    wordList.Remove(dialogueCharacter.firstNameCorrect);
                    wordList.Remove(dialogueCharacter.lastNameCorrect);
                }
            }
        }
        else {
            wordList = allWords;
        }

        // Words are sorted by their localized display text, and CheckSuspectsForReorder may then
        // pull some keys to the front ahead of that alphabetical order.
        wordList = wordList.OrderBy(x => LocalizationService.GetLocalisedText(x.nameKey, true)).ToList();
        wordList = CheckSuspectsForReorder(wordList);

        PreSetupGrid(wordList.Count);

        int wordIndex = 0;
        // Buttons are filled row by row with consecutive words. The loop reads wordList once per
        // button, so the grid built by PreSetupGrid must hold no more buttons than there are
        // words.
        for (int y = 0; y < buttonRows.Count; y++) {
            for (int x = 0; x < buttonRows[y].items.Count; x++) {
                buttonRows[y].items[x].GetComponent<DialogueOptionButton>().Setup(wordList[wordIndex], alternativeWordType);
                wordIndex++;
            }
        }

        // Height is 50 plus 69 per word, clamped to 130..720. For example, 3 words give 257, no
        // words give 130, and 10 words (740) are capped at 720.
        Vector2 openSize = new Vector2(rectTransform.sizeDelta.x, Mathf.Clamp(50 + wordList.Count * 69, 130, 720));
        rectTransform.sizeDelta = openSize;
        Vector2 screenOffset = rectTransform.GetGUIElementOffset();

        // When the offset points up and the panel is taller than half the screen, the vertical
        // offset is dropped and the anchored y is set to half the panel height. The horizontal
        // offset is still applied.
        if (screenOffset.y > 0 && rectTransform.sizeDelta.y > Screen.height / 2f) {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.sizeDelta.y / 2);
            rectTransform.anchoredPosition += new Vector2(screenOffset.x, 0);
        }
        else {
            rectTransform.anchoredPosition += screenOffset;
        }

        // A running sequence is killed before the size is zeroed, so an earlier opening cannot
        // keep animating toward its old target.
        _appearSequence?.Kill();

        // The final size was stored in openSize; height and scrollbar start at zero so the
        // sequence can grow them open.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 0);
        scrollbar.transform.localScale = new Vector3(1, 0, 1);
        wordCanvasGroup.alpha = 0;

        // SetUpdate(true) runs the sequence on unscaled time, so it plays even when the time scale
        // is zero. The size and scrollbar grow together over 0.15 s, and then the words fade in
        // over 0.15 s.
        _appearSequence = DOTween.Sequence().SetUpdate(true);
        _appearSequence.Append(rectTransform.DOSizeDelta(openSize, 0.15f));
        _appearSequence.Join(scrollbar.transform.DOScaleY(1, 0.15f));
        _appearSequence.Append(wordCanvasGroup.DOFade(1, 0.15f));
        if (wordList.Count < 1) {
            _appearSequence.Join(moreClueMessage.GetText().DOFade(1, 0.1f));
        }

        PostSetupGrid();

        {
            // This line just uses some weird logic to grow the size of the scroll box if we don't have a lot of words
            float scrollBoxHeight = Mathf.Clamp(content.sizeDelta.y + 10, 80, 648);
            // For example, content 40 high gives 80 and content 700 high gives 648.
            scrollView.sizeDelta = new Vector2(scrollView.sizeDelta.x, scrollBoxHeight);
        }
    }

    /// <summary>
    /// If items exist in the given list and whom is given get sorted.
    /// </summary>
    /// <param name="words"></param>
    /// <returns></returns>
    private List<InventoryItem> CheckSuspectsForReorder(List<InventoryItem> words) {
        // Only keys found after index 0 are moved: a key already first stays put, and -1 (absent)
        // is skipped. Lists of two words or fewer are never reordered. A move inserts the word at
        // the front and then removes the old entry, which is now one slot further on. With X
        // holding key "Clue.Word.SB", [A, B, X, C] becomes [X, A, B, X, C] and then [X, A, B, C].
        int sbIndex = words.FindIndex(x => x.nameKey == "Clue.Word.SB");
        if (words.Count > 2 && sbIndex > 0) {
            words.Insert(0, words[sbIndex]);
            words.RemoveAt(sbIndex + 1);
        }
        // This index is found after the first move, so it reflects the shifted list. When
        // "c_has_bday_letter" holds, the word is removed. Otherwise it moves to the very front,
        // ahead of the word moved above.
        int ddIndex = words.FindIndex(x => x.nameKey == "Clue.Word.DD");
        if (words.Count > 2 && ddIndex > 0 && BoolService.CheckCondition("c_has_bday_letter")) {
            words.RemoveAt(ddIndex);
        } 
        else if (words.Count > 2 && ddIndex > 0) {
            words.Insert(0, words[ddIndex]);
            words.RemoveAt(ddIndex + 1);
        }
        return words;
    }
    
    /// <summary>
    /// The menu closes silently before OnWordSelected is raised, so it is already hidden and the
    /// blocker released when handlers run. The answer sound plays instead of the back sound.
    /// </summary>
    protected override void ButtonPressed(BaseButton button) {
        base.ButtonPressed(button);
        AudioService.Instance.PlaySound("audio_ui_book_log_answer");

        DialogueOptionButton option = (DialogueOptionButton)button;
        CloseMenu(false);

        OnWordSelected?.Invoke(option.word);
    }

    /// <summary>
    /// Decline and Start both close the menu with the back sound.
    /// </summary>
    protected override void DeclineDown() {
        base.DeclineDown();
        CloseMenu();
    }

    protected override void StartDown() {
        base.StartDown();
        CloseMenu();
    }

    private void CloseMenuFromClick(BaseButton ignore) {
        CloseMenu();
    }

    private void CloseMenu(bool useSound = true) {
        if (useSound) {
            AudioService.Instance.PlaySound("audio_ui_book_back");
        }

        clickBlocker.OnPressed -= CloseMenuFromClick;
        clickBlocker.gameObject.SetActive(false);
        baseObject.SetActive(false);
    }

    public System.Action<InventoryItem> OnWordSelected;
    private DG.Tweening.Tween _shakeTween;

    /// <summary>
    /// Accept on an empty grid plays the missing-clue sound and shakes the hint. The previous shake
    /// is completed first so the offsets do not stack, and the shake runs on unscaled time.
    /// </summary>
    protected override void AcceptDown() {
        base.AcceptDown();

        if (buttonRows.Count < 1) {
            AudioService.Instance.PlaySound("audio_ui_book_clue_missing");

            _shakeTween?.Kill(true);
            _shakeTween = moreClueMessage.transform.DOShakePosition(0.25f, new Vector3(3, 3)).SetUpdate(true);
        }
    }
}
