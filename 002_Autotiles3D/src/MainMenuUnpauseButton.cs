/*
 * On press, calls CheckToPause on the menu service.
 */
using UnityEngine;

public class MainMenuUnpauseButton : MainMenuButton
{
    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        MenuService.Instance.CheckToPause();
    }
}
