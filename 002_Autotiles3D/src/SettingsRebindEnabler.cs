/*
 * Greys out a rebinding control while a gamepad is the active input. The button component is
 * disabled, and the canvas group drops to hideValue alpha and stops taking clicks and raycasts;
 * either reference may be left empty.
 */
using UnityEngine;
using IxviVex.InputSystem;

public class SettingsRebindEnabler : MonoBehaviour
{
    public MonoBehaviour button;
    public CanvasGroup canvasGroup;
    public float hideValue = 0.6f;
    
    private void OnEnable()
    {
        // Checked on enable, then again whenever the controls change.
        InputService.Instance.OnControlsChanged += CheckControls;
        CheckControls();
    }

    private void OnDisable()
    {
        InputService.Instance.OnControlsChanged -= CheckControls;
    }

    private void CheckControls()
    {
        var enable = !InputService.Instance.IsGamepad();
        if (button != null)
            button.enabled = enable;
        
        if (canvasGroup != null)
        {
            canvasGroup.alpha = enable ? 1f : hideValue;
            canvasGroup.interactable = enable;
            canvasGroup.blocksRaycasts = enable;
        }
        
    }
}
