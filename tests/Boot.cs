// Test helper: boots the game as the start does, in a new data folder, after giving the game's
// static state back the values a new process starts with (the game keeps some for the process).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Boot
{
    static readonly List<(FieldInfo field, object value, object[] items)> Statics = Snapshot();

    /// <summary>
    /// Boots into the main-menu area, its menu shown, with the data folder given or a new one, and
    /// the conversation files (name, text) given on the dialogue service's list.
    /// </summary>
    public static string Start(string dataFolder = null, params (string name, string text)[] conversations)
    {
        Engine.Reset();
        Restore();
        Scenes.Conversations.Clear();
        foreach (var (name, text) in conversations) Scenes.Conversations.Add(new TextAsset(text) { name = name });
        dataFolder ??= Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Scenes.Register(dataFolder);
        Scenes.LoadBoot();
        RunUntil(() => InstanceService.CurrentInstance == Scenes.MainMenuArea && UnityEngine.Object.FindAnyObjectByType(typeof(MainMenu)) != null);
        return dataFolder;
    }

    /// <summary>
    /// Runs a test with a Steam client of its own, taken away again at its end.
    /// </summary>
    public static void WithSteam(Steamworks.SteamClient steam, Action test)
    {
        SteamManager.Client = steam;
        try
        {
            test();
        }
        finally
        {
            SteamManager.Client = null;
        }
    }

    public static void RunUntil(Func<bool> done, float maxSeconds = 30f)
    {
        for (float t = 0; !done(); t += 1f / 30)
        {
            Assert.True(t < maxSeconds, "timed out");
            Engine.Frame(1f / 30);
        }
    }

    /// <summary>
    /// An area asset, registered where the game finds areas, and its scene: build fills the scene's
    /// root while it is inactive, so everything wakes once it is built.
    /// </summary>
    public static InstanceArea Area(string name, Action<Transform> build)
    {
        var area = ScriptableObject.CreateInstance<InstanceArea>();
        area.name = area.sceneName = name;
        Engine.AddResource("Areas/" + name, area);
        Engine.AddScene(name, () =>
        {
            var root = new GameObject(name);
            root.SetActive(false);
            build(root.transform);
            root.SetActive(true);
        });
        return area;
    }

    /// <summary>
    /// Runs frames for the given game seconds.
    /// </summary>
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30) Engine.Frame(1f / 30);
    }

    /// <summary>
    /// Presses and releases a control such as "<Keyboard>/escape", a frame each.
    /// </summary>
    public static void Press(string control)
    {
        Engine.Press(control);
        Engine.Frame(1f / 30);
        Engine.Release(control);
        Engine.Frame(1f / 30);
    }

    static List<(FieldInfo, object, object[])> Snapshot()
    {
        var fields = typeof(GameInit).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters && !t.Name.StartsWith("<"))
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral);
        return fields.Select(f =>
        {
            object value = f.GetValue(null);
            return (f, value, value is IEnumerable e && !(value is string) ? e.Cast<object>().ToArray() : null);
        }).ToList();
    }

    static void Restore()
    {
        foreach (var (field, value, items) in Statics)
        {
            if (items == null)
            {
                if (!field.IsInitOnly) field.SetValue(null, value);
                continue;
            }
            object collection;
            if (value is Array array)
            {
                collection = Array.CreateInstance(array.GetType().GetElementType(), items.Length);
                Array.Copy(items, (Array)collection, items.Length);
            }
            else
            {
                collection = field.IsInitOnly ? value : Activator.CreateInstance(value.GetType());
                var type = collection.GetType();
                type.GetMethod("Clear").Invoke(collection, null);
                foreach (var item in items)
                {
                    if (collection is IDictionary dictionary) dictionary.Add(Part(item, "Key"), Part(item, "Value"));
                    else if (collection is IList list) list.Add(item);
                    else type.GetMethod("Add").Invoke(collection, new[] { item });
                }
            }
            if (!field.IsInitOnly) field.SetValue(null, collection);
        }
    }

    static object Part(object pair, string name)
    {
        return pair.GetType().GetProperty(name).GetValue(pair);
    }
}
