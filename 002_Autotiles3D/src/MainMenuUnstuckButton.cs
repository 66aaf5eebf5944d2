/*
 * On press, calls CheckToPause and teleports the player to the stored player save position.
 */
using UnityEngine;


public class MainMenuUnstuckButton : MainMenuButton
{
    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        MenuService.Instance.CheckToPause();
        PlayerUnit.Instance.TeleportToPosition(InstanceService.PlayerSavePosition, MovingUnit.FacingDirection.None);
    }
}
