using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves the game between areas. Each area is a scene loaded in place of the previous one; the
/// services outlive the change through DontDestroyOnLoad. The state of each area the player leaves
/// is kept in InstanceSaves and given back on return.
/// </summary>
public static class InstanceService
{
    public static InstanceArea CurrentInstance { get; private set; }

    /// <summary>
    /// Saved state of the areas left behind, keyed by area asset name.
    /// </summary>
    public static Dictionary<string, InstanceSave> InstanceSaves = new Dictionary<string, InstanceSave>();

    /// <summary>
    /// Where the player was placed on entering the current area. Saves store it and Unstuck
    /// returns the player to it.
    /// </summary>
    public static Vector3 PlayerSavePosition;

    /// <summary>
    /// The first area, the one GameInit loads at boot, is the main menu.
    /// </summary>
    private static InstanceArea _mainMenu;

    /// <summary>
    /// A zero position keeps the player where the area's scene puts them, and room -1 leaves the
    /// camera in the room around the player. fade fades the screen in from black on arrival,
    /// onLoaded runs once the area is there, and autoSave saves the game after the change.
    /// </summary>
    public static void ChangeInstance(InstanceArea area, Vector3 position = default, int room = -1, bool fade = true, Action onLoaded = null, bool autoSave = true)
    {
        if (CurrentInstance != null && !IsMainMenu())
        {
            InstanceSaves[CurrentInstance.name] = new InstanceSave();
        }

        if (_mainMenu == null)
        {
            _mainMenu = area;
        }

        // Set before loading, so the new scene's objects already see their area.
        CurrentInstance = area;

        UnityAction<Scene, LoadSceneMode> loaded = null;
        loaded = (scene, mode) =>
        {
            SceneManager.sceneLoaded -= loaded;
            EnterInstance(area, position, room, fade, onLoaded, autoSave);
        };
        SceneManager.sceneLoaded += loaded;
        SceneManager.LoadSceneAsync(area.sceneName, LoadSceneMode.Single);
    }

    /// <summary>
    /// Runs when the area's scene has loaded, before its objects' Start, so that a loaded NPC
    /// skips its starting conversation change.
    /// </summary>
    private static void EnterInstance(InstanceArea area, Vector3 position, int room, bool fade, Action onLoaded, bool autoSave)
    {
        // The splash holds interactions off until the game reaches a play area; an area's opening
        // cutscene holds them again while it plays.
        if (!IsMainMenu() && !TriggerService.InCutscene)
        {
            InteractObject.DisableInteractions(false);
        }

        if (InstanceSaves.TryGetValue(area.name, out InstanceSave save))
        {
            Load(save.npcSaves, NPCUnit.savableNPCs);
            Load(save.onEnterSaves, OnEnterTrigger.savables);
            Load(save.doorSaves, DoorObject.savables);
            Load(save.pushObjSaves, PushableUnit.pushableObjs);
        }

        if (PlayerUnit.Instance != null)
        {
            if (position != Vector3.zero)
            {
                PlayerUnit.Instance.TeleportToPosition(position, MovingUnit.FacingDirection.None);
            }
            PlayerSavePosition = PlayerUnit.Instance.transform.position;
            PlayerUnit.lastTeleportPosition = PlayerSavePosition;
        }

        if (room != -1)
        {
            // On a later frame, after the area's camera has entered the room around the player in
            // its Start.
            DOVirtual.DelayedCall(0f, () => CameraFollow.Instance.ChangeRoom(room, true));
        }

        AudioService.Instance.SetMusicType(area.musicType);

        if (autoSave)
        {
            CheckForAutoSave(false);
        }

        if (fade)
        {
            FadeAnimation.Instance.Play(0f, 0f, 0.5f, 100, false, true, true);
        }

        onLoaded?.Invoke();
    }

    private static void Load<TData, TSavable>(Dictionary<string, TData> saves, Dictionary<string, TSavable> savables)
        where TData : SaveData where TSavable : MonoBehaviour, ISavable
    {
        foreach (var save in saves)
        {
            if (savables.TryGetValue(save.Key, out TSavable savable) && savable != null)
            {
                savable.Load(save.Value);
            }
        }
    }

    /// <summary>
    /// Before the first area is loaded (the splash at boot) there is nothing to leave: GameInit
    /// loads the main menu once the services scene is up.
    /// </summary>
    public static void ChangeToMainMenu(bool fade = true)
    {
        if (_mainMenu != null)
        {
            ChangeInstance(_mainMenu, Vector3.zero, -1, fade);
        }
    }

    public static bool IsMainMenu()
    {
        return CurrentInstance == _mainMenu;
    }

    /// <summary>
    /// Saves the game into slot 0. The main menu has nothing to save. Unless forced, a cutscene
    /// is not saved half played either.
    /// </summary>
    public static void CheckForAutoSave(bool force)
    {
        if (IsMainMenu() || (!force && TriggerService.InCutscene))
        {
            return;
        }

        SaveService.CreateSave(0);
    }

    /// <summary>
    /// Copies of the saved areas plus a fresh snapshot of the current one, for a game save.
    /// </summary>
    public static Dictionary<string, InstanceSave> SaveInstances()
    {
        Dictionary<string, InstanceSave> saves = InstanceSaves.ToDictionary(x => x.Key, x => new InstanceSave(x.Value));
        if (!IsMainMenu())
        {
            saves[CurrentInstance.name] = new InstanceSave();
        }
        return saves;
    }

    /// <summary>
    /// Takes over the save's area states and goes to its area and position. Area assets are found
    /// by name in Resources/Areas.
    /// </summary>
    public static void LoadSaves(GameSave save)
    {
        InstanceSaves = save.InstanceSaves.ToDictionary(x => x.Key, x => new InstanceSave(x.Value));
        // The area being left is dropped, so it is not saved over the loaded state.
        CurrentInstance = null;

        InstanceArea area = Resources.LoadAll("Areas", typeof(InstanceArea)).Cast<InstanceArea>().First(x => x.name == save.CurrentInstance);
        ChangeInstance(area, save.PlayerPosition);
    }
}
