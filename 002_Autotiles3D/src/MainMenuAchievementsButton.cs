/*
 * Main-menu button that hides itself at Start when the "b_is_demo" flag is set; when pressed, it
 * turns off the linked menu and turns on the achievement menu.
 */
using IxviVex.InputSystem;
using UnityEngine;

public class MainMenuAchievementsButton : MainMenuButton
{
    public MenuInput menu;

    private void Start()
    {
        if (BoolService.CheckBool("b_is_demo"))
        {
            gameObject.SetActive(false);
        }
    }

    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        menu.TurnOff();
        MenuService.Instance.achievementMenu.TurnOn();
    }
}
