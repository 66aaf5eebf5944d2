/*
 * Shows the player's evidence as a scrollable grid and lets the selected entry open in a full-size
 * view. Each enable rebuilds the grid through SetupGrid, fills the quest-item slots from the items
 * the player owns, and restores the cursor saved by the previous OnDisable. Moving the selection
 * updates the detail panel through EvidenceViewArea. The enlarge prompt is shown only for unlocked
 * entries that have an inspection sprite. Accept or a press opens EvidenceInspectView with that
 * sprite and, outside English, a localized overlay.
 */
using System;
using System.Collections.Generic;
using IxviVex.InputSystem;
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EvidenceMenu : BaseScrollGridMenu {
    public List<InventoryItem> questItems = new List<InventoryItem>();
    private Dictionary<Vector2Int, EvidenceButton> buttons;

    public EvidenceInspectView evidenceInspectView;
    public EvidenceViewArea evidenceViewArea;
    public Image localizedDetailedImage;
    public GameObject enlargePrompt;
    public GameObject enlargePrompt2;
    public LocalizableTMPText enlargeText;

    private Vector2Int _oldPosition;

    /// <summary>
    /// An unchanged position returns early, with no sound and no prompt update. The first frame
    /// skips the sound.
    /// </summary>
    protected override void UpdatePosition(Vector2Int position) {
        if (position == _currentPosition) {
            return;
        }

        base.UpdatePosition(position);

        if (!_firstFrame) {
            AudioService.Instance.PlaySound("audio_ui_book_navigate");
        }

        if (GetCurrentButton(out BaseButton button)) {
            EvidenceButton evidenceButton = (EvidenceButton)button;
            if (evidenceButton.Unlocked() && evidenceButton.inspectSprite != null) {
                enlargePrompt2.SetActive(true);
            }
            else {
                enlargePrompt2.SetActive(false);
            }
        }
    }

    protected override void EnteredButtonFromMouse() {
        base.EnteredButtonFromMouse();
        AudioService.Instance.PlaySound("audio_ui_book_navigate");
    }

    protected override void ButtonEntered(BaseButton button) {
        base.ButtonEntered(button);
        EvidenceButton evidenceButton = (EvidenceButton)button;
        evidenceViewArea.Setup(evidenceButton);
        // The null check guards the prompt; Setup itself hides the panel for a null button.
        if (evidenceButton != null && evidenceButton.Unlocked() && evidenceButton.inspectSprite != null) {
            enlargePrompt2.SetActive(true);
        }
        else {
            enlargePrompt2.SetActive(false);
        }
    }

    protected override void OnEnable() {
        // This is set before base.OnEnable runs. The content size is set after SetupGrid, so this
        // fixed size is the one kept, and the first enlarge prompt starts hidden.
        _deselectOnDisable = false;

        base.OnEnable();

        SetupGrid();
        content.sizeDelta = new Vector2(608.8f, 1500);
        enlargePrompt.SetActive(false);
    }

    protected override void OnDisable() {
        // The cursor is saved before base.OnDisable runs, and SetupGrid restores it on the next
        // enable. The inspect view and overlay are hidden and the prompt text reset, so a reopened
        // menu does not start with the full view open.
        _oldPosition = _currentPosition;
        base.OnDisable();
        evidenceInspectView.baseObject.SetActive(false);
        localizedDetailedImage.gameObject.SetActive(false);
        enlargeText.Key = "PlayerMenu.Select";
        enlargePrompt.SetActive(true);
    }

    protected override void AcceptDown() {
        base.AcceptDown();
        CheckOpenInspect();
    }

    protected override void ButtonPressed(BaseButton button) {
        base.ButtonPressed(button);
        CheckOpenInspect();
    }

    protected override void EarlyDeclineDown() {
        base.EarlyDeclineDown();
        MenuService.Instance.CheckToPlayerMenu();
    }

    private void CheckOpenInspect() {
        // Nothing happens when no button is current or when the entry is locked or has no
        // inspectSprite. The overlay is looked up by the language's NameKey and the sprite's name;
        // English or a missing entry hides it.
        if (GetCurrentButton(out BaseButton button)) {
            EvidenceButton evidenceButton = (EvidenceButton)button;
            if (evidenceButton.Unlocked() && evidenceButton.inspectSprite != null) {
                evidenceInspectView.baseObject.SetActive(true);
                evidenceInspectView.image.sprite = evidenceButton.inspectSprite;
                if (SettingsService.Instance.CurrentLanguage != "English") {
                    InspectionImageData data = MainService.Instance.LanguageService.Languages.Find(x => x.NameKey == SettingsService.Instance.CurrentLanguage).GetImage(evidenceInspectView.image.sprite.name);
                    if (data != null) {
                        localizedDetailedImage.sprite = data.Image;
                        localizedDetailedImage.gameObject.SetActive(true);
                    }
                    else {
                        localizedDetailedImage.gameObject.SetActive(false);
                    }
                }
                else {
                    localizedDetailedImage.gameObject.SetActive(false);
                }
            }
        }
    }

    public void SetupGrid() {
        // The lengths are set just before the grid is built with 32 buttons, and the position
        // dictionary is created fresh on each rebuild, keyed by (x, y).
        _yLength = 6;
        _xLength = 4;

        PreSetupGrid(32);

        buttons = new Dictionary<Vector2Int, EvidenceButton>();

        List<InventoryItem> ownedQuestItems = GetActiveQuestItems();

        int listPosition = 0;
        for (int y = 0; y < buttonRows.Count; y++) {
            for (int x = 0; x < buttonRows[y].items.Count; x++) {
                EvidenceButton button = buttonRows[y].items[x].GetComponent<EvidenceButton>();
                buttons.Add(new Vector2Int(x, y), button);
                // Owned quest items fill slots in list order and the rest of the quest-item slots
                // are emptied; the remaining buttons keep their item as assigned.
                if (listPosition < ownedQuestItems.Count) {
                    // For example, with 5 quest items of which 2 are owned, slots 0 and 1 get the
                    // owned ones, slots 2 to 4 become empty, and slots 5 onward keep their item.
                    button.item = ownedQuestItems[listPosition];
                }
                else if (listPosition < this.questItems.Count) {
                    button.item = null;
                }

                listPosition++;
            }
        }

        PostSetupGrid();

        // Restores the saved cursor, then passes the selected button's RectTransform to
        // CheckToMoveList. On the first open, _oldPosition holds its default value.
        UpdatePosition(_oldPosition);
        GetCurrentButton(out BaseButton selectedButton);
        if (selectedButton != null) {
            CheckToMoveList(selectedButton.rectTransform);
        }
    }

    private List<InventoryItem> GetActiveQuestItems() {
        // Keeps the questItems order, so owned items fill the slots in the order they were
        // configured.
        List<InventoryItem> inventoryItems = new List<InventoryItem>();
        foreach (InventoryItem item in questItems) {
            if (PlayerInventory.HasItem(item)) {
                inventoryItems.Add(item);
            }
        }

        return inventoryItems;
    }
}
