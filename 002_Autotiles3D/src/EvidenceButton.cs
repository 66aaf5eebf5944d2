/*
 * A grid button for one piece of evidence, which counts as unlocked once its item is owned or its
 * inspection name is in InvestigateMenu.CompletedInspections. On enable it shows the item's
 * inventory sprite, or else the inspection sprite with a per-language overlay, and hides the image
 * when neither holds. EvidenceViewArea reads the name, description and trait fields to fill the
 * detail panel.
 */
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.UI;

public class EvidenceButton : BaseButton {
    public Image itemImage;
    public InventoryItem item;
    public string inspectionName;
    public string inspectionDesc;
    public string trait1;
    public string trait2;
    public string trait3;
    public string trait4;
    public bool trait1Yellow;
    public bool trait2Yellow;
    public bool trait3Yellow;
    public bool trait4Yellow;
    public Sprite inspectSprite;
    public Sprite alternativeInspectSprite;
    public Image localizedImage;

    public bool Unlocked() {
        if (item != null) {
            if (PlayerInventory.HasItem(item)) {
                return true;
            }
        }

        if (InvestigateMenu.CompletedInspections.Contains(inspectionName)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// An owned item takes priority, even when the inspection is also completed. Only the
    /// inspection path updates the localized overlay.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();

        if (item != null && PlayerInventory.HasItem(item)) {
            itemImage.sprite = item.inventorySprite;
            itemImage.gameObject.SetActive(true);
        }
        else if (InvestigateMenu.CompletedInspections.Contains(inspectionName)) {
            itemImage.sprite = inspectSprite;
            itemImage.gameObject.SetActive(true);

            LocalizeImage();
        }
        else {
            itemImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The overlay is hidden for English, for a language not in the list, when no entry matches the
    /// name of inspectSprite, or when the entry has no sprite. It is shown only when a sprite is
    /// found.
    /// </summary>
    private void LocalizeImage() {
        if (SettingsService.Instance.CurrentLanguage == "English") {
            localizedImage.gameObject.SetActive(false);
            return;
        }

        LanguageData language = MainService.Instance.LanguageService.Languages.Find(x => x.NameKey == SettingsService.Instance.CurrentLanguage);

        if (language == null) {
            localizedImage.gameObject.SetActive(false);
            return;
        }

        InspectionImageData data = language.GetImage(inspectSprite.name);

        if (data == null) {
            localizedImage.gameObject.SetActive(false);
            return;
        }

        Sprite image = data.Image;

        if (image != null) {
            localizedImage.gameObject.SetActive(true);
            localizedImage.sprite = image;
        } else {
            localizedImage.gameObject.SetActive(false);
        }
    }
}
