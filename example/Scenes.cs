// The scenes the engine would load (they are not in the repo): the boot scene, Scene_Services and the
// main-menu area, built as objects with their components and serialized fields, as Unity's scene
// loading does. Used by the start (Program.cs) and by the tests.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using IxviVex.InputSystem;
using IxviVex.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Scenes
{
    public static InstanceArea MainMenuArea;

    /// <summary>
    /// The conversation files on the dialogue service's list (the game's scripts are not in the
    /// repo; the tests give theirs).
    /// </summary>
    public static readonly System.Collections.Generic.List<TextAsset> Conversations = new System.Collections.Generic.List<TextAsset>();

    /// <summary>
    /// Points the data paths at dataFolder and registers the scenes and the area assets.
    /// </summary>
    public static void Register(string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(dataFolder, "StreamingAssets");

        MainMenuArea = Asset<InstanceArea>("MainMenu");
        MainMenuArea.sceneName = "MainMenu";
        Engine.AddResource("Areas/MainMenu", MainMenuArea);

        Engine.AddScene("Scene_Services", BuildServices);
        Engine.AddScene("MainMenu", BuildMainMenu);
    }

    /// <summary>
    /// The boot scene: the platform loader, GameInit, the splash, and the objects the splash needs
    /// while it runs (input, menus and audio), which stay for the whole game.
    /// </summary>
    public static void LoadBoot()
    {
        var prefabs = Root("Prefabs");
        // One prefab per platform; only the standalone one reports ShouldBeActive here.
        var platforms = new System.Collections.Generic.List<GameObject>();
        foreach (var type in new[] { typeof(PlayStationPlatformManager), typeof(XboxPlatformManager), typeof(NintendoPlatformManager), typeof(WindowsStorePlatformManager), typeof(StandalonePlatformManager) })
        {
            platforms.Add(Add(type, prefabs.transform, type.Name.Replace("Manager", ""), 0).gameObject);
        }

        var boot = Root("Boot");
        Set(Add<PlatformLoader>(boot.transform), "platforms", platforms);
        Add<GameInit>(boot.transform).areaToLoadTo = MainMenuArea;
        Add<SplashScreen>(boot.transform).videoPlayer.playOnAwake = false;

        var persistent = Root("Persistent");
        persistent.AddComponent<DontDestroyAndUnique>().UniqueID = "Persistent";
        var input = Add<PlayerInput>(persistent.transform, "Input");
        input.actions = InputActionAsset.FromJson(File.ReadAllText(DataFile("Controls.inputactions")));
        input.gameObject.AddComponent<InputService>();
        var menus = Add<MenuService>(persistent.transform);
        // The video subtitles, text and outline, in a panel that a video shows and hides.
        var subtitles = Child(Child(menus, "VideoSubtitles"), "Panel");
        subtitles.parent.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(menus.videoSubtitles.gameObject);
        UnityEngine.Object.Destroy(menus.videoSubtitlesOutline.gameObject);
        menus.videoSubtitles = Child(subtitles, "Text").gameObject.AddComponent<TextMeshProUGUI>().gameObject.AddComponent<Febucci.UI.TextAnimatorPlayer>();
        menus.videoSubtitlesOutline = Child(subtitles, "Outline").gameObject.AddComponent<TextMeshProUGUI>().gameObject.AddComponent<Febucci.UI.TextAnimatorPlayer>();
        // The achievements menu lists one entry per achievement, a row each.
        foreach (var key in new[] { "EarlyBird", "FitsBill", "PoultryCase", "DucksRow", "BeakPerformance", "Emusing", "Quacked", "Snoop", "Heist", "AllAccess", "Quacking" })
        {
            var entry = Add<AchievementButton>(menus.achievementMenu.transform, key);
            entry.AchievementKey = "Achievement." + key;
            menus.achievementMenu.buttonRows.Add(new BaseButtonGroup { items = new System.Collections.Generic.List<BaseButton> { entry } });
        }
        Add<AchievementMenuBackButton>(menus.achievementMenu.transform);
        // The inspection panel: its three clue boxes and the tutorial shown before the first one.
        for (int i = 0; i < 3; i++)
        {
            menus.investigateMenu.clueBoxes.Add(Add<InvestigateClueBox>(menus.investigateMenu.transform, "ClueBox" + i));
        }
        menus.investigateMenu.inspectTutorial = Asset<TutorialMessageSO>("Tutorial_Inspect");
        menus.investigateMenu.inspectTutorial.exitMenu = false;
        menus.investigateMenu.inspectTutorial.titleKey = "Tutorial.Inspect.Title";
        menus.investigateMenu.inspectTutorial.boolToSet = Asset<StateBool>("b_tutorial_inspect");
        menus.investigateMenu.inspectTutorial.messages = new System.Collections.Generic.List<TutorialMessage> { new TutorialMessage { messageKey = "Tutorial.Inspect" } };
        // The interrogation menu: six topic buttons in two rows of three (a topic flag each).
        for (int row = 0; row < 2; row++)
        {
            var group = new BaseButtonGroup { items = new System.Collections.Generic.List<BaseButton>() };
            for (int i = 0; i < 3; i++)
            {
                var topic = Add<InterrogateButton>(menus.interrogateMenu.transform, "Topic" + (row * 3 + i));
                menus.interrogateMenu.buttons.Add(topic);
                group.items.Add(topic);
            }
            menus.interrogateMenu.buttonRows.Add(group);
        }
        // The pause menu's buttons, top to bottom.
        var pause = menus.pauseMenu;
        pause.buttons.AddRange(new BaseButton[] { Add<MainMenuUnpauseButton>(pause.transform), Add<MainMenuUnstuckButton>(pause.transform),
            Add<MainMenuHintButton>(pause.transform), Add<MainMenuSettingsButton>(pause.transform), Add<MainMenuQuitButton>(pause.transform) });
        ((MainMenuSettingsButton)pause.buttons[3]).menu = pause;
        // The confirm dialog's buttons (x 0 answers no, x 1 yes) and the settings pages.
        foreach (var answer in new[] { "No", "Yes" })
        {
            menus.confirmMenu.buttons.Add(Add<ConfirmButton>(menus.confirmMenu.transform, answer));
        }
        SettingsPages(menus.settingsMenu);
        Add<SettingsMenuBackButton>(menus.settingsMenu.transform);
        JournalPages(menus.playerMenu);
        Add<AudioService>(persistent.transform);

        boot.SetActive(true);
        persistent.SetActive(true);
    }

    /// <summary>
    /// Scene_Services: the services that read the settings, languages and saves, dialogue, triggers,
    /// fades, pools and the other services. Loaded by GameInit after the splash; kept across area
    /// changes.
    /// </summary>
    static void BuildServices()
    {
        var root = Root("Services");
        root.AddComponent<DontDestroyAndUnique>().UniqueID = "Services";

        var main = Add<MainService>(root.transform);
        main.LanguageService = Asset<LanguageService>("LanguageService");
        // The built-in translations ship as language folders under StreamingAssets/Languages, read
        // as the game reads a community language folder.
        string languages = Path.Combine(Application.streamingAssetsPath, "Languages");
        foreach (string folder in Directory.Exists(languages) ? Directory.GetDirectories(languages) : new string[0])
        {
            if (LocalizeFromFolder.TryConvertDirectoryToLanguageData(folder, out LanguageData language))
            {
                main.LanguageService.Languages.Add(language);
            }
        }
        main.FontService = Asset<FontService>("FontService");
        main.EnglishUI = new TextAsset(File.ReadAllText(DataFile("EnglishUI.txt"))) { name = "EnglishUI" };

        var dialogue = Add<DialogueService>(root.transform);
        dialogue.conversations.AddRange(Conversations);
        DialogueBoxes(dialogue);
        var canvas = Add<CanvasFinder>(root.transform);
        canvas.cutscene = dialogue.dialogueCutscene;
        canvas.speech = dialogue.dialogueSpeechBubble;
        Add<CharactersService>(root.transform);
        Add<TriggerService>(root.transform);
        Add<FadeAnimation>(root.transform);
        Add<CutsceneBars>(root.transform);
        var pools = Add<PoolService>(root.transform);
        foreach (var pool in new[] { pools.WaterRipplePool, pools.WalkingDustPool, pools.LeafImpactPool })
        {
            pool.prefab = Child(pools, "Effect").gameObject;
        }
        Add<WegoSystem.VoiceOverService>(root.transform);
        // The toast is a prefab (an image box): a template kept out of the live scene under an
        // inactive holder, copied for each notification.
        var toast = Add<NotificationService>(root.transform).notificationBoxPrefab;
        toast.gameObject.AddComponent<UnityEngine.UI.Image>();
        // The toast builds its text from texts already localised.
        toast.infoText.ignoreLocalisation = true;
        toast.transform.SetParent(Root("Prefabs").transform);
        toast.transform.parent.SetParent(root.transform);
        Add<MouseService>(root.transform);
        // A colour pair (normal, hovered) for the word slots of each word type.
        var wordColors = Add<WordButtonColorsService>(root.transform);
        foreach (InventoryItem.WordType type in Enum.GetValues(typeof(InventoryItem.WordType)))
        {
            wordColors.wordColors.Add(new WordButtonColorsService.WordColors { wordType = type, colors = new System.Collections.Generic.List<Color> { Color.white, Color.grey } });
        }

        root.SetActive(true);
    }

    /// <summary>
    /// The main-menu area: the menu (continue, play, settings, achievements, credits, quit) shown
    /// once the saves are read, the UI action map, the build
    /// label, the loading screen with its duck fact, and the logo kept by its state check.
    /// </summary>
    static void BuildMainMenu()
    {
        var root = Root("MainMenu");
        var menu = Add<MainMenu>(root.transform);
        var continueButton = Add<MainMenuContinueButton>(menu.transform);
        var play = Add<MainMenuPlayButton>(menu.transform);
        var settings = Add<MainMenuSettingsButton>(menu.transform);
        var achievements = Add<MainMenuAchievementsButton>(menu.transform);
        var credits = Add<MainMenuCreditsButton>(menu.transform);
        settings.menu = achievements.menu = credits.menu = menu;
        credits.credits.SetActive(false);
        foreach (var button in new BaseButton[] { continueButton, play, settings, achievements, credits, Add<MainMenuQuitButton>(menu.transform) })
        {
            menu.buttonRows.Add(new BaseButtonGroup { items = new System.Collections.Generic.List<BaseButton> { button } });
        }
        menu.baseObject = menu.gameObject;
        menu.gameObject.SetActive(false);

        Add<ShowMenuOnStart>(root.transform).menu = menu;
        Add<SetInputOnStart>(root.transform).dropdown = SetInputOnStart.InputType.UI;
        Add<BuildLabelText>(root.transform);
        Add<SetObjectActiveOnSceneStart>(root.transform, "Logo").stateCheck = Asset<StateCheck>("c_always");

        var loading = Add<LoadingScreenAnimation>(root.transform, "LoadingScreen");
        loading.frames.Add(Blank());
        loading.frames.Add(Blank());
        var fact = Add<DuckFact>(loading.transform);
        fact.factKeys.AddRange(new[] { "Loading.Fact1", "Loading.Fact2" });
        fact.text = Add<LocalizableTMPText>(fact.transform, "FactText");

        root.SetActive(true);
    }

    /// <summary>
    /// The settings menu's general, video and audio pages: each a tab on the top bar and a list of
    /// setting rows, whose value menus take left/right beside the page (outside the focus order),
    /// as does the top bar's page switching.
    /// </summary>
    static void SettingsPages(SettingsMenuTopBar settings)
    {
        settings.IgnoreFocusHeirachy = true;
        settings.generalPage = SettingsPage(settings, "General", typeof(SettingsMenuLanguageButton), typeof(SettingsMenuScreenshakeButton),
            typeof(SettingsMenuVibrationButton), typeof(SettingsMenuDyslexicButton), typeof(SettingsMenuStoryModeButton), typeof(SettingsMenuAutoplayButton));
        settings.videoPage = SettingsPage(settings, "Video", typeof(SettingsMenuResolutionButton), typeof(SettingsMenuWindowedButton));
        settings.audioPage = SettingsPage(settings, "Audio", typeof(SettingsMenuMusicButton), typeof(SettingsMenuSoundButton), typeof(SettingsMenuVoiceButton));
    }

    static CanvasGroup SettingsPage(SettingsMenuTopBar settings, string name, params Type[] rows)
    {
        settings.subMenuButtons.Add(Add<TopBarButton>(settings.transform, name + "Tab"));
        var page = Add<PauseMenu>(settings.transform, name);
        foreach (var type in rows)
        {
            var row = (SettingsMenuListButton)Add(type, page.transform, type.Name, 0);
            row.menu.IgnoreFocusHeirachy = true;
            row.menu.gameObject.SetActive(true);
            if (row is SettingsMenuSliderListButton slider)
            {
                slider.knob.endRectTransform.position = new Vector3(900, 0, 0);
            }
            page.buttons.Add(row);
        }
        return page.gameObject.AddComponent<CanvasGroup>();
    }

    /// <summary>
    /// The journal's pages (deductions, suspects, evidence, map), a tab each on its top bar, which
    /// takes left/right beside the page's own menu. A page shows once its tab is chosen. The slot
    /// prefabs are templates under an inactive holder.
    /// </summary>
    static void JournalPages(JournalMenu journal)
    {
        journal.IgnoreFocusHeirachy = true;
        var prefabs = Root("Prefabs").transform;
        prefabs.SetParent(journal.transform);
        foreach (var page in new[] { journal.deductionPage, journal.suspectsPage, journal.evidencePage, journal.mapPage })
        {
            journal.subMenuButtons.Add(Add<TopBarButton>(journal.transform, page.name + "Tab"));
            journal.subMenuButtons[journal.subMenuButtons.Count - 1].gameObject.SetActive(true);
            page.gameObject.SetActive(false);
        }

        var list = journal.deductionListMenu = Add<DeductionListMenu>(journal.deductionPage.transform);
        list.slotPrefab = Add<DeductionListButton>(prefabs).gameObject;
        list.wordMenu.prefab = Add<DeductionWordButton>(prefabs).gameObject;
        list.wordMenu.prefab.AddComponent<RectTransform>();
        list.wordMenu.wordSelectMenu = WordPopup(journal.deductionPage.transform, prefabs);
        list.wordMenu.scrollView.gameObject.AddComponent<UnityEngine.UI.ScrollRect>();
        list.wordMenu.deductionText.rectTransform.sizeDelta = new Vector2(1000, 600);
        // The solved stamp's and the signature's animation frames.
        for (int i = 0; i < 3; i++)
        {
            list.wordMenu.bigStampSprites.Add(Blank());
            list.wordMenu.signatureSprites.Add(Blank());
        }
        list.wordMenu.enabled = false;
        list.wordMenu.gameObject.SetActive(true);
        list.gameObject.SetActive(true);

        // A suspect slot is a grid button holding the suspect's first and last name list.
        var suspects = Add<SuspectScrollGrid>(journal.suspectsPage.transform);
        suspects.wordPopupMenu = WordPopup(journal.suspectsPage.transform, prefabs);
        var slot = Add<SuspectNameVerticalList>(prefabs, "SuspectSlot");
        slot.wordSelectMenu = null;
        slot.buttons.Add(Add<DeductionWordButton>(slot.transform, "FirstName"));
        slot.buttons.Add(Add<DeductionWordButton>(slot.transform, "LastName"));
        Fill(slot.gameObject.AddComponent<ChangeColorButton>(), 0);
        slot.enabled = false;
        slot.gameObject.SetActive(true);
        suspects.slotPrefab = slot.gameObject;
        suspects.gameObject.SetActive(true);

        var evidence = Add<EvidenceMenu>(journal.evidencePage.transform);
        evidence.slotPrefab = Add<EvidenceButton>(prefabs).gameObject;
        evidence.rowLength = 4;
        evidence.gameObject.SetActive(true);
    }

    /// <summary>
    /// The popup listing the words for a slot, one a row.
    /// </summary>
    static DeductionWordPopupMenu WordPopup(Transform page, Transform prefabs)
    {
        var popup = Add<DeductionWordPopupMenu>(page);
        popup.rowLength = 1;
        popup.slotPrefab = Add<DialogueOptionButton>(prefabs).gameObject;
        return popup;
    }

    /// <summary>
    /// The speech bubble and the cutscene box: the text animator on the box text, the bubble's name
    /// label box, an option menu of each box's kind with four option buttons, and the cutscene's
    /// portrait prefab (kept out of the live scene under an inactive holder).
    /// </summary>
    static void DialogueBoxes(DialogueService dialogue)
    {
        foreach (BaseDialogue box in new BaseDialogue[] { dialogue.dialogueSpeechBubble, dialogue.dialogueCutscene })
        {
            UnityEngine.Object.Destroy(box.textAnimator.gameObject);
            UnityEngine.Object.Destroy(box.textAnimatorPlayer.gameObject);
            box.textAnimator = box.dialogueBoxText.gameObject.AddComponent<Febucci.UI.TextAnimator>();
            box.textAnimatorPlayer = box.dialogueBoxText.gameObject.AddComponent<Febucci.UI.TextAnimatorPlayer>();
            UnityEngine.Object.Destroy(box.optionMenu.gameObject);
            bool speech = box is DialogueSpeechBubble;
            box.optionMenu = (DialogueOptionMenu)Add(speech ? typeof(DialogueSpeechOptionMenu) : typeof(DialogueCutsceneOptionMenu), box.transform, "optionMenu", 1);
            for (int i = 0; i < 4; i++)
            {
                var button = (DialogueOptionButton)Add(speech ? typeof(DialogueSpeechOptionButton) : typeof(DialogueCutsceneOptionButton), box.optionMenu.transform, "Option" + i, 1);
                button.gameObject.SetActive(false);
                box.optionMenu.buttonsToSetup.Add(button);
            }
        }
        // The bubble is placed in screen units inside the 1920x1080 render area; its text starts at
        // the layout's width.
        var bubble = dialogue.dialogueSpeechBubble;
        Child(bubble.nameLabelShadow, "Box").gameObject.AddComponent<UnityEngine.UI.Image>();
        bubble.renderArea.anchoredPosition = new Vector2(960, 540);
        bubble.renderArea.sizeDelta = new Vector2(1920, 1080);
        bubble.dialogueBoxText.rectTransform.sizeDelta = new Vector2(350, 100);
        // The cutscene box waits below the screen, where its hide leaves it.
        dialogue.dialogueCutscene.textboxImage.rectTransform.anchoredPosition = new Vector2(0, -256);
        var portrait = Add<DialoguePortrait>(Root("Prefabs").transform, "Portrait");
        portrait.transform.parent.SetParent(dialogue.transform);
        dialogue.dialogueCutscene.characterPortraitPrefab = portrait.gameObject;
    }

    /// <summary>
    /// A blank placeholder for a sprite of the game's art.
    /// </summary>
    static Sprite Blank()
    {
        return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100);
    }

    public static string DataFile(string name)
    {
        return Path.Combine(AppContext.BaseDirectory, "Data", name);
    }

    /// <summary>
    /// A scene root, inactive while the scene is built, so that Awake runs once every field is set.
    /// </summary>
    static GameObject Root(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    static T Asset<T>(string name) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// A child object with the component, its serialized fields filled as a loaded scene has them.
    /// </summary>
    public static T Add<T>(Transform parent, string name = null) where T : Component
    {
        return (T)Add(typeof(T), parent, name ?? typeof(T).Name, 0);
    }

    /// <summary>
    /// The object wakes once its fields are set. A menu (a component with a baseObject) starts
    /// closed: its object is the one it opens.
    /// </summary>
    static Component Add(Type type, Transform parent, string name, int depth)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent);
        var component = go.GetComponent(type) ?? go.AddComponent(type);
        var baseObject = type.GetField("baseObject");
        bool closed = baseObject != null && baseObject.FieldType == typeof(GameObject);
        if (closed)
        {
            baseObject.SetValue(component, go);
        }
        Fill(component, depth);
        go.SetActive(!closed);
        return component;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Unity's serialized data never leaves a list or a serializable class null, and a reference to
    /// an engine object points at an object of the scene. Each empty field gets that here: a new list
    /// or instance, or a child object holding the engine component (a blank placeholder for art).
    /// </summary>
    static void Fill(Component component, int depth)
    {
        for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsNotSerialized || field.GetValue(component) != null)
                {
                    continue;
                }
                var fieldType = field.FieldType;
                object value = null;
                if (fieldType == typeof(string))
                {
                    value = "";
                }
                else if (typeof(IList).IsAssignableFrom(fieldType) && !fieldType.IsArray)
                {
                    value = Activator.CreateInstance(fieldType);
                }
                else if (fieldType == typeof(GameObject))
                {
                    value = Child(component, field.Name).gameObject;
                }
                else if (typeof(Component).IsAssignableFrom(fieldType) && fieldType.Assembly == typeof(GameObject).Assembly && !fieldType.IsAbstract)
                {
                    var child = Child(component, field.Name);
                    value = child.GetComponent(fieldType) ?? child.gameObject.AddComponent(fieldType);
                }
                else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && depth < 2)
                {
                    value = Add(fieldType, component.transform, field.Name, depth + 1);
                }
                else if (fieldType.IsClass && fieldType.IsSerializable && !typeof(Delegate).IsAssignableFrom(fieldType) && fieldType.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(fieldType);
                }
                if (value != null)
                {
                    field.SetValue(component, value);
                }
            }
        }
    }

    static Transform Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.transform;
    }
}
