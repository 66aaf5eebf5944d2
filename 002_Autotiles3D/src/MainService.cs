using UnityEngine;

/// <summary>
/// Holds the game's data assets and sets up the services when the services scene starts: the
/// languages first, the inventory's items, then SaveService, which reads the settings (and with
/// them the language) and the saves.
/// </summary>
[RequireComponent(typeof(SettingsService))]
public class MainService : MonoBehaviour
{
    public static MainService Instance;

    public LanguageService LanguageService;
    public FontService FontService;

    /// <summary>
    /// The built-in English UI text, "key = value" lines.
    /// </summary>
    public TextAsset EnglishUI;

    public SettingsService SettingsService { get; private set; }

    private void Awake()
    {
        Instance = this;
        SettingsService = GetComponent<SettingsService>();
    }

    private void Start()
    {
        LocalizationService.LoadAvailableLanguages();
        // The item assets are read before any save, whose inventory is counted against them.
        PlayerInventory.SetupInventory();
        SaveService.Setup();
    }
}
