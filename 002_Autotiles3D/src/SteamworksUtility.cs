using System.Collections.Generic;
using Steamworks;

/// <summary>
/// The game's wrapper over Steamworks. Everything here needs a running Steam client
/// (SteamManager.Initialized); without one nothing is sent and every answer is empty, and unlocked
/// achievements stay with AchievementService.
/// </summary>
public static class SteamworksUtility
{
    /// <summary>
    /// True once Steam has sent the global stats; EndStatsMenu shows the pick shares only then.
    /// They are asked for once, on the first use of Steam.
    /// </summary>
    public static bool GlobalStatsReceived { get; private set; }

    private static CallResult<GlobalStatsReceived_t> _globalStatsCall;

    /// <summary>
    /// Sets the achievement on Steam and stores it.
    /// </summary>
    public static void UnlockAchievement(string key)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        RequestGlobalStats();
        SteamUserStats.SetAchievement(key);
        SteamUserStats.StoreStats();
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
        if (GlobalStatsReceived && SteamUserStats.GetGlobalStat(stat, out long total))
        {
            return (int)total;
        }

        return 0;
    }

    /// <summary>
    /// The install folders of the subscribed Workshop items (community languages); none without
    /// Steam.
    /// </summary>
    public static string[] GetListOfSubscribedItemsPaths()
    {
        RequestGlobalStats();
        PublishedFileId_t[] items = new PublishedFileId_t[SteamUGC.GetNumSubscribedItems()];
        SteamUGC.GetSubscribedItems(items, (uint)items.Length);

        List<string> paths = new List<string>();
        foreach (PublishedFileId_t item in items)
        {
            if (SteamUGC.GetItemInstallInfo(item, out ulong size, out string folder, 1024, out uint timeStamp))
            {
                paths.Add(folder);
            }
        }

        return paths.ToArray();
    }

    /// <summary>
    /// Asks Steam once for the global stats; GlobalStatsReceived turns true when it answers.
    /// </summary>
    private static void RequestGlobalStats()
    {
        if (!SteamManager.Initialized || _globalStatsCall != null)
        {
            return;
        }

        _globalStatsCall = CallResult<GlobalStatsReceived_t>.Create((result, ioFailure) =>
        {
            GlobalStatsReceived = !ioFailure && result.m_eResult == EResult.k_EResultOK;
        });
        _globalStatsCall.Set(SteamUserStats.RequestGlobalStats(0));
    }
}
