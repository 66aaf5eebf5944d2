using System;
using System.Collections.Generic;
using DG.Tweening;
using Febucci.UI;
using IxviVex.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WegoSystem;

/// <summary>
/// Runs one conversation at a time: each line's command first, then the line in the box, then
/// Accept (or auto-play) for the next line. At the end of a section its options are shown, and
/// the chosen one runs its command and leads to the next section or to the end. Holding Decline
/// skips to the last line of the section. The subclasses draw the box.
/// It is a menu in the focus order, so a menu opened over the conversation (the options, an item
/// popup) takes the input until it closes.
/// </summary>
public class BaseDialogue : MenuInput
{
    public Image textboxImage;
    public TextMeshProUGUI dialogueBoxText;
    public TextMeshProUGUI nameLabelText;
    public Image nameLabelShadow;
    public TextAnimator textAnimator;
    public TextAnimatorPlayer textAnimatorPlayer;
    public DialogueOptionMenu optionMenu;
    public DialogueSkipper skipper;

    /// <summary>
    /// Prints the speech in the smaller font size.
    /// </summary>
    [SerializeField] protected bool _smoll;

    protected Sequence _animationSequence;
    protected DialogueConversation _currentConversation;
    protected DialogueLine _currentLine;
    protected DialogueCharacter _currentCharacter;

    private const float SkipHoldTime = 1f;
    private const float AutoPlayDelay = 1.5f;
    private const float AutoPlaySecondsPerCharacter = 0.05f;

    /// <summary>
    /// The end options of the current section, read when its last line is printed.
    /// </summary>
    private List<DialogueSectionEndOption> _currentOptions;
    /// <summary>
    /// True while a printed line waits for Accept, auto-play or the skip.
    /// </summary>
    private bool _waitingForInput;
    private bool _canEnd;
    private float _skipTime;
    private float _autoPlayTime;
    private float _autoPlayLength;
    private Action _afterCommand;

    /// <summary>
    /// Returns null, and changes nothing, while another conversation runs and restart is not set.
    /// Otherwise the returned sequence shows the first line when it completes.
    /// </summary>
    public virtual Sequence StartConversation(DialogueConversation conversation, bool restart = false)
    {
        if (DialogueService.InDialogue && !restart)
        {
            return null;
        }

        DialogueService.InDialogue = true;
        _currentConversation = conversation;
        _currentLine = conversation.StartConversation();
        _canEnd = false;
        _waitingForInput = false;
        optionMenu.OnOptionSelected = HideOptions;
        skipper.TurnOff();

        // The conversation takes the UI map; activating the object enables its input.
        InputService.SetActionMap("UI");
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        else
        {
            EnableInput();
        }

        Sequence startSequence = DOTween.Sequence();
        startSequence.OnComplete(PlayLine);
        return startSequence;
    }

    /// <summary>
    /// The base only finishes the running box animation; subclasses append their hide to the
    /// returned sequence. conversationEnd is set when the conversation closes for good.
    /// </summary>
    public virtual Sequence HideConversation(bool conversationEnd = false)
    {
        _animationSequence?.Kill(true);
        return DOTween.Sequence();
    }

    /// <summary>
    /// True once the conversation is on its way out, so a hide command leaves the box to the end.
    /// </summary>
    public bool CanEnd()
    {
        return _canEnd;
    }

    /// <summary>
    /// Ends the conversation at once, without waiting for animations or commands.
    /// </summary>
    public void KillConversation()
    {
        TriggerService.OnTriggerEnded -= CommandEnded;
        optionMenu.gameObject.SetActive(false);
        HideConversation(true).Kill(true);
        FinishConversation();
    }

    public DialogueConversation GetCurrentConversation()
    {
        return _currentConversation;
    }

    /// <summary>
    /// Runs the line's command, if it has one, and shows the line once the command has ended.
    /// </summary>
    private void PlayLine()
    {
        _waitingForInput = false;
        if (_currentLine.StartCommand.Length != 0)
        {
            PlayCommand(_currentLine.StartCommand, ShowLine);
        }
        else
        {
            ShowLine();
        }
    }

    /// <summary>
    /// Commands are triggers in the scene, found by name. A trigger that is missing ends at once.
    /// </summary>
    private void PlayCommand(string command, Action afterCommand)
    {
        _afterCommand = afterCommand;
        TriggerService.OnTriggerEnded += CommandEnded;
        TriggerService.PlayTrigger(command);
    }

    private void CommandEnded()
    {
        TriggerService.OnTriggerEnded -= CommandEnded;
        _afterCommand();
    }

    /// <summary>
    /// Sets the speaker and lays out the box for the current line. Subclasses animate the box and
    /// print the speech.
    /// </summary>
    protected virtual void ShowLine()
    {
        _currentCharacter = CharactersService.Instance.GetCharacter(_currentLine.CharacterId);
        SetupBox();
        CheckTextBoxCentering(GetDialogueText());
    }

    /// <summary>
    /// Prepares the box for the current speaker; the base has nothing to set.
    /// </summary>
    protected virtual void SetupBox()
    {
    }

    /// <summary>
    /// Sizes and aligns the box for the speech before it is printed; the base has nothing to
    /// measure.
    /// </summary>
    protected virtual void CheckTextBoxCentering(string speech)
    {
    }

    /// <summary>
    /// Prints the speech and plays its voice. The last line of a section shows its options at
    /// once, unless the only option is an automatic one without text.
    /// </summary>
    protected virtual void PrintSpeech(string speech)
    {
        textAnimatorPlayer.ShowText(speech);
        VoiceOverService.Instance.PlayDialogue(GetVoiceKey(), _currentCharacter);

        _autoPlayTime = 0f;
        _autoPlayLength = AutoPlayDelay + speech.Length * AutoPlaySecondsPerCharacter;
        _waitingForInput = true;

        if (_currentConversation.IsLineEndOfSection())
        {
            _currentOptions = _currentConversation.GetFinalOptions();
            if (_currentOptions.Count > 1 || (_currentOptions.Count == 1 && _currentOptions[0].OptionText.Length != 0))
            {
                _waitingForInput = false;
                ShowOptions(_currentOptions);
            }
        }
    }

    /// <summary>
    /// The translation of the line when the language has one, otherwise the speech from the file,
    /// with its key placeholders filled in.
    /// </summary>
    protected string GetDialogueText()
    {
        string speech = _currentLine.Speech;
        if (LocalizationService.GetLocalisedDialogue(GetLineKey(), out string localised))
        {
            speech = localised;
        }

        return LocalizationService.CheckForSpecialCases(speech);
    }

    /// <summary>
    /// Lines are keyed by conversation and their number in the file, e.g. "ACT1_intro_12".
    /// </summary>
    private string GetLineKey()
    {
        return _currentConversation.Id + "_" + _currentLine.VoiceLineIndex;
    }

    /// <summary>
    /// A line's voice is found by its key, unless the line names another voice line.
    /// </summary>
    private string GetVoiceKey()
    {
        return _currentLine.VoiceLineOverride.Length != 0 ? _currentLine.VoiceLineOverride : GetLineKey();
    }

    /// <summary>
    /// The option menu takes the input while it is shown and reports the choice to HideOptions.
    /// </summary>
    protected virtual void ShowOptions(List<DialogueSectionEndOption> options)
    {
        optionMenu.Setup(options, _currentCharacter);
        optionMenu.gameObject.SetActive(true);
    }

    /// <summary>
    /// index is the chosen option's row in the menu.
    /// </summary>
    protected virtual void HideOptions(int index)
    {
        optionMenu.gameObject.SetActive(false);
        ChooseOption(_currentOptions[index]);
    }

    private void ChooseOption(DialogueSectionEndOption option)
    {
        _canEnd = option.IsEnd;
        if (option.EndCommand.Length != 0)
        {
            PlayCommand(option.EndCommand, () => FollowOption(option));
        }
        else
        {
            FollowOption(option);
        }
    }

    private void FollowOption(DialogueSectionEndOption option)
    {
        if (option.IsEnd)
        {
            EndConversation();
        }
        else
        {
            _currentConversation.ChangeCurrentSection(option.NextSectionId);
            _currentLine = _currentConversation.GetNextLine();
            PlayLine();
        }
    }

    /// <summary>
    /// The next line of the section; after the last one, the automatic option, or the end when
    /// the section has none.
    /// </summary>
    private void NextLine()
    {
        _waitingForInput = false;
        if (!_currentConversation.IsLineEndOfSection())
        {
            _currentLine = _currentConversation.GetNextLine();
            PlayLine();
        }
        else if (_currentOptions.Count == 0)
        {
            EndConversation();
        }
        else
        {
            ChooseOption(_currentOptions[0]);
        }
    }

    /// <summary>
    /// The commands of the skipped lines are played and skipped at once, and the last line shows.
    /// </summary>
    private void SkipToFinalLine()
    {
        _waitingForInput = false;
        _skipTime = 0f;
        skipper.TurnOff();

        foreach (string command in _currentConversation.GetFutureCommandsInSection())
        {
            TriggerService.PlayAndSkipTrigger(command);
        }

        _currentLine = _currentConversation.SetToFinalLine();
        ShowLine();
    }

    private void EndConversation()
    {
        _canEnd = true;
        HideConversation(true).OnComplete(FinishConversation);
    }

    /// <summary>
    /// Gives the input and the HUD back to the game and tells the service, which closes the box
    /// and plays a queued conversation.
    /// </summary>
    private void FinishConversation()
    {
        _waitingForInput = false;
        skipper.TurnOff();
        DialogueService.InDialogue = false;
        InputService.SetActionMap("Gameplay");
        MenuService.Instance.HideHud(false);
        DialogueService.Instance.EndedConversation();
    }

    protected override void AcceptDown()
    {
        // The press that opened the conversation does not also advance it.
        if (!_firstFrame && _waitingForInput)
        {
            NextLine();
        }
    }

    protected override void Update()
    {
        base.Update();

        if (!_waitingForInput || !_inputEnabled)
        {
            return;
        }

        if (_declineDown && _currentLine != _currentConversation.GetFinalLine())
        {
            _skipTime += Time.deltaTime;
            skipper.SetValue(Mathf.Min(_skipTime / SkipHoldTime, 1f));
            if (_skipTime >= SkipHoldTime)
            {
                SkipToFinalLine();
                return;
            }
        }
        else if (_skipTime > 0f)
        {
            _skipTime = 0f;
            skipper.TurnOff();
        }

        if (SettingsService.Instance.AutoPlayDialogue)
        {
            _autoPlayTime += Time.deltaTime;
            if (_autoPlayTime >= _autoPlayLength)
            {
                NextLine();
            }
        }
    }
}
