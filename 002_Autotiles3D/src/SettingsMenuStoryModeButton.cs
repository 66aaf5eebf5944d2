/// <summary>
/// Toggles story mode. Enabling steps the position +1 or -1 from the saved flag, the label reads On
/// only at position 1, and changes save position != 0.
/// </summary>
public class SettingsMenuStoryModeButton : SettingsMenuArrowListButton
{
    protected override void OnEnable()
    {
        base.OnEnable();

        menu.UpdateXPosition(SettingsService.Instance.StoryMode ? 1 : -1);
        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);
        CheckArrowsForEnable();
    }

    protected override void ChangeValue(int change)
    {
        base.ChangeValue(change);

        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);
        SettingsService.Instance.SetStoryMode(menu.GetPosition().x != 0);
    }
}
