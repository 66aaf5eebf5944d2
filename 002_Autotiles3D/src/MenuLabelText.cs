/*
 * Drives up to three localized title texts as one label: SetKey gives each the same key, and Fade
 * tweens all their alphas together while keeping each text's RGB. Titles left unassigned are
 * skipped everywhere. The running fade is stored so that a new Fade call or disabling the
 * component kills it before it writes more alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuLabelText : MonoBehaviour
{
    public LocalizableTMPText title1;
    public LocalizableTMPText title2;
    public LocalizableTMPText title3;

    protected Sequence _fadeSequence;

    protected void OnDisable()
    {
        _fadeSequence?.Kill();
    }

    public void SetKey(string key)
    {
        if (title1 != null)
            title1.Key = key;
        if (title2 != null)
            title2.Key = key;
        if (title3 != null)
            title3.Key = key;
    }

    public void Fade(float time, float start, float end)
    {
        // The tween only writes alpha on its updates, so a fade from 0 hides the texts at once;
        // any other start value leaves the current alpha showing until the first update.
        if (start == 0)
        {
            if (title1 != null)
                title1.color = new Color(title1.color.r, title1.color.g, title1.color.b, 0f);
            if (title2 != null)
                title2.color = new Color(title2.color.r, title2.color.g, title2.color.b, 0f);
            if (title3 != null)
                title3.color = new Color(title3.color.r, title3.color.g, title3.color.b, 0f);
        }

        _fadeSequence?.Kill();
        // SetUpdate(true) makes the fade ignore Time.timeScale, so it still plays at a time scale
        // of 0.
        _fadeSequence = DOTween.Sequence().SetUpdate(true);
        _fadeSequence.Append(DOVirtual.Float(start, end, time, (f) => {
            if (title1 != null)
                title1.color = new Color(title1.color.r, title1.color.g, title1.color.b, f);
            if (title2 != null)
                title2.color = new Color(title2.color.r, title2.color.g, title2.color.b, f);
            if (title3 != null)
                title3.color = new Color(title3.color.r, title3.color.g, title3.color.b, f);
        }));
    }
}
