/*
 * Turns this grid's input on when the current menu becomes its assigned top bar menu and off for
 * any other menu. The state changes only when the current-menu event fires, not on enable, and the
 * subscription lives only while the component is enabled.
 */
using IxviVex.InputSystem;

public class InventoryScrollGrid : BaseInventoryScrollGrid
{
    protected override void OnEnable()
    {
        base.OnEnable();
        MenuInput.OnChangeCurrentMenu += this.CheckMenu;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        MenuInput.OnChangeCurrentMenu -= this.CheckMenu;
    }

    private void CheckMenu()
    {
        if (this.topBarMenu == MenuInput._currentMenu)
        {
            this.EnableInput();
            return;
        }
        this.DisableInput();
    }

    public MenuInput topBarMenu;
}
