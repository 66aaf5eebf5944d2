/*
 * Enables input as soon as it is enabled, and on an early decline press it returns to the player
 * menu through the menu service.
 */
using IxviVex.InputSystem;

public class TempJournalMenu : UIInput
{
    protected override void OnEnable()
    {
        base.OnEnable();
        this.EnableInput();
    }

    protected override void EarlyDeclineDown()
    {
        base.EarlyDeclineDown();
        MenuService.Instance.CheckToPlayerMenu();
    }
}
