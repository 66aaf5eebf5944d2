/*
 * Opens the player menu when the mouse is pressed while hovering. It also disables a linked
 * exclamation checker while the HUD is hidden.
 */
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.EventSystems;

public class JournalOpenButton : GameplayInput, IPointerEnterHandler, IPointerExitHandler
{
    private bool IsMouseEntered;
    public MonoBehaviour exclaimCheck;

    protected override void OnEnable()
    {
        base.OnEnable();
        EnableInput();
        MenuService.Instance.OnHideHUD += CheckExclaim;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        MenuService.Instance.OnHideHUD -= CheckExclaim;
    }

    /// <summary>
    /// If the checker is an ExclaimHudCheck, re-enabling it runs its OnEnable, which checks again
    /// when the HUD returns.
    /// </summary>
    private void CheckExclaim(bool hiding)
    {
        exclaimCheck.enabled = !hiding;
    }

    protected override void EarlyMouse0Down()
    {
        base.EarlyMouse0Down();
        if (IsMouseEntered)
        {
            MenuService.Instance.CheckToPlayerMenu();
            IsMouseEntered = false;
        }
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        IsMouseEntered = true;
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        IsMouseEntered = false;
    }
}
