public class SettingsMenuScreenshakeButton : SettingsMenuArrowListButton
{
    protected override void OnEnable()
    {
        base.OnEnable();

        // Same on/off convention as the other toggles: +1 from the start clamps to 1 (on), -1 to 0
        // (off).
        menu.UpdateXPosition(SettingsService.Instance.Screenshake ? 1 : -1);
        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);
        CheckArrowsForEnable();
    }

    protected override void ChangeValue(int change)
    {
        base.ChangeValue(change);

        valueText.Key = GetOnOffKeyFromInt(menu.GetPosition().x);
        SettingsService.Instance.SetScreenshake(menu.GetPosition().x != 0);
    }
}
