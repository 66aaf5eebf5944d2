/*
 * Makes a button look physically pressed: on down the shadow hides and the top image drops to y 0,
 * and on release the shadow returns and the top rises by bottomHeight, 4.5 by default.
 */
using UnityEngine;
using IxviVex.InputSystem;
using UnityEngine.UI;

public class PressDownButton : ChangeColorButton
{
    public float bottomHeight = 4.5f;
    public Image topImage;
    public Image bottomShadow;

    public override void OnButtonDown()
    {
        base.OnButtonDown();
        bottomShadow.enabled = false;
        topImage.rectTransform.anchoredPosition = new Vector2(0, 0);
    }

    public override void OnButtonUp()
    {
        base.OnButtonUp();
        bottomShadow.enabled = true;
        topImage.rectTransform.anchoredPosition = new Vector2(0, bottomHeight);
    }
}
