/*
 * A scroll grid that refreshes a description after every selection change. Keyboard moves,
 * switching to the mouse, and the pointer entering or leaving a button all call
 * UpdateDescriptionPage, which is empty here, so subclasses supply the content by overriding it.
 * On disable, the description box is cleared with null.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class DescriptionScrollGrid : BaseScrollGridMenu {
    public MenuDescriptionBox descriptionBox;

    protected override void OnDisable() {
        base.OnDisable();
        descriptionBox.UpdateInfo(null);
    }

    protected override void UpdatePosition(Vector2Int position) {
        base.UpdatePosition(position);

        UpdateDescriptionPage();
    }

    protected override void ChangedToMouse() {
        base.ChangedToMouse();
        UpdateDescriptionPage();
    }

    protected override void ExitButtonFromMouse(Vector2Int position) {
        base.ExitButtonFromMouse(position);
        UpdateDescriptionPage();
    }

    protected override void EnteredButtonFromMouse() {
        base.EnteredButtonFromMouse();
        UpdateDescriptionPage();
    }

    public virtual void UpdateDescriptionPage() {
    }
}
