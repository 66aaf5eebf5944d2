// Stand-in for Steamworks.NET and its SteamManager sample (a platform sign-in service); not their code. No Steam client here.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => false;
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool GetStat(string name, out int data)
        {
            data = 0;
            return false;
        }

        public static bool SetStat(string name, int data) => false;

        public static bool StoreStats() => false;
    }
}
