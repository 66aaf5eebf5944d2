/*
 * Shows the first gameplay tutorial once: it fades in over 1 s, stays for 6 s, fades out over 1 s,
 * then deactivates itself and every prompt. While it shows, the move prompt follows the active
 * control scheme through the controls-changed event, which is removed when the sequence completes.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;

public class TutorialBox : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public GameObject interactPrompt;
    public GameObject keyboardMovePrompt;
    public GameObject gamepadMovePrompt;

    private Sequence _showSequence;

    private void OnDisable()
    {
        // Killing with completion runs OnComplete, so the prompts hide and the event handler is
        // removed even if the box is disabled partway through.
        _showSequence?.Kill(true);
    }

    public void ShowFirstTutorial()
    {
        gameObject.SetActive(true);

        canvasGroup.alpha = 0f;

        // Called directly once so the right prompt shows before any control change.
        UpdateMovePrompt(null);

        InputService.Instance.PlayerInput.onControlsChanged += UpdateMovePrompt;
        _showSequence = DOTween.Sequence();
        _showSequence.Append(canvasGroup.DOFade(1f, 1f));
        _showSequence.AppendInterval(6f);
        _showSequence.Append(canvasGroup.DOFade(0f, 1f));
        _showSequence.OnComplete(() =>
        {
            InputService.Instance.PlayerInput.onControlsChanged -= UpdateMovePrompt;
            gameObject.SetActive(false);
            interactPrompt.SetActive(false);
            keyboardMovePrompt.SetActive(false);
            gamepadMovePrompt.SetActive(false);
        });
    }

    private void UpdateMovePrompt(PlayerInput player)
    {
        var gamepad = InputService.Instance.IsGamepad();
        keyboardMovePrompt.SetActive(!gamepad);
        gamepadMovePrompt.SetActive(gamepad);
        // The interact prompt appears only with a gamepad.
        interactPrompt.SetActive(gamepad);
    }
}
