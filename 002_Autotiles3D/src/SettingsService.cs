using System;
using FMODUnity;
using UnityEngine;

/// <summary>
/// The player's settings. Every change is saved at once; SaveService reads them in at boot.
/// They are kept as plain "key=value" lines.
/// </summary>
public class SettingsService : MonoBehaviour
{
    public static SettingsService Instance;

    /// <summary>
    /// Set when the game has been played to the end; saved with the settings, not the save game.
    /// </summary>
    public static bool FinishedGame;

    public string CurrentLanguage { get; private set; } = "English";

    /// <summary>
    /// Volumes run from 1 to 10.
    /// </summary>
    public int VoiceVolume { get; private set; } = 10;
    public int MusicVolume { get; private set; } = 10;
    public int SFXVolume { get; private set; } = 10;

    public bool Screenshake { get; private set; } = true;
    public bool Vibration { get; private set; } = true;
    public bool UseDyslexicFont { get; private set; }

    /// <summary>
    /// Story mode marks the puzzles' answers right or wrong as they are filled in.
    /// </summary>
    public bool StoryMode { get; private set; }
    public bool AutoPlayDialogue { get; private set; }

    public Vector2Int Resolution { get; private set; }
    public bool Windowed { get; private set; }

    private void Awake()
    {
        Instance = this;
        Resolution = new Vector2Int(Screen.currentResolution.width, Screen.currentResolution.height);
        Windowed = !Screen.fullScreen;
    }

    public void ChangeLanguage(string language)
    {
        CurrentLanguage = language;
        LocalizationService.LoadLanguage(CurrentLanguage);
        Save();
    }

    public void SetVoiceVolume(int volume)
    {
        VoiceVolume = volume;
        ApplyVolumes();
        Save();
    }

    public void SetMusicVolume(int volume)
    {
        MusicVolume = volume;
        ApplyVolumes();
        Save();
    }

    public void SetSFXVolume(int volume)
    {
        SFXVolume = volume;
        ApplyVolumes();
        Save();
    }

    public void SetScreenshake(bool on)
    {
        Screenshake = on;
        Save();
    }

    public void SetVibration(bool on)
    {
        Vibration = on;
        Save();
    }

    /// <summary>
    /// Texts are localised again so they take the dialogue font.
    /// </summary>
    public void SetDyslexicFont(bool on)
    {
        UseDyslexicFont = on;
        LocalizationService.LoadLanguage(CurrentLanguage);
        Save();
    }

    public void SetStoryMode(bool on)
    {
        StoryMode = on;
        Save();
    }

    public void SetAutoPlay(bool on)
    {
        AutoPlayDialogue = on;
        Save();
    }

    public void SetWindowed(bool windowed)
    {
        Windowed = windowed;
        Screen.SetResolution(Resolution.x, Resolution.y, !windowed);
        Save();
    }

    public void SetResolution(int width, int height)
    {
        Resolution = new Vector2Int(width, height);
        Screen.SetResolution(width, height, !Windowed);
        Save();
    }

    private void Save()
    {
        SaveService.SaveSettings(SaveSettings(), success => { });
    }

    public string SaveSettings()
    {
        return "Language=" + CurrentLanguage + "\n"
            + "VoiceVolume=" + VoiceVolume + "\n"
            + "MusicVolume=" + MusicVolume + "\n"
            + "SFXVolume=" + SFXVolume + "\n"
            + "Screenshake=" + Screenshake + "\n"
            + "Vibration=" + Vibration + "\n"
            + "DyslexicFont=" + UseDyslexicFont + "\n"
            + "StoryMode=" + StoryMode + "\n"
            + "AutoPlayDialogue=" + AutoPlayDialogue + "\n"
            + "ResolutionWidth=" + Resolution.x + "\n"
            + "ResolutionHeight=" + Resolution.y + "\n"
            + "Windowed=" + Windowed + "\n"
            + "FinishedGame=" + FinishedGame + "\n";
    }

    /// <summary>
    /// Empty or null text (no settings file yet) keeps the defaults. The language, the screen and
    /// the volumes are applied afterwards; a language that is no longer available falls back to English.
    /// </summary>
    public void LoadSettings(string text)
    {
        Vector2Int resolution = Resolution;

        foreach (string line in (text ?? "").Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] pair = line.Split(new[] { '=' }, 2);
            if (pair.Length < 2)
            {
                continue;
            }

            string value = pair[1];
            switch (pair[0])
            {
                case "Language": CurrentLanguage = value; break;
                case "VoiceVolume": VoiceVolume = int.Parse(value); break;
                case "MusicVolume": MusicVolume = int.Parse(value); break;
                case "SFXVolume": SFXVolume = int.Parse(value); break;
                case "Screenshake": Screenshake = bool.Parse(value); break;
                case "Vibration": Vibration = bool.Parse(value); break;
                case "DyslexicFont": UseDyslexicFont = bool.Parse(value); break;
                case "StoryMode": StoryMode = bool.Parse(value); break;
                case "AutoPlayDialogue": AutoPlayDialogue = bool.Parse(value); break;
                case "ResolutionWidth": resolution.x = int.Parse(value); break;
                case "ResolutionHeight": resolution.y = int.Parse(value); break;
                case "Windowed": Windowed = bool.Parse(value); break;
                case "FinishedGame": FinishedGame = bool.Parse(value); break;
            }
        }

        Resolution = resolution;

        if (!LocalizationService.AvailableLanguages.Contains(CurrentLanguage))
        {
            CurrentLanguage = "English";
        }

        LocalizationService.LoadLanguage(CurrentLanguage);
        Screen.SetResolution(Resolution.x, Resolution.y, !Windowed);
        ApplyVolumes();
    }

    /// <summary>
    /// Sets each sound bus to its volume, 10 being full volume.
    /// </summary>
    private void ApplyVolumes()
    {
        RuntimeManager.GetBus("bus:/Music").setVolume(MusicVolume / 10f);
        RuntimeManager.GetBus("bus:/SFX").setVolume(SFXVolume / 10f);
        RuntimeManager.GetBus("bus:/Voice").setVolume(VoiceVolume / 10f);
    }
}
