/*
 * Opens the pause menu when the mouse is pressed while the pointer is over this element. The hover
 * flag is cleared after the click, so another click needs a new pointer enter.
 */
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.EventSystems;

public class PauseOpenButton : GameplayInput, IPointerEnterHandler, IPointerExitHandler
{
    private bool IsMouseEntered;

    protected override void OnEnable()
    {
        base.OnEnable();
        EnableInput();
    }

    protected override void EarlyMouse0Down()
    {
        base.EarlyMouse0Down();
        if (IsMouseEntered)
        {
            MenuService.Instance.CheckToPause();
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
