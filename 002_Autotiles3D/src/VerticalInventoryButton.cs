/*
 * List-row version of an inventory button. It shows an item's name key and icon, or the label key
 * "None" with the icon hidden when cleared or given null. Hovering bumps the button image up 3
 * units and back within 0.1 s, independent of time scale.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VerticalInventoryButton : ChangeColorButton
{
    public void SetupEntry(InventoryItem item)
    {
        if (item != null)
        {
            this._item = item;
            PlayerInventory.GetItemCount(item);
            this.labelText.Key = this._item.nameKey;
            this.iconImage.sprite = item.inventorySprite;
            this.iconImage.enabled = true;
            return;
        }
        this.DeSetup();
    }

    public virtual void DeSetup()
    {
        this._item = null;
        // "None" is assigned as a localisation key, not as literal text.
        this.labelText.Key = "None";
        this.iconImage.enabled = false;
    }

    public InventoryItem GetItem()
    {
        return this._item;
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();
        // Completing the earlier bounce returns the image to its rest height before the new start
        // height is read, so repeated hovers don't climb.
        if (this._shakeSequence != null)
        {
            TweenExtensions.Kill(this._shakeSequence, true);
        }
        this._shakeSequence = TweenSettingsExtensions.SetUpdate<Sequence>(DOTween.Sequence(), UpdateType.Normal, true);
        TweenSettingsExtensions.Append(this._shakeSequence, DG.Tweening.DOTweenModuleUI.DOAnchorPosY(this.image.rectTransform, this.image.rectTransform.anchoredPosition.y + 3f, 0.05f));
        TweenSettingsExtensions.Append(this._shakeSequence, DG.Tweening.DOTweenModuleUI.DOAnchorPosY(this.image.rectTransform, this.image.rectTransform.anchoredPosition.y, 0.05f));
    }

    private Sequence _shakeSequence;

    /// <summary>
    /// Item shown now; it becomes null after DeSetup and is returned as-is by GetItem.
    /// </summary>
    protected InventoryItem _item;

    public LocalizableTMPText labelText;

    public Image iconImage;
}
