// Stand-in for Steamworks.NET and its SteamManager sample (a platform sign-in service); not their code.
// There is no Steam client here: SteamManager.Client stays null, so Initialized is false and every
// call answers false or nothing. Only a test's own call may give it a client, which then keeps what
// the game sends it and answers from what the test put in it.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static Steamworks.SteamClient Client;

    public static bool Initialized => Client != null;
}

namespace Steamworks
{
    /// <summary>
    /// A running Steam client as a test gives it: what Steam holds for the user (stats and
    /// achievements as last stored), the global totals it answers with, and the installed folders
    /// of the user's subscribed Workshop items.
    /// </summary>
    public class SteamClient
    {
        public Dictionary<string, int> Stats = new Dictionary<string, int>();
        public HashSet<string> Achievements = new HashSet<string>();
        public Dictionary<string, long> GlobalStats = new Dictionary<string, long>();
        public List<string> SubscribedItemFolders = new List<string>();
        public int GlobalStatsRequests { get; internal set; }

        internal readonly Dictionary<string, int> unstoredStats = new Dictionary<string, int>();
        internal readonly HashSet<string> unstoredAchievements = new HashSet<string>();
    }

    public enum EResult { k_EResultOK = 1 }

    public struct SteamAPICall_t
    {
        internal ulong id;
    }

    public struct GlobalStatsReceived_t
    {
        public EResult m_eResult;
    }

    public struct PublishedFileId_t
    {
        internal ulong id;
    }

    /// <summary>
    /// Hands the answer to an API call to its handler at the end of a later frame, as Steam's
    /// callbacks arrive; a call made without a client is never answered.
    /// </summary>
    public class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate m_Func;

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            return new CallResult<T> { m_Func = func };
        }

        public void Set(SteamAPICall_t hAPICall)
        {
            if (!SteamUserStats.answers.TryGetValue(hAPICall.id, out object answer)) return;
            SteamUserStats.answers.Remove(hAPICall.id);
            System.Action deliver = null;
            deliver = () =>
            {
                Engine.LateTick -= deliver;
                m_Func((T)answer, false);
            };
            Engine.LateTick += deliver;
        }
    }

    public static class SteamUserStats
    {
        internal static readonly Dictionary<ulong, object> answers = new Dictionary<ulong, object>();
        static ulong s_LastCall;

        static SteamClient Client => SteamManager.Client;

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            return Client != null && (Client.unstoredStats.TryGetValue(pchName, out pData) || Client.Stats.TryGetValue(pchName, out pData));
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (Client == null) return false;
            Client.unstoredStats[pchName] = nData;
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (Client == null) return false;
            Client.unstoredAchievements.Add(pchName);
            return true;
        }

        /// <summary>
        /// Sends the stats and achievements set since the last store to Steam.
        /// </summary>
        public static bool StoreStats()
        {
            if (Client == null) return false;
            foreach (var stat in Client.unstoredStats) Client.Stats[stat.Key] = stat.Value;
            Client.Achievements.UnionWith(Client.unstoredAchievements);
            Client.unstoredStats.Clear();
            Client.unstoredAchievements.Clear();
            return true;
        }

        public static SteamAPICall_t RequestGlobalStats(int nHistoryDays)
        {
            if (Client == null) return default;
            Client.GlobalStatsRequests++;
            answers[++s_LastCall] = new GlobalStatsReceived_t { m_eResult = EResult.k_EResultOK };
            return new SteamAPICall_t { id = s_LastCall };
        }

        public static bool GetGlobalStat(string pchStatName, out long pData)
        {
            pData = 0;
            return Client != null && Client.GlobalStats.TryGetValue(pchStatName, out pData);
        }
    }

    public static class SteamUGC
    {
        public static uint GetNumSubscribedItems()
        {
            return (uint)(SteamManager.Client?.SubscribedItemFolders.Count ?? 0);
        }

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            uint count = System.Math.Min(cMaxEntries, GetNumSubscribedItems());
            for (uint i = 0; i < count; i++) pvecPublishedFileID[i] = new PublishedFileId_t { id = i + 1 };
            return count;
        }

        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            punSizeOnDisk = 0;
            punTimeStamp = 0;
            pchFolder = null;
            if (nPublishedFileID.id < 1 || nPublishedFileID.id > GetNumSubscribedItems()) return false;
            pchFolder = SteamManager.Client.SubscribedItemFolders[(int)nPublishedFileID.id - 1];
            return true;
        }
    }
}
