/*
 * On press, quits the application from the main menu; anywhere else, it calls CheckToPause and
 * returns to the main menu instead.
 */
using UnityEngine;

public class MainMenuQuitButton : MainMenuButton
{
    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        if (InstanceService.IsMainMenu())
        {
            Application.Quit();
        }
        else
        {
            MenuService.Instance.CheckToPause();
            InstanceService.ChangeToMainMenu(false);
        }
    }
}
