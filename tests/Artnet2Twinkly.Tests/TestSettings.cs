using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Artnet2Twinkly.Tests
{
    internal static class TestSettings
    {
        // Points the program's settings folder at a new empty folder and returns it.
        public static string NewSettingsFolder()
        {
            // the last test's main window is closed, but its timer would still call it after 30 s (the program ends instead)
            if (Program.frmInterface is frmInterface last)
            {
                ((System.Timers.Timer)typeof(frmInterface).GetField("timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(last)).Stop();
            }
            // A new GUID on every call gives each test its own empty folder, so files written by
            // one test never leak into the next.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "a2t-tests-" + Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(DBFunctions.GetPath());
            return DBFunctions.GetPath();
        }

        public static void Write(string folder, string fileName, object value)
        {
            File.WriteAllText(Path.Combine(folder, fileName), JsonConvert.SerializeObject(value));
        }

        // Runs the window's message loop until the condition holds or the time is up.
        public static bool PumpUntil(Func<bool> condition, int milliseconds = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                // The test runs on the window's thread, so its queued messages only run here; the
                // sleep keeps the wait from spinning.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // Checked again so a condition met during the last pump still counts.
            return condition();
        }
    }
}
