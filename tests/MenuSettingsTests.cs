/*
 * Tests the main menu, the settings pages and language loading through the Boot and Engine
 * harness. Click stands in for the player moving the mouse, pointing at a control and pressing the
 * left button, and the slider Keys helper does the same with arrow presses. Fixture builds menus
 * whose fields must be set before they wake, and WriteSave puts a binary save where the game reads
 * it. Boot.Start returns or takes a data folder that LanguageFolder can fill. Booting again on
 * that folder checks that settings and languages are read back.
 */
using FMODUnity;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuSettingsTests
{
    [Fact]
    public void MainMenu_FirstPlayAsksAutoForwardThenTheDifficultyPickSetsStoryModeAndStartsTheNewGame()
    {
        // Boot.Start returns the data folder this boot uses, so files can be placed in it.
        string data = Boot.Start();
        var intro = Area("Intro");
        // A gameStart save under StreamingAssets/Saves/DD1 that puts a new game in the Intro area.
        WriteSave(Path.Combine(data, "StreamingAssets", "Saves", "DD1", "gameStart.hbf"), "Intro");
        var menu = Object.FindAnyObjectByType<MainMenu>();
        var difficulty = DifficultyMenu(menu);
        Boot.Run(1);
        Assert.Equal(5, menu.buttonRows.Count); // no save: Continue is gone

        Click(menu.GetComponentInChildren<MainMenuPlayButton>());
        var confirm = MenuService.Instance.confirmMenu;
        Assert.True(confirm.baseObject.activeSelf);
        Assert.Equal("SaveLoad.AutoForward", confirm.messageText.Key);
        // Button 1 of the auto-forward question turns dialogue autoplay on.
        Click(confirm.buttons[1]);
        Assert.False(confirm.baseObject.activeSelf);
        Assert.True(SettingsService.Instance.AutoPlayDialogue);
        Boot.Run(1);
        Assert.False(menu.gameObject.activeSelf);

        // A card grows while it is pointed at, and shrinks back after.
        var normal = difficulty.buttons[1];
        // Moves the mouse to a fresh position and runs one frame before pointing, just as Click
        // does.
        Engine.MousePosition(new Vector2(++_mouseX, 10));
        Engine.Frame(1f / 30);
        Engine.PointerEnter(normal.gameObject);
        Boot.Run(0.5f);
        // Pointed at, the card scales to 1.025, compared to 3 decimal places; after the pointer
        // leaves it returns to 1.
        Assert.Equal(1.025f, normal.transform.localScale.x, 3);
        Engine.PointerExit(normal.gameObject);
        Boot.Run(0.5f);
        Assert.Equal(1f, normal.transform.localScale.x, 3);
        // Button 0 is the Story card, since DifficultyMenu adds Story first.
        Click(difficulty.buttons[0]);
        Assert.True(SettingsService.Instance.StoryMode);
        Boot.RunUntil(() => InstanceService.CurrentInstance == intro, 5);
    }

    [Fact]
    public void MainMenu_WithASavePlayAsksToOverwriteQuitQuitsAndContinueLoadsTheSave()
    {
        // The first boot only provides a folder; the save is written into it, and the second boot
        // reads it.
        string data = Boot.Start();
        WriteSave(Path.Combine(data, "SavegameData_0.hbf"), "Intro");
        Boot.Start(data);
        var intro = Area("Intro");
        var menu = Object.FindAnyObjectByType<MainMenu>();
        var difficulty = DifficultyMenu(menu);
        Boot.Run(1);
        // With a save present there is one row more than the five of a fresh start, for Continue.
        Assert.Equal(6, menu.buttonRows.Count);

        // Declining the overwrite opens no difficulty menu and gives the main menu its input back.
        Click(menu.GetComponentInChildren<MainMenuPlayButton>());
        var confirm = MenuService.Instance.confirmMenu;
        Assert.Equal("SaveLoad.ConfirmSave", confirm.messageText.Key);
        // Button 0 of the overwrite question declines.
        Click(confirm.buttons[0]);
        Boot.Run(1);
        Assert.False(difficulty.baseObject.activeSelf);

        Click(menu.GetComponentInChildren<MainMenuQuitButton>());
        // Quit only sets Engine.QuitRequested, so the test can go on to Continue.
        Assert.True(Engine.QuitRequested);

        Click(menu.GetComponentInChildren<MainMenuContinueButton>());
        Assert.False(menu.gameObject.activeSelf);
        Boot.RunUntil(() => InstanceService.CurrentInstance == intro, 5);
    }

    [Fact]
    public void MainMenu_AchievementsAndCreditsOpenTheirsAndClosingAchievementsGoesBack()
    {
        Boot.Start();
        var menu = Object.FindAnyObjectByType<MainMenu>();
        Boot.Run(1);

        Click(menu.GetComponentInChildren<MainMenuAchievementsButton>());
        Boot.Run(1);
        Assert.True(MenuService.Instance.achievementMenu.baseObject.activeSelf);
        Assert.False(menu.baseObject.activeSelf);
        // Backspace leaves the achievements and shows the main menu again; the credits opened next
        // also hide it.
        Boot.Press("<Keyboard>/backspace");
        Boot.Run(1);
        Assert.False(MenuService.Instance.achievementMenu.baseObject.activeSelf);
        Assert.True(menu.baseObject.activeSelf);

        var credits = menu.GetComponentInChildren<MainMenuCreditsButton>();
        Click(credits);
        Boot.Run(1);
        Assert.True(credits.credits.activeSelf);
        Assert.False(menu.baseObject.activeSelf);
    }

    [Fact]
    public void Settings_EveryRowChangesItsSettingWhichIsSavedAndReadBackAtTheNextBoot()
    {
        string data = NewFolder();
        LanguageFolder(data);
        Boot.Start(data);
        OpenSettings();
        Assert.Equal("English", Row<SettingsMenuLanguageButton>().valueText.GetText().text);
        // Each arrow-list row is moved one step, by its left arrow when that is shown and
        // otherwise by its right. This changes the language to Deutsch and flips each toggle from
        // its default.
        foreach (var row in new SettingsMenuArrowListButton[] { Row<SettingsMenuLanguageButton>(), Row<SettingsMenuScreenshakeButton>(),
            Row<SettingsMenuVibrationButton>(), Row<SettingsMenuDyslexicButton>(), Row<SettingsMenuStoryModeButton>(), Row<SettingsMenuAutoplayButton>() })
        {
            Click(row.leftArrow.gameObject.activeSelf ? row.leftArrow : row.rightArrow);
        }
        Assert.False(SettingsService.Instance.Screenshake);

        NextPage();
        // Page two: one step of resolution gives 2560 wide, and one step of the windowed toggle
        // turns windowed on.
        Click(Row<SettingsMenuResolutionButton>().rightArrow);
        Click(Row<SettingsMenuWindowedButton>().rightArrow);
        Assert.Equal(2560, Screen.width);

        NextPage();
        // Each left press lowers the volume by 0.1 from 1. One, two and three presses give music
        // 0.9, sound 0.8 and voice 0.7.
        Keys(Row<SettingsMenuMusicButton>(), 1);
        Keys(Row<SettingsMenuSoundButton>(), 2);
        Keys(Row<SettingsMenuVoiceButton>(), 3);
        Assert.Equal(0.9f, RuntimeManager.BusVolumes["bus:/Music"]);
        // A page picked again while its switch still runs still comes in whole.
        var bar = MenuService.Instance.settingsMenu;
        // Asking twice for page 1 must still leave the video page active at full alpha and the
        // audio page inactive.
        bar.SwitchMenu(1);
        bar.SwitchMenu(1);
        Boot.Run(0.5f);
        Assert.Equal((true, 1f, false), (bar.videoPage.gameObject.activeSelf, bar.videoPage.alpha, bar.audioPage.gameObject.activeSelf));
        Boot.Press("<Keyboard>/backspace");
        Boot.Run(1);
        Assert.False(MenuService.Instance.settingsMenu.baseObject.activeSelf);

        // Rebooting on the same folder must read back every value set above.
        Boot.Start(data);
        var settings = SettingsService.Instance;
        Assert.Equal("Deutsch", settings.CurrentLanguage);
        Assert.Equal(new[] { false, false, true, true, true, true }, new[] { settings.Screenshake, settings.Vibration, settings.UseDyslexicFont, settings.StoryMode, settings.AutoPlayDialogue, settings.Windowed });
        Assert.Equal(new Vector2Int(2560, 1440), settings.Resolution);
        Assert.Equal(new[] { 0.9f, 0.8f, 0.7f }, new[] { RuntimeManager.BusVolumes["bus:/Music"], RuntimeManager.BusVolumes["bus:/SFX"], RuntimeManager.BusVolumes["bus:/Voice"] });
        // Windowed mode shows as Screen.fullScreen being false at 2560 by 1440.
        Assert.Equal((2560, 1440, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void Languages_AFolderAddsALanguageAndSwitchingRelocalisesTextsFontsAndKeyTokens()
    {
        string data = NewFolder();
        LanguageFolder(data);
        // Read on a machine that writes numbers with a decimal comma, the spot file still reads
        // its points; the blank line at its end names no image.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        // The finally restores the culture even if booting throws, so later code runs under the
        // machine's own culture.
        try
        {
            Boot.Start(data);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
        // One spot position is read from the point line in Spot_Positions.txt.
        Assert.Equal(new[] { new Vector2(0.5f, 0.25f) }, LocalizationService._languageData["Deutsch"].InspectionImages[0].ClueSpotPositions);
        var fact = Object.FindAnyObjectByType<DuckFact>().text.GetText();
        // The loading fact is one of two English facts, so either is accepted.
        Assert.Contains(fact.text, new[] { "Ducks sleep with one eye open.", "A duck's feathers are waterproof." });
        Assert.Equal(new[] { "English", "Deutsch" }, LocalizationService.AvailableLanguages);

        var fonts = MainService.Instance.FontService;
        fonts.Roman = new FontGroup { Dialogue = Font("Dialogue"), DialogueDyslexic = Font("DialogueDyslexic") };
        // A dialogue-font text built under an inactive holder, keyed to the inspect prompt; one
        // frame then lets it run.
        var prompt = Fixture<LocalizableTMPText>(null, t => t.fontType = FontType.Dialogue);
        prompt.Key = "Prompt.Inspect";
        Engine.Frame(1f / 30);

        OpenSettings();
        Click(Row<SettingsMenuLanguageButton>().rightArrow);
        // After switching, the fact comes from the German UI.csv. The second fact's value is read
        // whole, quotes dropped, although it holds a comma.
        Assert.Contains(fact.text, new[] { "Enten schlafen mit einem offenen Auge.", "Entenfedern sind wasserdicht, sagt man." });
        // The %inspect token in the German prompt becomes the key E, in bold and colour.
        Assert.Equal("Drücke <b><color=#217483>E</color></b>", prompt.GetText().text);
        Assert.Same(fonts.Roman.Dialogue, prompt.GetText().font);

        // Turning on the dyslexic font swaps the prompt to the group's DialogueDyslexic font.
        Click(Row<SettingsMenuDyslexicButton>().rightArrow);
        Assert.Same(fonts.Roman.DialogueDyslexic, prompt.GetText().font);
    }

    [Fact]
    public void Languages_WithSteamASubscribedWorkshopFolderAddsItsLanguage()
    {
        string workshop = NewFolder();
        LanguageFolder(workshop);
        var steam = new Steamworks.SteamClient();
        // The subscribed folder is the Deutsch language folder itself, not the data root above it.
        steam.SubscribedItemFolders.Add(Path.Combine(workshop, "StreamingAssets", "Languages", "Deutsch"));
        // The boot runs with this Steam client in place, and the subscribed folder adds Deutsch.
        Boot.WithSteam(steam, () => Boot.Start());
        Assert.Equal(new[] { "English", "Deutsch" }, LocalizationService.AvailableLanguages);
    }

    /// <summary>
    /// Incremented before every move, so no two mouse moves in a run report the same x; y stays 10.
    /// </summary>
    static int _mouseX;

    /// <summary>
    /// The player moves the mouse, points at the button and clicks it.
    /// </summary>
    static void Click(Component button)
    {
        // The mouse moves first and one 1/30-second frame runs before the pointer enters the
        // button.
        Engine.MousePosition(new Vector2(++_mouseX, 10));
        Engine.Frame(1f / 30);
        Engine.PointerEnter(button.gameObject);
        Boot.Press("<Mouse>/leftButton");
        // Leaving the button after the press means the next Click starts with nothing pointed at.
        Engine.PointerExit(button.gameObject);
    }

    /// <summary>
    /// Points at a slider row and moves it left with the arrow key.
    /// </summary>
    static void Keys(SettingsMenuSliderListButton row, int presses)
    {
        Engine.MousePosition(new Vector2(++_mouseX, 10));
        Engine.Frame(1f / 30);
        Engine.PointerEnter(row.gameObject);
        // Each press moves the hovered slider one step left; the settings test reads this as 0.1
        // of volume.
        for (int i = 0; i < presses; i++)
        {
            Boot.Press("<Keyboard>/leftArrow");
        }
        Engine.PointerExit(row.gameObject);
    }

    static void NextPage()
    {
        // E moves the settings to the next page, and half a second lets the switch run.
        Boot.Press("<Keyboard>/e");
        Boot.Run(0.5f);
    }

    static T Row<T>() where T : Component
    {
        // Returns the first object of that type, so each row type is expected once in the scene.
        return Object.FindAnyObjectByType<T>();
    }

    /// <summary>
    /// Opens the settings from the main menu's settings button.
    /// </summary>
    static void OpenSettings()
    {
        var menu = Object.FindAnyObjectByType<MainMenu>();
        // The settings button is clicked after one second and checked after a further second.
        Boot.Run(1);
        Click(menu.GetComponentInChildren<MainMenuSettingsButton>());
        Boot.Run(1);
        Assert.True(MenuService.Instance.settingsMenu.baseObject.activeSelf);
    }

    /// <summary>
    /// The difficulty cards of the main-menu area, story then normal, opened by the play button.
    /// </summary>
    static DifficultyModeMenu DifficultyMenu(MainMenu menu)
    {
        // Built under the main menu's parent, with Story as card 0 and Normal as card 1. The play
        // button is then pointed at it.
        var difficulty = Fixture<DifficultyModeMenu>(menu.transform.parent, d =>
        {
            d.mainMenu = menu.gameObject;
            d.buttons.Add(Scenes.Add<DifficultyModeButton>(d.transform, "Story"));
            d.buttons.Add(Scenes.Add<DifficultyModeButton>(d.transform, "Normal"));
        });
        menu.GetComponentInChildren<MainMenuPlayButton>().difficultyMenu = difficulty;
        return difficulty;
    }

    /// <summary>
    /// A fixture object built under an inactive holder, so it wakes once its fields are set.
    /// </summary>
    static T Fixture<T>(Transform parent, Action<T> set) where T : Component
    {
        var holder = new GameObject(typeof(T).Name + "Holder");
        // Components on an inactive object do not wake, so set runs before activation brings them
        // up with their fields filled.
        holder.SetActive(false);
        holder.transform.SetParent(parent);
        var component = Scenes.Add<T>(holder.transform);
        set(component);
        holder.SetActive(true);
        return component;
    }

    static InstanceArea Area(string name)
    {
        return Boot.Area(name, root => { });
    }

    /// <summary>
    /// A save of the current game state that puts the player in the named area.
    /// </summary>
    static void WriteSave(string path, string area)
    {
        // The save's CurrentInstance names the area the player is sent to.
        var save = new GameSave("0") { CurrentInstance = area };
        var selector = new SurrogateSelector();
        // A surrogate handles the Vector3 values when the save is binary-serialized.
        selector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), new Vector3SerializationSurrogate());
        // File.Create does not make folders, so the save's directory is made first.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (var file = File.Create(path))
        {
            // The using block closes the file before the game can boot and read it.
            new BinaryFormatter { SurrogateSelector = selector }.Serialize(file, save);
        }
    }

    static string NewFolder()
    {
        // A unique path under the temp folder. It is not created here; LanguageFolder's
        // CreateDirectory calls make it.
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }

    /// <summary>
    /// A German language folder as translators make them: setup, UI and act texts, spellings,
    /// sprites and inspections.
    /// </summary>
    static void LanguageFolder(string data)
    {
        string dir = Path.Combine(data, "StreamingAssets", "Languages", "Deutsch");
        Directory.CreateDirectory(Path.Combine(dir, "Sprites"));
        Directory.CreateDirectory(Path.Combine(dir, "Inspections"));
        // Setup names the language Deutsch with identifier de, the name the settings and language
        // tests look for.
        File.WriteAllText(Path.Combine(dir, "Setup.txt"), "Name:Deutsch\nIdentifier:de\n");
        // The second value is quoted because it contains a comma.
        File.WriteAllText(Path.Combine(dir, "UI.csv"), "Loading.Fact1,Enten schlafen mit einem offenen Auge.\n"
            + "Loading.Fact2,\"Entenfedern sind wasserdicht, sagt man.\"\nPrompt.Inspect,Drücke %inspect\n");
        // Writes ACT0.csv to ACT4.csv, one line each.
        for (int act = 0; act < 5; act++)
        {
            File.WriteAllText(Path.Combine(dir, "ACT" + act + ".csv"), "ACT" + act + "_line,Hallo\n");
        }
        File.WriteAllText(Path.Combine(dir, "Alternative_Grammar.csv"), "");
        // A 24-byte file, written under Inspections as Knife.png.
        var png = new byte[24];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0, 0, 0, 0, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 1, 0, 0, 0, 1, 0 }.CopyTo(png, 0);
        File.WriteAllBytes(Path.Combine(dir, "Inspections", "Knife.png"), png);
        File.WriteAllText(Path.Combine(dir, "Spot_Positions.txt"), "Knife\n0.5,0.25\n\n");
    }

    static TMP_FontAsset Font(string name)
    {
        // A bare font asset; the tests only check which asset a text ends up using.
        var font = ScriptableObject.CreateInstance<TMP_FontAsset>();
        font.name = name;
        return font;
    }
}
