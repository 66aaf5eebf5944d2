using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Plays the game's sounds through FMOD. Keys are FMOD event names ("A_SN_" ones are snapshots).
/// Sounds play on pooled AudioClipPlayers; the music and the cat ambience each have an emitter of
/// their own.
/// </summary>
public class AudioService : MonoBehaviour
{
    /// <summary>
    /// Music per game state, each the name of its FMOD music event (GP_ gameplay, C_ cutscene).
    /// Areas store it as a number, so new values go at the end.
    /// </summary>
    public enum MusicType
    {
        GP_Thinky,
        GP_Outside,
        C_Finale_SadSong,
        C_Comic_Song,
    }

    public static AudioService Instance;

    /// <summary>
    /// Music pause snapshots used by PauseMusicCommand and VideoPlay.
    /// </summary>
    public AudioClipSO longInLongOut, medInMedOut, shortInShortOut;

    public AudioClipSO catAmbience;

    private readonly List<AudioClipPlayer> _players = new List<AudioClipPlayer>();
    private StudioEventEmitter _music;
    private StudioEventEmitter _catAmbience;

    private void Awake()
    {
        Instance = this;
        _music = gameObject.AddComponent<StudioEventEmitter>();
        _catAmbience = gameObject.AddComponent<StudioEventEmitter>();
    }

    /// <summary>
    /// Plays an FMOD event at a position (zero for sounds without a place) on a free pooled
    /// player, made when none is free.
    /// </summary>
    public AudioClipPlayer PlaySound(string key, Vector3 position = default)
    {
        AudioClipPlayer player = _players.Find(pooled => !pooled.gameObject.activeSelf);
        if (player == null)
        {
            player = new GameObject("AudioClipPlayer").AddComponent<AudioClipPlayer>();
            player.fmodEventEmitter = player.gameObject.AddComponent<StudioEventEmitter>();
            player.transform.SetParent(transform);
            _players.Add(player);
        }

        player.transform.position = position;
        player.gameObject.SetActive(true);
        player.fmodEventEmitter.AllowFadeout = true;
        player.fmodEventEmitter.EventPath = key;
        player.fmodEventEmitter.Play();
        return player;
    }

    public static AudioClipPlayer PlaySound(AudioClipSO clip, Vector3 position = default)
    {
        return Instance.PlaySound(clip.eventPath, position);
    }

    /// <summary>
    /// Stops a sound. FMOD fades it out when there is a fade time; zero cuts it at once.
    /// </summary>
    public static void StopSound(AudioClipPlayer player, float fadeTime)
    {
        player.fmodEventEmitter.AllowFadeout = fadeTime > 0f;
        player.Return();
    }

    /// <summary>
    /// Switching it on while it plays keeps the loop going.
    /// </summary>
    public static void SetCatAmbience(bool on)
    {
        StudioEventEmitter ambience = Instance._catAmbience;
        if (on == ambience.IsPlaying())
        {
            return;
        }

        if (on)
        {
            ambience.EventPath = Instance.catAmbience.eventPath;
            ambience.Play();
        }
        else
        {
            ambience.Stop();
        }
    }

    /// <summary>
    /// Changes the music; the music already playing carries on.
    /// </summary>
    public void SetMusicType(MusicType type)
    {
        if (_music.EventPath == type.ToString() && _music.IsPlaying())
        {
            return;
        }

        _music.Stop();
        _music.EventPath = type.ToString();
        _music.Play();
    }
}
