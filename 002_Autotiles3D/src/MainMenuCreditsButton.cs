/*
 * On press, turns the owning menu off and activates the credits object in its place.
 */
using UnityEngine;
using IxviVex.InputSystem;

public class MainMenuCreditsButton : MainMenuButton
{
    public MenuInput menu;
    public GameObject credits;

    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        menu.TurnOff();
        credits.SetActive(true);
    }
}
