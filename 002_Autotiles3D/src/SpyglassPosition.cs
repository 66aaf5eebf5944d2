/*
 * Moves the magnifying-glass view of an investigation screen, following the mouse or steered by
 * controller velocity. On accept or click it finds the clue spot under it and plays the animation
 * that fills the menu's clue boxes. Setup must supply the InvestigateMenu before OnEnable reads it
 * for inspections already listed in CompletedInspections. FoundClue switches the action map to
 * "Empty" for its whole sequence, which stops Update from moving the glass, and back to "UI" when
 * it completes. LateUpdate turns the movement since the last frame into an FMOD parameter and into
 * MovingFast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using IxviVex.InputSystem;
using DG.Tweening;
using Febucci.UI;
using FMODUnity;
using UnityEngine.UI;

public class SpyglassPosition : UIInput
{
    /// <summary>
    /// The first instance wins; any later one destroys its own GameObject in Awake.
    /// </summary>
    public static SpyglassPosition Instance;
    public GameObject baseObject;
    public RectTransform rectTransform;
    public RectTransform spyGlassTop;
    public DialogueCharacter dialogueCharacter;
    InvestigateMenu _investigateMenu;
    public TextAsset afterConversation;
    public RectTransform exclaimBox;
    public RectTransform exclaimSymbol;
    Sequence _foundSequence;
    Sequence _enterSequence;
    Sequence _exclaimBob;

    /// <summary>
    /// Lerp rate per second for both mouse following and velocity smoothing: at 60 fps the factor
    /// is 10 × 1/60 ≈ 0.167 per frame.
    /// </summary>
    float _drag = 10f;
    /// <summary>
    /// Full deflection gives a desired velocity of 920 × unscaledDeltaTime, about 15.3 units per
    /// frame at 60 fps.
    /// </summary>
    float _moveSpeed = 920f;

    protected Vector2 _velocity = Vector2.zero;
    public List<InvestigateSpot> clueSpots = new List<InvestigateSpot>();
    public List<InvestigateClueWord> clueWords = new List<InvestigateClueWord>();
    RectTransform baseTransform;

    /// <summary>
    /// Puts the glass 67 units left of and 67 units above the pointer.
    /// </summary>
    private Vector2 _positionOffset = new Vector3(-67, 67);
    /// <summary>
    /// Size restored by UnzoomMagnifyingGlass; ZoomMagnifyingGlass grows the glass to 636 × 548.
    /// </summary>
    Vector2 spyGlassSize = new Vector2(424, 365.3f);
    public Image detailedImage;
    public Image localizedDetailedImage;
    private AudioClipPlayer moveMagnifyingGlassClip;
    [HideInInspector]
    public bool MovingFast;
    private Vector2 _positionLastFrame;
    
    void Awake()
    {
        if (Instance == null) Instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        // The exclaim box stays at zero scale until ZoomMagnifyingGlass pops it in.
        exclaimBox.transform.localScale = Vector3.zero;
    }

    void Start()
    {
        GetComponent<UnityEngine.UI.Mask>().enabled = true;
    }
    public void Setup(InvestigateMenu menu)
    {
        _investigateMenu = menu;
    }
    

    protected override void OnEnable()
    {
        base.OnEnable();
        EnableInput();

        foreach (var clueSpot in clueSpots)
        {
            clueSpot.OnEntering += OnEntering;
        }

        // The movement sound starts with its speed parameter at 0 and is returned in OnDisable.
        moveMagnifyingGlassClip = AudioService.Instance.PlaySound("audio_ui_inspect_move");
        RuntimeManager.StudioSystem.setParameterByName("MagnifyingGlassMovementSpeed", 0);
        
        if (InvestigateMenu.CompletedInspections.Contains(baseObject.name))
        {
            // Fills four boxes when the menu has more than three, otherwise three. Each box gets
            // the last word key of the spot with the same index, so clueSpots needs at least that
            // many entries.
            for (int i = 0; i < (_investigateMenu.clueBoxes.Count > 3 ? 4 : 3); i++)
            {
                var clueSpot = clueSpots[i];
                _investigateMenu.clueBoxes[i].SetFound(clueSpot.wordKeys[clueSpot.wordKeys.Count - 1],
                    clueSpot.wordClueKeys[clueSpot.wordKeys.Count - 1], false);
            }

            foreach (var clueSpot in clueSpots)
            {
                clueSpot.enabled = false;
            }
        }
        
        baseTransform = baseObject.GetComponent<RectTransform>();
        var size = baseTransform.rect.size;
        // Starts at the right-hand clamp limit and the vertical centre: a 1000 × 600 base gives
        // (575, 300).
        rectTransform.anchoredPosition = new Vector2(size.x * .575f, size.y / 2);

        if (SettingsService.Instance.CurrentLanguage != "English")
        {
            var data = MainService.Instance.LanguageService.Languages.Find(x=>x.NameKey == SettingsService.Instance.CurrentLanguage);
            if (data == null)
            {
                localizedDetailedImage.gameObject.SetActive(false);
                return;
            }
            
            // The localized image is looked up by the name of the detailed sprite.
            var newImage = data.GetImage(detailedImage.sprite.name);
            if(newImage != null)
            {
                localizedDetailedImage.sprite = newImage.Image;
                localizedDetailedImage.gameObject.SetActive(true);

                var index = 0;
                foreach (var clueSpot in clueSpots)
                {
                    // Positions apply in list order. Entries past the end of the list, or equal to
                    // Vector2.zero, leave that spot where it is.
                    if(index < newImage.ClueSpotPositions.Count)
                        if (newImage.ClueSpotPositions[index] != Vector2.zero)
                            clueSpot.rectTransform.anchoredPosition = newImage.ClueSpotPositions[index];
                    index++;
                }
            }
            else
            {
                localizedDetailedImage.gameObject.SetActive(false);
            }
        }
        else
        {
            localizedDetailedImage.gameObject.SetActive(false);
        }

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        
        foreach (var clueSpot in clueSpots)
        {
            clueSpot.OnEntering -= OnEntering;
        }

        if (moveMagnifyingGlassClip != null)
        {
            moveMagnifyingGlassClip.Return();
        }
    }

    void Update()
    {
        Cursor.visible = false;
        // Movement runs only under the "UI" map, so it freezes while FoundClue has switched to
        // "Empty".
        if (InputService.Instance.PlayerInput.currentActionMap.name == "UI")
        {
            // Mousing

            if (InputService.Instance.IsMousingMenus)
            {
                Vector2 mousePosition = Mouse.current.position.ReadValue();
                // The mouse path moves transform.position directly and skips the clamp that the
                // controller path applies.
                transform.position = Vector2.Lerp(transform.position, mousePosition + _positionOffset, _drag * Time.unscaledDeltaTime);
            }
            else //Controlling
            {
                Vector2 desiredVelocity = _movementDirection * _moveSpeed * Time.unscaledDeltaTime;

                // With no input, the velocity eases toward zero each frame rather than stopping at
                // once.
                _velocity = Vector2.Lerp(_velocity, desiredVelocity, _drag * Time.unscaledDeltaTime);

                var size = baseObject.GetComponent<RectTransform>().rect.size;
                rectTransform.anchoredPosition += _velocity;
                // Clamps x to [0, 0.575 × width] and y to [0, height]: a width of 1000 caps x at
                // 575.
                rectTransform.anchoredPosition = new Vector2(Mathf.Clamp(rectTransform.anchoredPosition.x, 0, size.x * .575f), Mathf.Clamp(rectTransform.anchoredPosition.y, 0, size.y));
            }
        }
    }

    private void LateUpdate()
    {
        // Squared distance moved this frame, not a rate. Example: moving 10 units gives 100, which
        // is below the 150 threshold, and the parameter becomes min(1, 100/50) = 1.
        var movementSpeed = (_positionLastFrame - rectTransform.anchoredPosition).sqrMagnitude;
        MovingFast = movementSpeed > 150;
        RuntimeManager.StudioSystem.setParameterByName("MagnifyingGlassMovementSpeed", Mathf.Min(1f, movementSpeed/50f));
        _positionLastFrame = rectTransform.anchoredPosition;
    }

   
    /// <summary>
    /// index selects the clue data, the clue box and the suspect attribute; trueIndex is the
    /// position in clueSpots and sets only the move target.
    /// </summary>
    public void FoundClue(int index, int trueIndex)
    {
        _velocity = Vector2.zero;
        InputService.Instance.PlayerInput.SwitchCurrentActionMap("Empty");
        var clue = clueSpots[index];

        var wordCounter = 0;
        // Words fill clueWords by position, and wordCounter ends at wordKeys.Count. The later
        // steps index wordCounter - 1, so a spot needs at least one word key.
        for (var i = 0; i < clue.wordKeys.Count; i++)
        {
            clueWords[i].Setup(clue.wordKeys[i], clue.wordClueKeys[i]);
            wordCounter = i + 1;
        }

        _foundSequence = DOTween.Sequence().SetUpdate(true);
        _foundSequence.Append(transform
            .DOMove(clueSpots[trueIndex].transform.position, .4f));

        // Words reveal one after another, 0.7 s each. With three words the timeline is a 0.4 s
        // move, 2.1 s of reveals, then the 0.5 s pause.
        for (int i = 0; i < wordCounter; i++)
        {
            clueWords[i].rectTransform.localScale = Vector3.zero;
            _foundSequence.Append(clueWords[i].canvasGroup
                .DOFade(1, .7f));
            _foundSequence.Join(clueWords[i].rectTransform
                .DOScale(1f, .7f).SetEase(Ease.OutBack));
            // A zero-delay call joined to each reveal plays the sound as that word starts.
            _foundSequence.Join(DOVirtual.DelayedCall(0, () =>
            {
                AudioService.Instance.PlaySound("audio_ui_inspect_fact_appear");
            }));
        }
        
        _foundSequence.AppendInterval(.5f);
        
        // The last word flies to its clue box in 0.3 s while fading over 0.5 s and shrinking to
        // half scale; the other words fade and shrink to 0 over 0.4 s.
        _foundSequence.Append(clueWords[wordCounter - 1].rectTransform
            .DOMove(_investigateMenu.clueBoxes[index].transform.position, .3f));
        _foundSequence.Join(clueWords[wordCounter - 1].canvasGroup
            .DOFade(0, .5f).SetEase(Ease.OutSine));
        _foundSequence.Join(clueWords[wordCounter - 1].rectTransform
            .DOScale(.5f, .2f).SetEase(Ease.InBack));
        
        _foundSequence.Join(DOVirtual.DelayedCall(0, () =>
        {
            AudioService.Instance.PlaySound("audio_ui_inspect_clue_select");
        }));
        
        for (int i = 0; i < wordCounter - 1; i++)
        {
            _foundSequence.Join(clueWords[i].canvasGroup
                .DOFade(0, .4f));
            _foundSequence.Join(clueWords[i].rectTransform
                .DOScale(0f, .4f).SetEase(Ease.InBack));
        }

        // Fires at 0.3 s, when the flight ends. It resets the last word, fills the clue box,
        // grants any unlock items and marks the suspect attribute at index.
        _foundSequence.Join(DOVirtual.DelayedCall(.3f, () =>
        {
            clueWords[wordCounter - 1].ResetPosition();
            clueWords[wordCounter - 1].transform.localScale = Vector3.zero;
            _investigateMenu.clueBoxes[index].SetFound(clue.wordKeys[clue.wordKeys.Count - 1],
                clue.wordClueKeys[clue.wordKeys.Count - 1]);
            if (clue.unlockWord != null)
            {
                PlayerInventory.AddItem(clue.unlockWord);
            }

            if (clue.unlockWord2 != null)
            {
                PlayerInventory.AddItem(clue.unlockWord2);
            }

            if (dialogueCharacter != null)
            {
                SuspectService.GetSuspect(dialogueCharacter).foundsAttributes[index] = true;
            }
        }));

        // Runs 0.5 s after the longest tween of the previous group. Adding the name to
        // CompletedInspections is what lets DeclineDown and StartDown close the menu, and what
        // makes OnEnable prefill the boxes.
        _foundSequence.Append(DOVirtual.DelayedCall(.5f, () =>
        {
            if (_investigateMenu.CheckComplete())
            {
                InvestigateMenu.CompletedInspections.Add(baseObject.name);
                _investigateMenu.SetComplete();
            }
        }));

        _foundSequence.OnComplete(() =>
        {
            UnzoomMagnifyingGlass();
            InputService.Instance.PlayerInput.SwitchCurrentActionMap("UI");
        });
    }

    public void ZoomMagnifyingGlass()
    {
        _enterSequence?.Kill();
        _enterSequence = DOTween.Sequence().SetUpdate(true);
        // The glass and its top grow together over 0.3 s while the exclaim box pops in and slides
        // to x = -413.
        _enterSequence.Append(rectTransform.DOSizeDelta(new Vector2(636f, 548f), .3f));
        _enterSequence.Join(spyGlassTop.DOSizeDelta(new Vector2(636f, 548f), .3f));
        _enterSequence.Join(exclaimBox.transform.DOScale(.85f, .15f).SetEase(Ease.OutBack));
        _enterSequence.Join(exclaimBox.DOAnchorPosX(-413, .3f));

        _exclaimBob?.Kill();
        // The pose is reset before the loop starts, so each 1 s cycle swings the symbol from -5°
        // to 5° and the box y from 85 to 100, then back.
        exclaimSymbol.eulerAngles = new Vector3(0, 0, -5);
        exclaimBox.anchoredPosition = new Vector2(-320, 85);

        // SetLoops(-1) repeats without end until Unzoom or the next Zoom kills it.
        _exclaimBob = DOTween.Sequence().SetUpdate(true).SetLoops(-1);
        _exclaimBob.Append(exclaimSymbol.DORotate(new Vector3(0, 0, 5), .5f));
        _exclaimBob.Join(exclaimBox.DOAnchorPosY(100, .5f).SetEase(Ease.Linear));
        _exclaimBob.Append(exclaimSymbol.DORotate(new Vector3(0, 0, -5), .5f));
        _exclaimBob.Join(exclaimBox.DOAnchorPosY(85, .5f).SetEase(Ease.Linear));
    }

    public void UnzoomMagnifyingGlass()
    {
        _enterSequence?.Kill();
        _enterSequence = DOTween.Sequence().SetUpdate(true);
        // Reverses the zoom: the box scales out and slides back to x = -320, and both rects return
        // to spyGlassSize.
        _enterSequence.Append(exclaimBox.transform.DOScale(0f, .15f).SetEase(Ease.InBack));
        _enterSequence.Join(exclaimBox.DOAnchorPosX(-320, .3f));
        _enterSequence.Join(rectTransform.DOSizeDelta(spyGlassSize, .3f));
        _enterSequence.Join(spyGlassTop.DOSizeDelta(spyGlassSize, .3f));

        _exclaimBob?.Kill();
        // The rotation is reset after the kill, so the symbol does not stay at the angle where the
        // loop stopped.
        exclaimSymbol.eulerAngles = new Vector3(0, 0, -5);
    }

    public void CheckForFindClue()
    {
        // The first spot in list order that reports IsEnteredAndCurrent wins, and the break limits
        // each press to one clue.
        for (var i = 0; i < clueSpots.Count; i++)
        {
            var spot = clueSpots[i];
            if (spot.IsEnteredAndCurrent())
            {
                FoundClue(spot.index, i);
                spot.FoundClue();
                break;
            }
        }
    }

    protected override void AcceptDown()
    {
        base.AcceptDown();
        CheckForFindClue();
    }

    protected override void Mouse0Down()
    {
        base.Mouse0Down();

        // A click counts only while mousing; controller input goes through AcceptDown.
        if (InputService.Instance.IsMousingMenus)
        {
            CheckForFindClue();
        }
    }

    private void OnEntering(bool entered)
    {
    }

    protected override void DeclineDown()
    {
        base.DeclineDown();
        // Declining closes the menu only once the inspection is complete, passing the
        // after-conversation name or an empty string.
        if (InvestigateMenu.CompletedInspections.Contains(baseObject.name))
        {
            _investigateMenu.CloseMenu(afterConversation != null ? afterConversation.name : "");
        }
    }

    protected override void StartDown()
    {
        base.StartDown();
        // Start follows the same rule as DeclineDown.
        if (InvestigateMenu.CompletedInspections.Contains(baseObject.name))
        {
            _investigateMenu.CloseMenu(afterConversation != null ? afterConversation.name : "");
        }
    }
}
