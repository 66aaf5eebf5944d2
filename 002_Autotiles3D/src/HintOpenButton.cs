/*
 * Plays the hint monologue for the current act, either when the mouse is pressed over the button
 * or when the hint input fires, but never while a menu is open.
 */
using IxviVex.InputSystem;
using UnityEngine.EventSystems;

public class HintOpenButton : GameplayInput, IPointerEnterHandler, IPointerExitHandler
{
    private bool _isMouseEntered;

    protected override void OnEnable()
    {
        base.OnEnable();
        EnableInput();
    }

    protected override void EarlyMouse0Down()
    {
        base.EarlyMouse0Down();
        // The hover flag comes from pointer events. It is cleared after the click, so a later
        // click needs a fresh pointer enter.
        if (_isMouseEntered)
        {
            if (!MenuService.Instance.IsInMenu())
            {
                ShowHint();
            }

            _isMouseEntered = false;
        }
    }

    protected override void HintDown()
    {
        base.HintDown();
        if (!MenuService.Instance.IsInMenu())
        {
            ShowHint();
        }
    }

    private void ShowHint()
    {
        // Acts are checked from latest to earliest, so the highest started act wins. With no act
        // flag set, it falls back to the act one monologue.
        if (BoolService.CheckBool("b_act4_start"))
        {
            DialogueService.Instance.PlayConversation("ACT4_hints_monologue");
            return;
        }

        if (BoolService.CheckBool("b_act3_start"))
        {
            DialogueService.Instance.PlayConversation("ACT3_hints_monologue");
            return;
        }

        if (BoolService.CheckBool("b_act2_start"))
        {
            DialogueService.Instance.PlayConversation("ACT2_hints_monologue");
            return;
        }

        DialogueService.Instance.PlayConversation("ACT1_hints_monologue");
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        _isMouseEntered = true;
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        _isMouseEntered = false;
    }
}
