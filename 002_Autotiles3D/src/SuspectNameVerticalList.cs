/*
 * Two UI pieces for naming suspects. SuspectFilledAnimation plays a short fade-and-rise flash, and
 * SuspectNameVerticalList holds two word buttons for one character, first name then last name.
 * Pressing a button opens the shared word popup over it and records the slot; the chosen word is
 * written to the button and to the suspect's record, then checked. A correct pair adds the
 * full-name item, raises OnCompleteName and plays the tick, while a wrong full pair turns both
 * buttons red and strokes each by whether it matches. A mostly sideways move closes the list and
 * reports its direction.
 */
using System;
using IxviVex.InputSystem;
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SuspectFilledAnimation : MonoBehaviour
{
    public RectTransform rectTransform;
    public CanvasGroup canvasGroup;

    private Sequence _sequence;

    private void OnDisable()
    {
        // Completing rather than stopping leaves the flash in its end state when the object is
        // disabled.
        _sequence?.Kill(true);
    }

    public void Animate()
    {
        _sequence?.Kill(true);
        
        rectTransform.anchoredPosition = Vector2.zero;
        
        
        _sequence = DG.Tweening.DOTween.Sequence().SetUpdate(true);

        _sequence.Append(canvasGroup.DOFade(1f, 0.2f));
        _sequence.Join(rectTransform.DOAnchorPosY(30f, 0.8f).SetEase(Ease.Linear));
        // The fade-in ends at 0.2 s, where the fade-out starts and runs to 0.7 s, while the
        // 30-unit rise continues to 0.8 s.
        _sequence.Insert(0.2f, canvasGroup.DOFade(0f, 0.5f));
    }
}

public class SuspectNameVerticalList : VerticalListMenu
{
    public DeductionWordPopupMenu wordSelectMenu;
    public DialogueCharacter dialogueCharacter;

    public Image selectImage;
    public Image portrait;
    public Image questionMark;
    public Image background;
    
    public Action<bool> OnCloseByMove;
    public static Action OnCompleteName;
    
    private Tween _colorTween;
    private static Color _greenColor = new Color(0.62352943f, 0.7058824f, 0.56078434f, 1f);

    private static Color _deselectColor = new Color(0.62352943f, 0.7058824f, 0.56078434f, 1f / 255f);

    public SuspectFilledAnimation tickAnimator;
    public SuspectFilledAnimation crossAnimator;

    public InvestigateStarEffect stars;

    protected override void UpdatePosition(Vector2Int position)
    {
        // A repeated position returns early, so no navigate sound plays; the sound is also skipped
        // while _firstFrame is set.
        if (position == _currentPosition)
            return;
        
        base.UpdatePosition(position);

        if (!_firstFrame)
            AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }

    protected override void EnteredButtonFromMouse()
    {
        base.EnteredButtonFromMouse();
        
        AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }
    
    public override bool EnableInput()
    {
        // All buttons are re-enabled before the base call. Each successful call adds one
        // WordSelected subscription, which DisableInput and CloseMenu each remove; when the base
        // returns false, nothing is subscribed.
        _buttonSelectedOnEnable = true;

        foreach (var button in buttons)
            button.enabled = true;
        
        if (base.EnableInput())
        {
            _yWrap = false;
            _holdMoving = false;
            _deselectOnDisable = false;
            
            wordSelectMenu.OnWordSelected += WordSelected;

            if (!InputService.Instance.IsMousingMenus)
                SetSelectImage(true);
            
            return true;
        }

        return false;
    }

    public override void DisableInput()
    {
        wordSelectMenu.OnWordSelected -= WordSelected;
        
        base.DisableInput();
    }

    
    public void SetSelectImage(bool on)
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        OnMoveEarly += CheckEarlyMove;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Whenever this list is disabled, the shared popup is hidden and the list is closed
        // without sound.
        wordSelectMenu.baseObject.SetActive(false);

        OnMoveEarly -= CheckEarlyMove;
        
        if (!InputService.Instance.IsMousingMenus)
            SetSelectImage(false);

        CloseMenu(false);
    }

    public void Setup(DeductionWordPopupMenu popUpMenu, DialogueCharacter character)
    {
        // An already assigned popup is kept; the argument is used only when none is set.
        if (wordSelectMenu == null)
            wordSelectMenu = popUpMenu;

        dialogueCharacter = character;

        if (dialogueCharacter.name == "CharGiraffe")
        {
            GetComponent<SuspectTutorialExclaimCheck>().enabled = true;
        }
        
        
        var metSuspect = SuspectService.GetSuspect(character).isMet;
        
        // An unmet suspect shows the question mark instead of the portrait.
        questionMark.enabled = !metSuspect;
        
        portrait.enabled = metSuspect;
        
        portrait.sprite = character.suspectMenuSprite;

        // The first button shows the first name and every later button the last name. Once the
        // suspect is solved these are the correct words; otherwise they are the inventory items
        // the player has assigned.
        if (SuspectService.CheckForCorrect(dialogueCharacter))
        {
            var index = 0;
            foreach (DeductionWordButton button in buttons)
            {
                button.SetComplete(true);
                button.SetWord(index == 0 ? character.firstNameCorrect : character.lastNameCorrect);
                
                index++;
            }
        }
        else
        {
            var suspect = SuspectService.GetSuspect(dialogueCharacter);
            
            var firstNameItem = PlayerInventory.GetItem<InventoryItem>(suspect.firstName);
            var lastNameItem = PlayerInventory.GetItem<InventoryItem>(suspect.lastName);
            
            
            var index = 0;
            foreach (DeductionWordButton button in buttons)
            {
                button.SetIncomplete(true);
                button.SetWord(index == 0 ? firstNameItem : lastNameItem);
                
                index++;
            }
        }
    }

    /// <summary>
    /// _currentWordIndex comes from the last ButtonPressed: 0 writes the first name, and any other
    /// value writes the last name.
    /// </summary>
    private void WordSelected(InventoryItem word)
    {
        
        ((DeductionWordButton)buttons[_currentWordIndex]).SetWord(word, true);
        
        var suspect = SuspectService.GetSuspect(dialogueCharacter);
        
        if (_currentWordIndex == 0)
            suspect.firstName = word.name;
        else
            suspect.lastName = word.name;

        if (SuspectService.CheckForCorrect(dialogueCharacter))
        {
            PlayerInventory.AddItem(dialogueCharacter.fullNameWordItem);
            OnCompleteName?.Invoke();
            
            foreach (DeductionWordButton button in buttons)
                button.SetComplete(false);
            
            tickAnimator.Animate();
            
            stars.AnimateStars();
            
            AudioService.Instance.PlaySound("audio_ui_book_name_correct");
            
            CloseMenu();
        }
        else
        {
            // Feedback waits until both names are filled: with only a first name set, a wrong pair
            // shows nothing.
            if (suspect.firstName != "" && suspect.lastName != "")
            {
                var first = (ChangeColorButton)buttons[0];
                first.image.color = Color.red;
                first.ForceChangeNormalState();
                
                var last = (ChangeColorButton)buttons[1];
                last.image.color = Color.red;
                last.ForceChangeNormalState();
                
                AudioService.Instance.PlaySound("audio_ui_book_wrong_combo");
                
                crossAnimator.Animate();

                var firstCorrect = (suspect.firstName == dialogueCharacter.firstNameCorrect.name);
                var lastCorrect = (suspect.lastName == dialogueCharacter.lastNameCorrect.name);
                
                ((DeductionWordButton)buttons[0]).SetStrokeColor(firstCorrect ? DeductionWordButton.ResultType.Correct :  DeductionWordButton.ResultType.Incorrect);
                ((DeductionWordButton)buttons[1]).SetStrokeColor(lastCorrect ? DeductionWordButton.ResultType.Correct : DeductionWordButton.ResultType.Incorrect);

            }
        }

        if (InputService.Instance.IsMousingMenus)
            ChangedToMouse();
    }

    protected override void DeclineDown()
    {
        AudioService.Instance.PlaySound("audio_ui_book_back");

        // Backing out disables the list, which runs OnDisable and its silent CloseMenu.
        enabled = false;
        
        foreach (var button in buttons)
            ((ChangeColorTextButton)button).OnPointerExited();
    }

    protected override void StartDown()
    {
        // Start backs out the same way as decline.
        DeclineDown();
    }

    private int _currentWordIndex;
    protected override void ButtonPressed(BaseButton button)
    {
        base.ButtonPressed(button);
        
        AudioService.Instance.PlaySound("audio_ui_book_select");
        
        _currentWordIndex = button.GetIndex().y;
        
        // The popup is placed at the pressed button's world position, then shifted 100 right and
        // 50 up in anchored units.
        wordSelectMenu.baseObject.transform.position = button.transform.position;
        wordSelectMenu.rectTransform.anchoredPosition += new Vector2(100f, 50f);

        wordSelectMenu.SetupGrid(_currentWordIndex == 0 ? InventoryItem.WordType.FirstName : InventoryItem.WordType.LastName);
    }

    public void CloseMenu(bool useSound = true)
    {
        if (useSound)
            AudioService.Instance.PlaySound("audio_ui_book_back");
        
        foreach (var button in buttons)
            button.OnPointerExited();

        wordSelectMenu.OnWordSelected -= WordSelected;

        // The position is reset to (0, -1), one row before the first button.
        _currentPosition = new Vector2Int(0, -1);
        
        cursor.gameObject.SetActive(false);
        
        enabled = false;
    }
    
    private void CheckEarlyMove()
    {
        // Only a mostly sideways move closes the list: (0.8, 0.2) closes it and reports right as
        // true, while (0.6, 0.6) or (0.3, 0) does nothing.
        if (Mathf.Abs(_movementDirection.y) < 0.5f && Mathf.Abs(_movementDirection.x) > 0.5f && _movementDirection.x != 0f)
        {
            CloseMenu();
            
            OnCloseByMove?.Invoke(_movementDirection.x > 0f);
        }
    }
}
