/*
 * Description panel for an inventory item; it takes input for as long as it is enabled. UpdateInfo
 * hides the inspect button and type text and sets the title and description keys from the item.
 * The accept action shows the inspect button pressed on down and, on release, raises
 * OnInspectPressed with the stored item type, both only while that button is active.
 */
using System;
using IxviVex.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuDescriptionBox : UIInput
{
    protected override void OnEnable()
    {
        base.OnEnable();
        this.EnableInput();
    }

    protected override void OnDisable()
    {
        // Input is turned off before the base disable runs, mirroring OnEnable's order in reverse.
        this.DisableInput();
        base.OnDisable();
    }

    public virtual void UpdateInfo(InventoryItem item)
    {
        if (item != null)
        {
            this.inspectButton?.gameObject.SetActive(false);
            this.typeText?.gameObject.SetActive(false);
            // Makes the description read its value as a localisation key again before the key is
            // set.
            this.description.ignoreLocalisation = false;
            this.title.Key = item.nameKey;
            this.description.Key = item.descriptionKey;
            return;
        }
        // A null item only resets the stored type; the title and description keep what they last
        // showed.
        this.currentItemType = InventoryItem.ItemType.None;
    }

    protected override void AcceptDown()
    {
        if (this.inspectButton != null && this.inspectButton.gameObject.activeSelf)
        {
            this.inspectButton.OnPointerEntered();
        }
    }

    protected override void AcceptUp()
    {
        if (this.inspectButton != null && this.inspectButton.gameObject.activeSelf)
        {
            this.inspectButton.OnPointerExited();
            // OnInspectPressed is a public field, so it is copied and null-checked; with no
            // listener the release ends after the button's exit visuals.
            Action<InventoryItem.ItemType> onInspectPressed = this.OnInspectPressed;
            if (onInspectPressed == null)
            {
                return;
            }
            onInspectPressed(this.currentItemType);
        }
    }

    public RectTransform rectTransform;

    public LocalizableTMPText title;

    public LocalizableTMPText description;

    public TextMeshProUGUI typeText;

    public BaseButton inspectButton;

    protected InventoryItem.ItemType currentItemType;

    public Action<InventoryItem.ItemType> OnInspectPressed;
}
