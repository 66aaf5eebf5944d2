/*
 * Boots the game once and checks each stage of start-up: the standalone platform manager, the
 * finished splash and its logo sound, the main menu area, the first save load, the written
 * settings.st file, the UI input map, the version label and the duck fact. It then boots again on
 * the same data folder to show that a changed setting is read back.
 */
using System.IO;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    [Fact]
    public void Boot_PicksPlatformRunsSplashReadsSettingsAndShowsTheMainMenu()
    {
        string data = Boot.Start();

        Assert.IsType<StandalonePlatformManager>(PlatformManager.instance);
        Assert.True(SplashScreen.isFinished);
        Assert.Contains("audio_logo_splash", RuntimeManager.Started);
        Assert.Equal(Scenes.MainMenuArea, InstanceService.CurrentInstance);
        Assert.True(SaveService.InitialLoadComplete);
        Assert.True(File.Exists(Path.Combine(data, "settings.st")));
        Assert.Equal("UI", IxviVex.InputSystem.InputService.Instance.PlayerInput.currentActionMap.name);
        Assert.Equal("v" + Application.version, Object.FindAnyObjectByType<BuildLabelText>().label.text);
        Assert.Contains(Object.FindAnyObjectByType<DuckFact>().text.GetText().text, new[] { "Ducks sleep with one eye open.", "A duck's feathers are waterproof." });

        // The settings written on the first boot are read on the next one.
        SettingsService.Instance.SetScreenshake(false);
        Boot.Start(data);
        Assert.False(SettingsService.Instance.Screenshake);
    }
}
