/*
 * Cycles through the available languages, starting at the index of the current one and applying
 * each choice at once. The label key is the language value itself.
 */
using UnityEngine;

public class SettingsMenuLanguageButton : SettingsMenuArrowListButton
{
    protected override void OnEnable()
    {
        base.OnEnable();

        menu.Setup(LocalizationService.AvailableLanguages.Count);

        menu.SetXPosition(LocalizationService.AvailableLanguages.FindIndex(x => x == MainService.Instance.SettingsService.CurrentLanguage));
        valueText.Key = MainService.Instance.SettingsService.CurrentLanguage;
        CheckArrowsForEnable();
    }

    protected override void ChangeValue(int change)
    {
        base.ChangeValue(change);

        // The language is applied first and then read back, so the label shows what the settings
        // service kept.
        SettingsService.Instance.ChangeLanguage(LocalizationService.AvailableLanguages[menu.GetPosition().x]);
        valueText.Key = MainService.Instance.SettingsService.CurrentLanguage;
    }
}
