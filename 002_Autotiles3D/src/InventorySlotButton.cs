/*
 * Fills one inventory grid slot from an item: its sprite, its count and an optional tick, or
 * clears them all when given null. Selection swaps the slot background sprite. Hovering bumps the
 * item image up 3 units and back down, 0.05 seconds each way.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventorySlotButton : ScrollGridButton
{
    public void SetSelected(bool on)
    {
        this.slotImage.sprite = on ? this.selected : this.unselected;
    }

    public void SetupEntry(InventoryItem item)
    {
        if (item != null)
        {
            this._item = item;
            int itemCount = PlayerInventory.GetItemCount(item);
            // The count shows only when it differs from 1, so a single item shows no number, while
            // a count of 0 would still show "0".
            this.countText.enabled = (itemCount != 1);
            this.countText.text = itemCount.ToString();
            this.image.sprite = item.inventorySprite;
            this.image.enabled = true;
            // The tick image is optional; when assigned, setup always hides it.
            if (this.tickImage == null)
            {
                return;
            }
            this.tickImage.enabled = false;
            return;
        }
        else
        {
            this.DeSetup();
        }
    }

    public virtual void DeSetup()
    {
        this._item = null;
        this.countText.enabled = false;
        this.image.enabled = false;
        if (this.tickImage == null)
        {
            return;
        }
        this.tickImage.enabled = false;
    }

    public InventoryItem GetItem()
    {
        return this._item;
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();
        // Killing with complete true snaps the previous bounce to its end, which puts the image
        // back at its rest height before the new start height is read below; repeated hovers
        // therefore don't climb.
        if (this._shakeSequence != null)
        {
            TweenExtensions.Kill(this._shakeSequence, true);
        }
        // Both steps read anchoredPosition.y now, so the second tween returns to the height at
        // hover time; independent update lets the bounce play while time scale is zero.
        this._shakeSequence = TweenSettingsExtensions.SetUpdate<Sequence>(DOTween.Sequence(), UpdateType.Normal, true);
        TweenSettingsExtensions.Append(this._shakeSequence, DG.Tweening.DOTweenModuleUI.DOAnchorPosY(this.image.rectTransform, this.image.rectTransform.anchoredPosition.y + 3f, 0.05f));
        TweenSettingsExtensions.Append(this._shakeSequence, DG.Tweening.DOTweenModuleUI.DOAnchorPosY(this.image.rectTransform, this.image.rectTransform.anchoredPosition.y, 0.05f));
    }

    private Sequence _shakeSequence;

    protected InventoryItem _item;

    public TextMeshProUGUI countText;

    public Image tickImage;

    public Image slotImage;

    public Sprite unselected;

    public Sprite selected;
}
