// Stand-in for Steamworks.NET's SteamAPI and SteamUserStats (Steamworks.NET): Steam is not here, so every call answers false.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            return false;
        }

        public static bool IsSteamRunning()
        {
            return false;
        }

        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return false;
        }

        /// <summary>
        /// RunCallbacks does nothing here, whereas Steamworks.NET dispatches pending Steam
        /// callbacks to their registered handlers.
        /// </summary>
        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }
    }

    public static class SteamUserStats
    {
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            return false;
        }
    }
}
