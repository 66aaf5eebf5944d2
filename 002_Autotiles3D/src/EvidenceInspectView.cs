/*
 * A full-screen evidence image that closes by hiding its base object on a background-button press,
 * Start or Decline. The button handler is attached only while the view is enabled.
 */
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.UI;

public class EvidenceInspectView : MenuInput {
    public BaseButton bgButton;

    public Image image;

    protected override void OnEnable() {
        base.OnEnable();
        bgButton.OnPressed += CloseMenu;
    }

    protected override void OnDisable() {
        base.OnDisable();
        bgButton.OnPressed -= CloseMenu;
    }

    protected override void StartDown() {
        base.StartDown();
        CloseMenu();
    }

    protected override void DeclineDown() {
        base.DeclineDown();
        CloseMenu();
    }

    /// <summary>
    /// This overload matches the OnPressed signature and ignores the button.
    /// </summary>
    private void CloseMenu(BaseButton button) {
        CloseMenu();
    }

    private void CloseMenu() {
        baseObject.SetActive(false);
    }
}
