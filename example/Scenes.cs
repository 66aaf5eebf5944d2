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
        var platform = Add<StandalonePlatformManager>(prefabs.transform, "StandalonePlatform").gameObject;

        var boot = Root("Boot");
        Set(Add<PlatformLoader>(boot.transform), "platforms", new System.Collections.Generic.List<GameObject> { platform });
        Add<GameInit>(boot.transform).areaToLoadTo = MainMenuArea;
        Add<SplashScreen>(boot.transform).videoPlayer.playOnAwake = false;

        var persistent = Root("Persistent");
        Add<DontDestroyAndUnique>(persistent.transform).UniqueID = "Persistent";
        var input = Add<PlayerInput>(persistent.transform, "Input");
        input.actions = InputActionAsset.FromJson(File.ReadAllText(DataFile("Controls.inputactions")));
        input.gameObject.AddComponent<InputService>();
        Add<MenuService>(persistent.transform);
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
        Add<DontDestroyAndUnique>(root.transform).UniqueID = "Services";

        var main = Add<MainService>(root.transform);
        main.LanguageService = Asset<LanguageService>("LanguageService");
        main.FontService = Asset<FontService>("FontService");
        main.EnglishUI = new TextAsset(File.ReadAllText(DataFile("EnglishUI.txt"))) { name = "EnglishUI" };

        var dialogue = Add<DialogueService>(root.transform);
        var canvas = Add<CanvasFinder>(root.transform);
        canvas.cutscene = dialogue.dialogueCutscene;
        canvas.speech = dialogue.dialogueSpeechBubble;
        Add<CharactersService>(root.transform);
        Add<TriggerService>(root.transform);
        Add<FadeAnimation>(root.transform);
        Add<CutsceneBars>(root.transform);
        Add<PoolService>(root.transform);
        Add<WegoSystem.VoiceOverService>(root.transform);
        Add<NotificationService>(root.transform);
        Add<MouseService>(root.transform);
        Add<WordButtonColorsService>(root.transform);

        root.SetActive(true);
    }

    /// <summary>
    /// The main-menu area: the menu shown once the saves are read, the UI action map, the build
    /// label, the loading screen with its duck fact, and the logo kept by its state check.
    /// </summary>
    static void BuildMainMenu()
    {
        var root = Root("MainMenu");
        var menu = Add<MainMenu>(root.transform);
        var row = new BaseButtonGroup { items = new System.Collections.Generic.List<BaseButton>() };
        row.items.Add(Add<MainMenuContinueButton>(menu.transform));
        row.items.Add(Add<MainMenuPlayButton>(menu.transform));
        row.items.Add(Add<MainMenuQuitButton>(menu.transform));
        foreach (var button in row.items)
        {
            var single = new BaseButtonGroup { items = new System.Collections.Generic.List<BaseButton> { button } };
            menu.buttonRows.Add(single);
        }
        menu.baseObject = menu.gameObject;
        menu.gameObject.SetActive(false);

        Add<ShowMenuOnStart>(root.transform).menu = menu;
        Add<SetInputOnStart>(root.transform).dropdown = SetInputOnStart.InputType.UI;
        Add<BuildLabelText>(root.transform);
        Add<SetObjectActiveOnSceneStart>(root.transform, "Logo").stateCheck = Asset<StateCheck>("c_always");

        var loading = Add<LoadingScreenAnimation>(root.transform, "LoadingScreen");
        loading.frames.Add(Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100));
        loading.frames.Add(Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100));
        var fact = Add<DuckFact>(loading.transform);
        fact.factKeys.AddRange(new[] { "Loading.Fact1", "Loading.Fact2" });
        fact.text = Add<LocalizableTMPText>(fact.transform, "FactText");

        root.SetActive(true);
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
    /// A menu (a component with a baseObject) starts closed: its object is the one it opens.
    /// </summary>
    static Component Add(Type type, Transform parent, string name, int depth)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        var component = go.GetComponent(type) ?? go.AddComponent(type);
        var baseObject = type.GetField("baseObject");
        if (baseObject != null && baseObject.FieldType == typeof(GameObject))
        {
            baseObject.SetValue(component, go);
            go.SetActive(false);
        }
        Fill(component, depth);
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
