/*
 * On press, calls CheckToPause, then plays the act 2 hints monologue if the act 2 start flag is
 * set, or the act 1 one otherwise.
 */
using UnityEngine;

public class MainMenuHintButton : MainMenuButton
{
    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        MenuService.Instance.CheckToPause();
        if (BoolService.CheckBool("b_act2_start"))
        {
            DialogueService.Instance.PlayConversation("ACT2_hints_monologue");
            return;
        }
        DialogueService.Instance.PlayConversation("ACT1_hints_monologue");
    }
}
