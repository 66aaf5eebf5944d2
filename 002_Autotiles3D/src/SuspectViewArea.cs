/*
 * Fills a suspect detail panel from the selected name-list button and remembers that button. The
 * canvas group alpha controls visibility: 0 for no button or an unmet suspect, and 1 otherwise.
 * Stored name Ids become display text by looking up the matching inventory item and localising its
 * name key.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuspectViewArea : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public LocalizableTMPText motiveBox;
    public LocalizableTMPText questBox;
    public LocalizableTMPText attribute1;
    public LocalizableTMPText attribute2;
    public LocalizableTMPText attribute3;
    public TMPro.TextMeshProUGUI nameLabel;
    public Image portrait;

    private SuspectNameVerticalList _currentButton;

    public SuspectNameVerticalList GetCurrentButton()
    {
        return _currentButton;
    }

    public void Setup(SuspectNameVerticalList button)
    {
        // The button is stored even when null, so GetCurrentButton returns null after the panel is
        // cleared.
        _currentButton = button;
        if (button == null)
        {
            canvasGroup.alpha = 0f;
            return;
        }

        DialogueCharacter dialogueCharacter = button.dialogueCharacter;
        SuspectCharacter suspect = SuspectService.GetSuspect(dialogueCharacter);
        if (suspect.isMet)
        {
            canvasGroup.alpha = 1f;
            // Each attribute shows only when its found flag is set, and the "???" key otherwise.
            // Flags 0 to 2 are read.
            attribute1.Key = suspect.foundsAttributes[0] ? dialogueCharacter.attribute1 : "???";
            attribute2.Key = suspect.foundsAttributes[1] ? dialogueCharacter.attribute2 : "???";
            attribute3.Key = suspect.foundsAttributes[2] ? dialogueCharacter.attribute3 : "???";
            portrait.sprite = dialogueCharacter.CostumeOne.Normal;

            string firstName = "";
            string lastName = "";

            bool hasFirstName = false;
            bool hasLastName = false;
            // An empty string marks a name not yet chosen, and a set name is an item Id passed to
            // PlayerInventory.GetItem.
            if (suspect.firstName != "")
            {
                hasFirstName = true;
                firstName = LocalizationService.GetLocalisedText(PlayerInventory.GetItem<InventoryItem>(suspect.firstName).nameKey);
            }

            if (suspect.lastName != "")
            {
                hasLastName = true;
                lastName = LocalizationService.GetLocalisedText(PlayerInventory.GetItem<InventoryItem>(suspect.lastName).nameKey);
            }

            // With both names, first sits above last on two lines. With one, that name is shown
            // alone.
            if (!hasFirstName && !hasLastName)
            {
                nameLabel.text = LocalizationService.GetLocalisedText("???");
            }
            else if (hasFirstName && hasLastName)
            {
                nameLabel.text = firstName + "\n" + lastName;
            }
            else if (hasLastName)
            {
                nameLabel.text = lastName;
            }
            else if (hasFirstName)
            {
                nameLabel.text = firstName;
            }
        }
        else
        {
            // An unmet suspect only gets alpha 0, and the text and portrait keep the previous
            // suspect's values.
            canvasGroup.alpha = 0f;
        }
    }
}
