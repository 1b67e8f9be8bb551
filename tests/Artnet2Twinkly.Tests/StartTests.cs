/*
 * Writes two saved strings and one grid into a fresh settings folder, opens the main window and
 * checks the tree it builds. It then checks that the program's own HTTP listener answers a login
 * request with an authentication token.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Telerik.WinControls.UI;
using Xunit;

namespace Artnet2Twinkly.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsSavedStringsAndGridsIntoTheTreeAndAnswersTheEmulatedLogin()
        {
            string folder = TestSettings.NewSettingsFolder();
            TestSettings.Write(folder, "SettingValues.json", new SettingValues { SkipLicenseWarning = true, DisableAutomaticLoginPrompt = true });
            TestSettings.Write(folder, "SavedStringInfoList.json", new List<SavedStringInfo>
            {
                new SavedStringInfo { ID = 1, StringName = "Porch", MacAddress = "98:cd:ac:00:00:01", IPAddress = "127.0.0.250", StartChannel = 1 },
                new SavedStringInfo { ID = 2, StringName = "Tree", MacAddress = "98:cd:ac:00:00:02", IPAddress = "127.0.0.251", StartChannel = 301 }
            });
            TestSettings.Write(folder, "SavedGridInfoList.json", new List<SavedGridInfo> { new SavedGridInfo { ID = 1, GridName = "Matrix", StartChannel = 601, Width = 4, Height = 3 } });

            DBFunctions.Initialize();
            // The listener binds a free port, and the login request below is sent to its url.
            Assert.True(Program.TryBindListenerOnFreePort(out Program.listener, out string url));
            Program.url = url;
            var form = new frmInterface();
            Program.frmInterface = form;
            try
            {
                form.Show();
                // tvStrings is private, so it is read by reflection.
                var tree = (RadTreeView)typeof(frmInterface).GetField("tvStrings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // Three top-level nodes are expected: the two strings plus a Virtual category
                // holding the grid.
                Assert.True(TestSettings.PumpUntil(() => tree.Nodes.Count == 3));
                Assert.Equal(new[] { "Porch", "Tree", "Virtual" }, tree.Nodes.Select(x => x.Name).OrderBy(x => x));
                var virtualNode = (frmInterface.MyTreeNode)tree.Nodes.Single(x => x.Name == "Virtual");
                Assert.Equal(frmInterface.DeviceType.Category, virtualNode.DeviceType);
                Assert.Equal("Matrix", virtualNode.Nodes.Single().Name);

                using (var client = new HttpClient())
                {
                    var login = client.GetStringAsync(url + "/xled/v1/login");
                    // The message loop is pumped while the request runs, rather than the test
                    // thread blocking on Result.
                    Assert.True(TestSettings.PumpUntil(() => login.IsCompleted));
                    Assert.Contains("authentication_token", login.Result);
                }
            }
            finally
            {
                // The form is closed and the listener stopped even when an assert fails, so the
                // listener does not stay bound after the test.
                form.Close();
                Program.listener.Stop();
            }
        }
    }
}
