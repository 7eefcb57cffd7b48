// Stand-in for Steamworks.NET's DLC queries (SteamApps, AppId_t): answers as Steam does for a user who owns no DLC.
// Only a test may grant ownership, through SteamApps.SetOwnedForTest.
using System.Collections.Generic;

namespace Steamworks
{
    public struct AppId_t
    {
        public static readonly AppId_t Invalid = new AppId_t(0);
        public uint m_AppId;
        public AppId_t(uint value) => m_AppId = value;
        public static bool operator ==(AppId_t a, AppId_t b) => a.m_AppId == b.m_AppId;
        public static bool operator !=(AppId_t a, AppId_t b) => a.m_AppId != b.m_AppId;
        public override bool Equals(object other) => other is AppId_t o && o == this;
        public override int GetHashCode() => m_AppId.GetHashCode();
        public override string ToString() => m_AppId.ToString();
    }

    public static class SteamApps
    {
        static readonly List<AppId_t> owned = new List<AppId_t>();

        public static int GetDLCCount() => owned.Count;

        public static bool BGetDLCDataByIndex(int iDLC, out AppId_t pAppID, out bool pbAvailable, out string pchName, int cchNameBufferSize)
        {
            bool found = iDLC >= 0 && iDLC < owned.Count;
            pAppID = found ? owned[iDLC] : AppId_t.Invalid;
            pbAvailable = found;
            pchName = found ? "DLC " + pAppID : "";
            return found;
        }

        public static bool BIsDlcInstalled(AppId_t appID) => owned.Contains(appID);

        // Test only: grants (or takes back) ownership of a DLC; no game or start code calls it.
        public static void SetOwnedForTest(AppId_t appID, bool isOwned = true)
        {
            owned.Remove(appID);
            if (isOwned) owned.Add(appID);
        }
    }
}
