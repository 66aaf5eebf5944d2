using System.Collections.Generic;

/// <summary>
/// Holds the unlocked achievement keys in memory; persistence goes through Save and Load.
/// </summary>
public class AchievementService
{
    /// <summary>
    /// Which achievements we have unlocked
    /// </summary>
    private static HashSet<string> _unlockedAchievements = new HashSet<string>();
 
    /// <summary>
    /// Translates an achievement string key to an ID from 0 - 10
    /// </summary>
    private static Dictionary<string, int> _achievementIDLookup = new Dictionary<string, int>()
    {
        {"Achievement.EarlyBird", 0},
        {"Achievement.FitsBill", 1},
        {"Achievement.PoultryCase", 2},
        {"Achievement.DucksRow", 3},
        {"Achievement.BeakPerformance", 4},
        {"Achievement.Emusing", 5},
        {"Achievement.Quacked", 6},
        {"Achievement.Snoop", 7},
        {"Achievement.Heist", 8},
        {"Achievement.AllAccess", 9},
        {"Achievement.Quacking", 10},
    };
    
    /// <summary>
    /// Unlocks a given achievement
    /// </summary>
    /// <param name="key">Which achievement to unlock</param>
    public static void UnlockAchievement(string key)
    {
        // If this is the Demo, don't allow achievements
        if (BoolService.CheckBool("b_is_demo"))
        {
            // Demo builds never unlock, notify or contact Steam.
            return;
        }
        
        // A key already unlocked is ignored, so the notification and Steam call run once per key.
        if (!_unlockedAchievements.Contains(key))
        {
            _unlockedAchievements.Add(key);
            NotificationService.Instance.NotifyAchievementUnlocked(key);
            SteamworksUtility.UnlockAchievement(key);
        }
    }

    /// <summary>
    /// Export a list of all unlocked achievements
    /// </summary>
    /// <returns>The list of achievements we have unlocked</returns>
    public static HashSet<string> Save()
    {
        // The live set is returned, not a copy, so changes to it by the caller reach the service.
        return _unlockedAchievements;
    }

    /// <summary>
    /// Check if a given achievement is already unlocked
    /// </summary>
    /// <param name="key">The achievement to check</param>
    /// <returns>A bool representing if the achievement is unlocked</returns>
    public static bool IsUnlocked(string key)
    {
        return _unlockedAchievements.Contains(key);
    }

    /// <summary>
    /// Load a list of achievements 
    /// </summary>
    /// <param name="data"></param>
    public static void Load(HashSet<string> data)
    {
        // The loaded set replaces the live set outright, so unlocks not in the save are dropped
        // here.
        _unlockedAchievements = data;
        
        // If not the demo, syn achievements from Steam API (in case we load another save)
        if (!BoolService.CheckBool("b_is_demo"))
        {
            // Loaded unlocks are pushed to Steam so a save unlocked elsewhere still shows on the
            // store.
            SteamworksUtility.SyncAchievementProgress(_unlockedAchievements);
        }
    }
}
