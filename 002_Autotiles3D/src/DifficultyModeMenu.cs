/*
 * Runs the mode-choice menu. Turning it on hides the main menu, bottom items and logo, then scales
 * the panel in and fades it up before input is allowed. Picking a button plays a sound, sets story
 * mode from the chosen column, starts a screen fade and turns the menu off, which fades and
 * shrinks the panel and then loads a start save. _turningOffOrOn stays true while either animation
 * runs.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;

public class DifficultyModeMenu : HorizontalListMenu
{
    public GameObject mainMenu;
    public GameObject bottomStuff;
    public GameObject gameLogo;
    public CanvasGroup canvasGroup;

    /// <summary>
    /// Holds the one running on/off animation so either direction can kill the other.
    /// </summary>
    private Sequence _turnSequence;

    public override void TurnOn()
    {
        baseObject.SetActive(true);
        if (gameLogo != null)
        {
            gameLogo.SetActive(false);
        }
        _turnSequence?.Kill();
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        _turningOffOrOn = true;
        
        mainMenu.gameObject.SetActive(false);
        bottomStuff.gameObject.SetActive(false);

        // The first child is the panel that scales, and TurnOff depends on the same child order.
        Transform panel = transform.GetChild(0);

        // The panel starts at quarter size and overshoots to 1 with OutBack. After a 0.1s pause
        // the group fades in over 0.25s, so about 0.65s pass before input opens.
        panel.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        _turnSequence = DOTween.Sequence()
            .SetUpdate(true)
            .Append(panel.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 3f))
            .AppendInterval(0.1f)
            .Append(canvasGroup.DOFade(1f, 0.25f).SetEase(Ease.Linear))
            .OnComplete(() =>
            {
                _turningOffOrOn = false;
                canvasGroup.interactable = true;
                // Interactivity and the component are enabled only once the intro completes, and
                // the position is reset to (0, -1).
                _currentPosition = new Vector2Int(0, -1);
                enabled = true;
            });
    }

    public override void TurnOff()
    {
        // Interactivity and input are turned off before the 0.3s fade-and-shrink starts.
        canvasGroup.interactable = false;
        DisableInput();
        _turnSequence?.Kill();
        _turningOffOrOn = true;
        var panel = transform.GetChild(0);
        _turnSequence = DOTween.Sequence()
            .SetUpdate(true)
            .Append(canvasGroup.DOFade(0f, 0.15f).SetEase(Ease.Linear))
            .Append(panel.DOScale(0f, 0.15f))
            .OnComplete(() =>
            {
                _turningOffOrOn = false;
                // Once the panel has shrunk, the demo flag picks which start save is loaded.
                SaveService.LoadSave(BoolService.CheckBool("b_is_demo") ? "gameStartDemo" : "gameStart");
            });
    }

    protected override void UpdatePosition(Vector2Int position)
    {
        // An unchanged position skips both the base update and the navigate sound.
        if (position == _currentPosition)
        {
            return;
        }
        
        base.UpdatePosition(position);
        // While _firstFrame is set, the position still updates but no navigate sound plays.
        if (!_firstFrame)
        {
            AudioService.Instance.PlaySound("audio_ui_general_navigate");
        }
    }

    protected override void EnteredButtonFromMouse()
    {
        base.EnteredButtonFromMouse();
        AudioService.Instance.PlaySound("audio_ui_general_navigate");
    }

    protected override void ButtonPressed(BaseButton button)
    {
        base.ButtonPressed(button);

        AudioService.Instance.PlaySound("audio_ui_book_select");
        
        // Only the x part of the button's index is read, and the row is ignored.
        int index = button.GetIndex().x;
        
        // index 0 is story mode
        SettingsService.Instance.SetStoryMode(index == 0);

        FadeAnimation.Instance.Play(0.6f, -1, 0f, 100, false, true, true);
        TurnOff();
    }
}
