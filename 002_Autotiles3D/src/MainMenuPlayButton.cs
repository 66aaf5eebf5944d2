/*
 * On press, opens the shared confirm menu. With a save in slot 0, it asks the save confirmation;
 * without one, it asks the first-time auto-forward question. LoadConfirmed takes the answer and
 * opens the difficulty menu.
 */
using UnityEngine;

public class MainMenuPlayButton : MainMenuButton
{
    private bool isFirstTime;
    public DifficultyModeMenu difficultyMenu;

    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        if (SaveService.Saves[0] != null)
        {
            MenuService.Instance.confirmMenu.baseObject.SetActive(true);
            MenuService.Instance.confirmMenu.Setup("SaveLoad.ConfirmSave", "SaveLoad.Yes", "SaveLoad.No");
            MenuService.Instance.confirmMenu.OnConfirmClosed += LoadConfirmed;
        }
        else
        {
            isFirstTime = true;
            MenuService.Instance.confirmMenu.baseObject.SetActive(true);
            MenuService.Instance.confirmMenu.Setup("SaveLoad.AutoForward", "SaveLoad.On", "SaveLoad.Off");
            MenuService.Instance.confirmMenu.OnConfirmClosed += LoadConfirmed;
        }
        OnPointerExited();
    }

    void LoadConfirmed(bool yes)
    {
        // Unsubscribes first, so the handler runs once per subscription made in OnButtonPressed.
        MenuService.Instance.confirmMenu.OnConfirmClosed -= LoadConfirmed;

        if (isFirstTime)
        {
            // On first run, closing the dialog by key skips both the setting and the difficulty
            // menu.
            if (ConfirmMenu.ClosedByKey)
            {
                return;
            }
            SettingsService.Instance.SetAutoPlay(yes);
            SaveService.SaveSettings(SettingsService.Instance.SaveSettings(), ( success ) =>
            {
            });
        }

        // First-time players go on to the difficulty menu whichever answer they gave; with an
        // existing save, only a yes continues.
        if (isFirstTime || yes)
        {
            difficultyMenu.TurnOn();
        }
    }
}
