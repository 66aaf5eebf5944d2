/*
 * Takes a snapshot of game progress by asking each game service for its state in the constructor,
 * and Load hands those same fields back to the same services. The class is Serializable and
 * SaveService writes and reads it whole with BinaryFormatter, so every field type must pass
 * SaveTypesBinder. The constructor reads live singletons such as InstanceService.CurrentInstance,
 * so it only works while a game scene is running. Load restores instances first, then dialogue,
 * flags, menus and inventory, and loads achievement progress before the unlocked set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Globalization;

[Serializable]
public class GameSave
{
    public string Id;
    public string Version;
    public string DateAndTime;
    public Vector3 PlayerPosition;
    public int CurrentRoom;

    public string CurrentInstance;
    public Dictionary<string, InstanceSave> InstanceSaves;

    public Dictionary<string, int> inventory;
    
    public Dictionary<string, string> conversationStarts;
    public Dictionary<string, int> conversationPlays;
    public Dictionary<string, DeductionWorkSave> deductionSheets;
    public Dictionary<string, SuspectCharacter> suspectCharacters;
    public List<string> completedInspections;
    public List<StateBoolData> bools;

    public HashSet<string> achievements;
    public Dictionary<string, List<bool>> interrogationSaves;
    public int[] achievementProgress;
    public Dictionary<string, List<bool>> hintSaves;
    
    public GameSave(string id) 
    {
        Id = id;
        Version = Application.version;
        // "G" with the invariant culture gives one fixed general date-time pattern, so the stored
        // text is the same whatever locale the player uses.
        DateAndTime = DateTime.Now.ToString("G", CultureInfo.InvariantCulture);

        // string.Copy makes a separate string instance from the scene object's name.
        CurrentInstance = string.Copy(InstanceService.CurrentInstance.name);
        InstanceSaves = InstanceService.SaveInstances();

        if (PlayerUnit.Instance != null)
        {
            // A stored save position wins over the live transform. Vector3's default is (0,0,0),
            // so a save position exactly at the origin counts as unset. With no PlayerUnit,
            // PlayerPosition stays (0,0,0).
            if(InstanceService.PlayerSavePosition != default)
            {
                PlayerPosition = InstanceService.PlayerSavePosition;
            }
            else
            {
                PlayerPosition = PlayerUnit.Instance.transform.position;
            }
        }
        conversationStarts = DialogueService.SaveConversationStarts();
        conversationPlays = DialogueService.SaveConversationPlays();
        bools = BoolService.Save();
        deductionSheets = DeductionWordMenu.Save();
        suspectCharacters = SuspectService.Save();
        completedInspections = InvestigateMenu.Save();
        inventory = PlayerInventory.SaveInventory();
        interrogationSaves = InterrogateMenu.Save();
        hintSaves = HintAreaMenu.Save();

        achievements = AchievementService.Save();
        achievementProgress = AchievementWorldService.SaveProgressData();
    }

    public void Load()
    {
        // InstanceService gets the whole save, not a single field, and reads what it needs from
        // it.
        InstanceService.LoadSaves(this);

        DialogueService.LoadConversationStarts(conversationStarts);
        DialogueService.LoadConversationPlays(conversationPlays);
        BoolService.Load(bools);
        DeductionWordMenu.Load(deductionSheets);
        SuspectService.Load(suspectCharacters);
        InvestigateMenu.Load(completedInspections);
        PlayerInventory.LoadInventory(inventory);
        InterrogateMenu.Load(interrogationSaves);
        HintAreaMenu.Load(hintSaves);

        // Progress counters are restored before the set of unlocked achievements.
        AchievementWorldService.LoadProgressData(achievementProgress);
        AchievementService.Load(achievements);
    }

    /// <summary>
    /// Only the exact string "English" gives "en-US". Every other language gives "de-DE"; for
    /// example, "French" returns "de-DE".
    /// </summary>
    public static string GetCultureKey()
    {
        if(SettingsService.Instance.CurrentLanguage == "English")
        {
            return "en-US";
        }
        else
        {
            return "de-DE";
        }
    }
}
