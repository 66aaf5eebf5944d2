/*
 * Cutscene-style dialogue view built on BaseDialogue, adding a character portrait, a sepia camera
 * filter and a textbox that slides in from below. StartConversation turns sepia on.
 * HideConversation removes the portrait, slides the box down and turns sepia off only when the
 * conversation ends. Each line passes through SetupBox, which swaps the portrait and name label
 * when the speaker changes, and then ShowLine, which animates the box if needed and hands the text
 * to PrintSpeech. CheckTextBoxCentering chooses the text layout from how many lines the speech
 * wraps to.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Febucci.UI;

public class DialogueCutscene : BaseDialogue
{
    public GameObject characterPortraitPrefab;

    private DialoguePortrait _currentPortrait;

    public DialogueCutsceneBackground background;

    public override Sequence StartConversation(DialogueConversation conversation, bool restart = false) {
        Sequence startSequence = base.StartConversation(conversation, restart);
        // A null from the base means nothing started, so sepia is left untouched and the null is
        // passed on.
        if (startSequence == null) return null;
        // These two conversations run without the sepia filter.
        if (conversation.Id != "ACT3_cutscene_bday_start" && conversation.Id != "ACT4_finale_car_croc_2")
        {
            CameraSepia.Instance.SepiaOn();
        }
        _animationSequence = startSequence;
        return startSequence;
    }
    
    public override Sequence HideConversation(bool conversationEnd = false) {
        // The portrait is dropped on every hide, so the next SetupBox always builds a fresh one.
        _currentPortrait?.KillPortrait();
        _currentPortrait = null;
        if (conversationEnd)
        {
            CameraSepia.Instance.SepiaOff();
        }
        Sequence hideSequence = base.HideConversation(conversationEnd);
        
        // Appended after the base steps, so the box slides down to y -256 over 0.3 s once those
        // finish.
        hideSequence.Append(textboxImage.rectTransform.DOAnchorPosY(-256, 0.3f).SetEase(Ease.OutSine));
        
        _animationSequence = hideSequence;
        return _animationSequence;
    }

    protected override void SetupBox() {
        base.SetupBox();

        // Speakers are compared ignoring case. In the conversation that gets no portrait,
        // _currentPortrait stays null, so this branch runs on every line and refreshes the name
        // label.
        if (_currentPortrait == null || _currentLine.CharacterId.ToLower() != _currentPortrait.myCharacter.Id.ToLower())
        {
            _currentPortrait?.KillPortrait();
            _currentPortrait = null;

            if (_currentConversation.Id != "ACT4_finale_car_croc_2")
            {
                GameObject newPortrait = Instantiate(characterPortraitPrefab, transform);
                newPortrait.name += _currentLine.CharacterId.ToLower();
                // As first sibling it is drawn behind the box and the text under Unity UI
                // ordering.
                newPortrait.transform.SetAsFirstSibling();
                _currentPortrait = newPortrait.GetComponent<DialoguePortrait>();
                _currentPortrait.Setup(_currentLine.CharacterId.ToLower(), true);
            }


            nameLabelText.text = _currentCharacter.GetCharacterNameForDialogue();
            // The shadow width follows the name: a name 300 wide gives a 500 x 160 shadow.
            nameLabelShadow.rectTransform.sizeDelta = new Vector2(nameLabelText.preferredWidth + 200, 160);
        }
    }

    protected override void ShowLine() {
        base.ShowLine();

        var speech = GetDialogueText();
        // A negative y means the box is still below the screen. The box is slid up to 190 first,
        // and printing starts only when that finishes, so text is never typed while the box is
        // hidden.
        if (textboxImage.rectTransform.anchoredPosition.y < 0f) {
            textboxImage.rectTransform.anchoredPosition = new Vector2(0,textboxImage.rectTransform.anchoredPosition.y);
                // Kill(true) completes the previous sequence before replacing it, so its end state
                // is reached rather than left halfway.
                _animationSequence?.Kill(true);
                _animationSequence = DOTween.Sequence();
            
                _animationSequence.Append(textboxImage.rectTransform.DOAnchorPosY(190, 0.3f).SetEase(Ease.OutSine));
                _animationSequence.OnComplete(() =>
                {
                    PrintSpeech(speech);    
                });
            
            
            return;
        }
        
         _animationSequence?.Kill(true);
                _animationSequence = DOTween.Sequence();
            
                // The box is already up, so only its X position is eased back to 0 and printing
                // starts at once.
                _animationSequence.Append(textboxImage.rectTransform.DOAnchorPosX(0, 0.3f).SetEase(Ease.OutSine));
        PrintSpeech(speech);    
    }

    protected override void PrintSpeech(string speech)
    {
        // The portrait emotion is set before the base prints each speech.
        _currentPortrait?.SetEmotion();
        base.PrintSpeech(speech);
    }

    protected override void CheckTextBoxCentering(string speech) {
        // The formatted text is laid out and the mesh is forced to update so lineCount is real for
        // this speech. The text is cleared afterwards so printing starts from empty.
        dialogueBoxText.text = textAnimator._FormatText(speech, 0);
        
        dialogueBoxText.ForceMeshUpdate();

        // More than 2 lines: left aligned with wider padding and -15 line spacing to fit. Fewer
        // than 2: centred. Exactly 2: left aligned at normal spacing.
        if (dialogueBoxText.textInfo.lineCount > 2)
        {
            dialogueBoxText.alignment = TextAlignmentOptions.Left;
            dialogueBoxText.rectTransform.offsetMin = new Vector2(90, 50);
            dialogueBoxText.rectTransform.offsetMax = new Vector2(-70, -40);
            dialogueBoxText.lineSpacing = -15f;
        }
        else if (dialogueBoxText.textInfo.lineCount < 2)
        {
            dialogueBoxText.alignment = TextAlignmentOptions.Center;
            dialogueBoxText.rectTransform.offsetMin = new Vector2(80, 40);
            dialogueBoxText.rectTransform.offsetMax = new Vector2(-80, -40);
            dialogueBoxText.lineSpacing = 0f;
        }
        else
        {
            dialogueBoxText.alignment = TextAlignmentOptions.Left;
            dialogueBoxText.rectTransform.offsetMin = new Vector2(90, 50);
            dialogueBoxText.rectTransform.offsetMax = new Vector2(-70, -40);
            dialogueBoxText.lineSpacing = 0f;
        }

        dialogueBoxText.text = "";
    }

    protected override void ShowOptions(System.Collections.Generic.List<DialogueSectionEndOption> options) { 
        base.ShowOptions(options);
        // Killed without completing and replaced by an empty sequence, so later Kill calls have a
        // target.
        _animationSequence?.Kill();
        _animationSequence = DOTween.Sequence();
    }
}
