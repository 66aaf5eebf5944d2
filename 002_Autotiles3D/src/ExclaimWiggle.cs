/*
 * Loops a wiggle on an exclamation icon while it is enabled: the loop waits, then punches the
 * icon's rotation around Z. Disabling kills the loop and resets the rotation, so the icon is left
 * upright.
 */
using DG.Tweening;
using UnityEngine;

public class ExclaimWiggle : MonoBehaviour
{
    private void OnEnable()
    {
        // Loops of -1 repeat forever, and SetUpdate(true) makes it ignore time scale; the interval
        // below is picked once per enable, so every cycle waits the same 0.8 to 1.3 seconds.
        this._wiggleTween = TweenSettingsExtensions.SetLoops<Sequence>(TweenSettingsExtensions.SetUpdate<Sequence>(DOTween.Sequence(), true), -1, LoopType.Restart);
        TweenSettingsExtensions.AppendInterval(this._wiggleTween, UnityEngine.Random.Range(0.8f, 1.3f));
        TweenSettingsExtensions.Append(this._wiggleTween, ShortcutExtensions.DOPunchRotation(this.rectTransform, new Vector3(0f, 0f, 32f), 1.5f, 5, 1f));
    }

    private void OnDisable()
    {
        if (this._wiggleTween != null)
        {
            TweenExtensions.Kill(this._wiggleTween, false);
        }
        this.rectTransform.localEulerAngles = Vector3.zero;
    }

    public RectTransform rectTransform;

    private Sequence _wiggleTween;
}
