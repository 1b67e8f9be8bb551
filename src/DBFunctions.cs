/*
 * Keeps the persisted state in static settings and lists, which Initialize loads from JSON files
 * in a per-user local application data folder and SaveToDisk writes back after each change. The
 * file name comes from the saved type, so a List<T> of a given T always maps to the same file.
 * Saved strings and grids get IDs on insert, strings are found by MAC or name, the overall channel
 * range spans both lists, and an in-memory log gathers messages, with errors also appended to
 * ErrorLog.txt.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Artnet2Twinkly
{
    internal static class DBFunctions
    {
        /// <summary>
        /// Serializes settings file writes; the log has its own lock.
        /// </summary>
        private static readonly object _fileLock = new object();
        private static readonly object _logLock = new object();
        private static readonly StringBuilder _initializationLog = new StringBuilder();

        public static SettingValues SettingValues { get; set; } = new SettingValues();
        public static License License { get; set; }
        public static List<SavedStringInfo> SavedStringInfos { get; set; } = new List<SavedStringInfo>();
        public static List<SavedGridInfo> SavedGridInfos { get; set; } = new List<SavedGridInfo>();
        public static List<SubmodelValues> SubmodelValues { get; set; } = new List<SubmodelValues>();

        public class SavedSettingsAll
        {
            public List<SavedGridInfo> SavedGridInfos { get; set; }
            public List<SavedStringInfo> SavedStringInfos { get; set; }
            public SettingValues SettingValues { get; set; }
        }

        public static string GetPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Artnet2Twinkly");
        }

        private static string GetFileName(Type type)
        {
            // List<SavedStringInfo> gives SavedStringInfoList.json, and SettingValues gives
            // SettingValues.json.
            string name = type.IsGenericType ? type.GetGenericArguments()[0].Name + "List" : type.Name;
            return Path.Combine(GetPath(), name + ".json");
        }

        private static T LoadFromDisk<T>(Func<T> createDefault)
        {
            string fileName = GetFileName(typeof(T));
            if (!File.Exists(fileName))
            {
                return createDefault();
            }
            // A missing file or JSON null gives the default; malformed JSON throws to the caller.
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(fileName)) ?? createDefault();
        }

        public static void Initialize()
        {
            Directory.CreateDirectory(GetPath());
            SettingValues = LoadFromDisk(() => new SettingValues());
            // Settings load first because the license is decoded from their LicenseKey. A load
            // exception stops the sequence and leaves the later lists as they were.
            License = new License().DecodeLicenseKey(SettingValues.LicenseKey);
            SavedStringInfos = LoadFromDisk(() => new List<SavedStringInfo>());
            SavedGridInfos = LoadFromDisk(() => new List<SavedGridInfo>());
            SubmodelValues = LoadFromDisk(() => new List<SubmodelValues>());
            AddInitializationLogEntry("Initialize", "settings folder: " + GetPath() + ", saved strings: " + SavedStringInfos.Count + ", saved grids: " + SavedGridInfos.Count);
        }

        /// <summary>
        /// Replaces the file with indented JSON; errors are logged and returned as false, not
        /// thrown.
        /// </summary>
        public static bool SaveToDisk<T>(T value)
        {
            try
            {
                lock (_fileLock)
                {
                    Directory.CreateDirectory(GetPath());
                    File.WriteAllText(GetFileName(typeof(T)), JsonConvert.SerializeObject(value, Formatting.Indented));
                }
                return true;
            }
            catch (Exception ex)
            {
                AddErrorLogEntry("SaveToDisk " + typeof(T).Name, ex.Message);
                return false;
            }
        }

        public static void AddOrUpdate(SavedStringInfo savedStringInfo)
        {
            // An entry matches by reference, by equal non-empty MAC, or by name when either side
            // lacks a MAC.
            int index = SavedStringInfos.FindIndex(x => x == savedStringInfo
                || (!string.IsNullOrEmpty(savedStringInfo.MacAddress) && x.MacAddress == savedStringInfo.MacAddress)
                || ((string.IsNullOrEmpty(savedStringInfo.MacAddress) || string.IsNullOrEmpty(x.MacAddress)) && x.StringName == savedStringInfo.StringName));
            if (index >= 0)
            {
                savedStringInfo.ID = SavedStringInfos[index].ID;
                SavedStringInfos[index] = savedStringInfo;
            }
            else
            {
                // A new entry gets the highest ID plus one, so IDs 1, 2 and 5 give 6, and an empty
                // list gives 1.
                savedStringInfo.ID = SavedStringInfos.Select(x => x.ID).DefaultIfEmpty(0).Max() + 1;
                SavedStringInfos.Add(savedStringInfo);
            }
            SaveToDisk(SavedStringInfos);
        }

        public static void AddOrUpdate(List<SavedGridInfo> savedGridInfos, SavedGridInfo savedGridInfo)
        {
            // Grids match by reference or by name, on the list passed in, and that list is saved.
            int index = savedGridInfos.FindIndex(x => x == savedGridInfo || x.GridName == savedGridInfo.GridName);
            if (index >= 0)
            {
                savedGridInfo.ID = savedGridInfos[index].ID;
                savedGridInfos[index] = savedGridInfo;
            }
            else
            {
                savedGridInfo.ID = savedGridInfos.Select(x => x.ID).DefaultIfEmpty(0).Max() + 1;
                savedGridInfos.Add(savedGridInfo);
            }
            SaveToDisk(savedGridInfos);
        }

        /// <summary>
        /// Saves the list even when the item was not in it.
        /// </summary>
        public static void Delete<T>(List<T> list, T item)
        {
            list.Remove(item);
            SaveToDisk(list);
        }

        public static SavedStringInfo? GetSavedStringInfoByGestalt(Gestalt? gestalt)
        {
            if (gestalt == null)
            {
                return null;
            }
            // A MAC match comes first. A name match counts only when the saved entry or the
            // gestalt lacks a MAC, so same-named devices with different MACs stay apart.
            return GetSavedStringInfoByMacAddress(gestalt.MacAddress)
                ?? SavedStringInfos.FirstOrDefault(x => x.StringName == gestalt.DeviceName
                    && (string.IsNullOrEmpty(x.MacAddress) || string.IsNullOrEmpty(gestalt.MacAddress)));
        }

        public static SavedStringInfo GetSavedStringInfoByMacAddress(string macAddress)
        {
            if (string.IsNullOrEmpty(macAddress))
            {
                return null;
            }
            return SavedStringInfos.FirstOrDefault(x => x.MacAddress == macAddress);
        }

        public static SavedGridInfo GetSavedGridInfo(string name)
        {
            return SavedGridInfos.FirstOrDefault(x => x.GridName == name);
        }

        public static int GetEndChannel()
        {
            // Gives 0 when nothing is saved.
            return SavedStringInfos.Select(x => x.GetEndChannel())
                .Concat(SavedGridInfos.Select(x => x.GetEndChannel()))
                .DefaultIfEmpty(0).Max();
        }

        public static int GetBeginChannel()
        {
            // Starts of 0 or below are ignored; the result is 0 when none remain.
            return SavedStringInfos.Select(x => x.StartChannel)
                .Concat(SavedGridInfos.Select(x => x.StartChannel))
                .Where(x => x > 0)
                .DefaultIfEmpty(0).Min();
        }

        public static void AddInitializationLogEntry(string source, string message)
        {
            lock (_logLock)
            {
                _initializationLog.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + source + ": " + message);
            }
        }

        public static string GetInitializationLog()
        {
            lock (_logLock)
            {
                return _initializationLog.ToString();
            }
        }

        /// <summary>
        /// The file append runs under the log lock and swallows IOException, so an IO failure while
        /// logging never throws.
        /// </summary>
        public static void AddErrorLogEntry(string source, string message)
        {
            AddInitializationLogEntry("ERROR " + source, message);
            try
            {
                lock (_logLock)
                {
                    File.AppendAllText(Path.Combine(GetPath(), "ErrorLog.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + source + ": " + message + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
