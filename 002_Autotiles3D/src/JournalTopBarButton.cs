/*
 * Adds an icon and an exclamation image to a top bar tab. The icon's color fades over 0.25 s
 * toward the selected or unselected color when the tab is chosen or unchosen. Disabling sets the
 * unselected color at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JournalTopBarButton : TopBarButton
{
    protected Tween _iconColorTween;

    public Color selectedIconColor;

    public Color unselectedIconColor;

    public Image icon;

    public Image exclaimation;

    protected override void OnDisable()
    {
        base.OnDisable();
        this.icon.color = this.unselectedIconColor;
    }

    public override void Chosen()
    {
        base.Chosen();
        // The start color is read before any earlier fade is completed, so the new fade begins
        // from the color shown at this moment; the tween then lerps with f running from 0 to 1.
        Color iconCol = this.icon.color;
        if (this._iconColorTween != null)
        {
            TweenExtensions.Kill(this._iconColorTween, true);
        }
        this._iconColorTween = TweenSettingsExtensions.SetUpdate<Tweener>(DOVirtual.Float(0f, 1f, 0.25f, delegate (float f)
        {
            this.icon.color = Color.Lerp(iconCol, this.selectedIconColor, f);
        }), true);
    }

    public override void Unchosen()
    {
        base.Unchosen();
        Color iconCol = this.icon.color;
        if (this._iconColorTween != null)
        {
            TweenExtensions.Kill(this._iconColorTween, true);
        }
        // Same fade as in Chosen, toward the unselected color; it is independent of time scale, so
        // it runs while paused.
        this._iconColorTween = TweenSettingsExtensions.SetUpdate<Tweener>(DOVirtual.Float(0f, 1f, 0.25f, delegate (float f)
        {
            this.icon.color = Color.Lerp(iconCol, this.unselectedIconColor, f);
        }), true);
    }
}
