/*
 * Swaps the inventory tab's sprite between selected and unselected art. Choosing or hovering shows
 * the selected sprite, leaving hover restores the unselected one only while the tab isn't chosen,
 * and disabling always resets it to unselected.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryTopBarButton : JournalTopBarButton
{
    public Sprite selectedImage;
    public Sprite unselectedImage;

    protected override void OnDisable()
    {
        base.OnDisable();
        image.sprite = unselectedImage;
    }

    public override void Chosen()
    {
        base.Chosen();
        image.sprite = selectedImage;
    }

    public override void Unchosen()
    {
        base.Unchosen();
        image.sprite = unselectedImage;
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();
        image.sprite = selectedImage;
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();
        if (!_chosen)
        {
            image.sprite = unselectedImage;
        }
    }
}
