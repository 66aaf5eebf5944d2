// The start: does the engine's part and no more. It loads the boot scene, registers the other
// scenes, points the data paths at a folder of its own and runs frames until the game has reached
// its first area. The game's own log prints to the console; the start adds what an engine would
// show: the scenes it loads, the sounds the splash plays and when the splash is over.
using System;
using System.IO;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data"));
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[engine] scene loaded: " + scene.name + " (" + mode + ")");
        Scenes.LoadBoot();

        int sounds = 0;
        bool splashOver = false;
        for (float seconds = 0; seconds < 30f; seconds += 1f / 30)
        {
            Engine.Frame(1f / 30);
            for (; sounds < RuntimeManager.Started.Count; sounds++)
            {
                Console.WriteLine("[engine] sound started: " + RuntimeManager.Started[sounds]);
            }
            if (!splashOver && SplashScreen.isFinished)
            {
                splashOver = true;
                Console.WriteLine("[engine] splash finished at " + Time.time.ToString("0.0") + " s");
            }
            if (InstanceService.CurrentInstance == Scenes.MainMenuArea && Object.FindAnyObjectByType(typeof(MainMenu)) != null)
            {
                Console.WriteLine("[engine] reached the first area, its menu shown: " + InstanceService.CurrentInstance.name);
                return 0;
            }
        }
        Console.WriteLine("[engine] the game did not reach its first area");
        return 1;
    }
}
