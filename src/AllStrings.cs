/*
 * Keeps the shared table of Twinkly strings keyed by int and runs bulk work over it. That work
 * sizes the combined universe buffer from the end channel, switches authenticated strings to a
 * mode, renews expired or rejected logins, and adds one device to a group. Entries may be null, so
 * each bulk path filters them out first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Artnet2Twinkly
{
    internal static class AllStrings
    {
        public static ConcurrentDictionary<int, StringInfo> stringInfo = new ConcurrentDictionary<int, StringInfo>();
        public static List<StringInfo> demoModeAltStrings = new List<StringInfo>();
        /// <summary>
        /// Null until InitializeUniverseBytes runs.
        /// </summary>
        private static byte[] _allUniverseBytes;

        public static byte[] GetAllUniverseBytes()
        {
            return _allUniverseBytes;
        }

        public static void InitializeUniverseBytes()
        {
            int universeLength = DBFunctions.SettingValues.UniverseLength;
            // Rounds up so a partial last universe still gets a full slot: end channel 1100 with
            // 510-channel universes gives 3 universes and a 1530-byte buffer.
            int universeCount = (int)Math.Ceiling((double)DBFunctions.GetEndChannel() / universeLength);
            foreach (StringInfo singleStringInfo in stringInfo.Values.Where(x => x != null))
            {
                SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByGestalt(singleStringInfo.Gestalt);
                // A string with no saved record is reset to no mapping.
                singleStringInfo.UniverseMapping = savedStringInfo == null ? null : new SingleNodeMapping { StartChannel = savedStringInfo.StartChannel };
            }
            _allUniverseBytes = new byte[universeCount * universeLength];
        }

        public static void BulkSetMode(string mode)
        {
            // Starts every mode change at once and blocks the caller until all finish; strings
            // lacking a login or Gestalt are skipped.
            Task.WaitAll(stringInfo.Values.Where(x => x?.OAuth != null && x.Gestalt != null).Select(x => Connection.SetMode(x, mode)).ToArray());
        }

        public static async Task ValidateAndRepairOauth(bool streaming, params StringInfo[] stringInfos)
        {
            // With no strings passed, the whole table is checked, one string after another.
            foreach (StringInfo singleStringInfo in (stringInfos?.Length > 0 ? stringInfos : stringInfo.Values.ToArray()).Where(x => x?.OAuth != null && x.Gestalt != null))
            {
                // The network check runs only while the token is unexpired; an expired token goes
                // straight to re-login.
                if (singleStringInfo.OAuth.ExpirationTimeUTC > DateTime.UtcNow && await Connection.ValidateOAuth(singleStringInfo))
                {
                    continue;
                }
                bool repaired = await Connection.RefreshOauth(singleStringInfo.OAuth.IPAddress);
                DBFunctions.AddInitializationLogEntry("ValidateAndRepairOauth: " + singleStringInfo.OAuth.IPAddress, "re-login " + (repaired ? "succeeded" : "failed"));
                // Streaming mode is restored only after a successful re-login, and only for
                // strings saved with StreamTo set.
                if (repaired && streaming && DBFunctions.GetSavedStringInfoByGestalt(singleStringInfo.Gestalt)?.StreamTo == true)
                {
                    await Connection.SetMode(singleStringInfo, Connection.Mode.Streaming);
                }
            }
        }

        // "Add Device To Group": the device clicked next joins the group as a slave (Connection.SetGroup).
        public static async Task StealSingleDevice(int key, string deviceName, string groupName)
        {
            // Falls back to matching the device name when the key is absent or maps to null.
            StringInfo singleStringInfo = stringInfo.TryGetValue(key, out StringInfo byKey) && byKey != null
                ? byKey
                : stringInfo.Values.FirstOrDefault(x => x?.Gestalt?.DeviceName == deviceName);
            if (singleStringInfo?.OAuth != null)
            {
                await Connection.SetGroup(singleStringInfo, groupName);
            }
        }
    }
}
