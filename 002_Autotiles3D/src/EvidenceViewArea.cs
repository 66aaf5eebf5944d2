/*
 * Fills the detail panel for the selected evidence button. Locked or null buttons hide the panel
 * by setting the canvas group's alpha to zero. An owned item shows its inventory sprite, name and
 * description with the trait area hidden. An entry without an item shows the inspection sprite at
 * double size, a per-language overlay, and up to four traits.
 */
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.UI;

public class EvidenceViewArea : MonoBehaviour {
    public CanvasGroup canvasGroup;
    public Image itemImage;
    public Image itemImageLocalized;
    public LocalizableTMPText nameLabel;
    public LocalizableTMPText descriptionLabel;
    public LocalizableTMPText trait1;
    public LocalizableTMPText trait2;
    public LocalizableTMPText trait3;
    public LocalizableTMPText trait4;
    public Image trait1Box;
    public Image trait2Box;
    public Image trait3Box;
    public Image trait4Box;
    public RectTransform nameBox;
    public RectTransform traitArea;
    public Color color1;
    public Color color2;

    public void Setup(EvidenceButton button) {
        if (button == null) {
            canvasGroup.alpha = 0;
            return;
        }

        if (button.Unlocked()) {
            canvasGroup.alpha = 1;

            InventoryItem item = button.item;

            // The item layout places the name box at x -5 and uses a 256-square image, while the
            // inspection layout uses 110.7 and 512. Each branch sets both values so that it undoes
            // the other.
            if (item != null) {
                traitArea.gameObject.SetActive(false);
                itemImage.sprite = item.inventorySprite;
                nameLabel.Key = item.nameKey;
                descriptionLabel.Key = item.descriptionKey;
                nameBox.anchoredPosition = new Vector2(-5, -207);
                itemImage.rectTransform.sizeDelta = new Vector2(256, 256);
                itemImageLocalized.gameObject.SetActive(false);
            }
            else {
                // no item - special case
                traitArea.gameObject.SetActive(true);
                nameBox.anchoredPosition = new Vector2(110.7f, -207);
                itemImage.rectTransform.sizeDelta = new Vector2(512, 512);
                
                itemImage.sprite = button.inspectSprite;

                // Outside English, the overlay comes from the current language's image entry named
                // after inspectSprite. English or a missing entry hides it.
                if (SettingsService.Instance.CurrentLanguage != "English") {
                    InspectionImageData data = MainService.Instance.LanguageService.Languages.Find(x => x.NameKey == SettingsService.Instance.CurrentLanguage).GetImage(button.inspectSprite.name);

                    if (data != null) {
                        itemImageLocalized.sprite = data.Image;
                        itemImageLocalized.gameObject.SetActive(true);
                    } else {
                        itemImageLocalized.gameObject.SetActive(false);
                    }
                } else {
                    itemImageLocalized.gameObject.SetActive(false);
                }
                
                nameLabel.Key = button.inspectionName;
                descriptionLabel.Key = button.inspectionDesc;
                trait1.Key = button.trait1;
                trait2.Key = button.trait2;
                trait3.Key = button.trait3;
                // A set yellow flag gives the box color2 with black text; otherwise the box gets
                // color1 with white text.
                trait1Box.color = button.trait1Yellow ? color2 : color1;
                trait2Box.color = button.trait2Yellow ? color2 : color1;
                trait3Box.color = button.trait3Yellow ? color2 : color1;
                trait1.GetText().color = button.trait1Yellow ? Color.black : Color.white;
                trait2.GetText().color = button.trait2Yellow ? Color.black : Color.white;
                trait3.GetText().color = button.trait3Yellow ? Color.black : Color.white;

                // An empty fourth trait hides its box and returns, leaving the key and colors of
                // trait4 as they were.
                if (button.trait4 == "") {
                    trait4Box.gameObject.SetActive(false); 
                    return;
                }

                trait4Box.gameObject.SetActive(true);
                trait4.Key = button.trait4;
                trait4Box.color = button.trait4Yellow ? color2 : color1;
                trait4.GetText().color = button.trait4Yellow ? Color.black : Color.white;

            }
        }
        else {
            // A locked button hides the panel but leaves the previous content in place underneath.
            canvasGroup.alpha = 0;
        }
    }
}
