using System.Collections.Generic;

/// <summary>
/// The game's wrapper over Steamworks. Everything here needs a running Steam client
/// (SteamManager.Initialized). There is none with the Steamworks stand-in, which also has no
/// achievement, global stat or Workshop calls, so nothing is sent and every answer is empty;
/// unlocked achievements stay with AchievementService.
/// </summary>
public static class SteamworksUtility
{
    /// <summary>
    /// True once Steam has sent the global stats; EndStatsMenu shows the pick shares only then.
    /// Without a Steam client they never arrive.
    /// </summary>
    public static bool GlobalStatsReceived { get; private set; }

    /// <summary>
    /// Sends the unlock to Steam; without a Steam client there is nowhere to send it.
    /// </summary>
    public static void UnlockAchievement(string key)
    {
    }

    /// <summary>
    /// Pushes every unlocked achievement, so ones unlocked in another save reach Steam too.
    /// </summary>
    public static void SyncAchievementProgress(HashSet<string> unlocked)
    {
        foreach (string key in unlocked)
        {
            UnlockAchievement(key);
        }
    }

    /// <summary>
    /// A global stat's total over all players; 0 while no global stats have arrived.
    /// </summary>
    public static int GetGlobalStat(string stat)
    {
        return 0;
    }

    /// <summary>
    /// The folders of the subscribed Workshop items (community languages); none without Steam.
    /// </summary>
    public static string[] GetListOfSubscribedItemsPaths()
    {
        return new string[0];
    }
}
