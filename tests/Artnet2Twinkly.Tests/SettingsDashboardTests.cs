/*
 * Tests for the settings window, licence decoding, the schedule, bulk mode changes and the
 * built-in HTTP dashboard. They drive the WinForms forms directly, reading private controls and
 * calling private handlers through reflection, and send real HTTP requests to the listener. Each
 * main-window test writes its settings and saved strings to a fresh folder and starts the window
 * through StartMainWindow. It calls Stop in a finally block so the listener and the shared
 * SettingValues don't carry over to the next test. StandIn.Devices supplies devices at loopback
 * addresses for the length of its using block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Artnet2Twinkly.Tests
{
    // Jobs 9, 10 and 12: app settings, the schedule, bulk control, the web dashboard and its emulated Twinkly calls.
    public class SettingsDashboardTests
    {
        /// <summary>
        /// Reads a field, public or not, from an instance. A wrong name makes GetField return null,
        /// so the GetValue call then throws.
        /// </summary>
        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(form);
        }

        /// <summary>
        /// Calls a non-public instance event handler with a null sender and EventArgs.Empty, as a
        /// click would. Only non-public methods are searched, so a public handler would not be
        /// found.
        /// </summary>
        private static void Click(object form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        // Starts the main window with its listener as Program.Main does, on the settings and saved strings on disk.
        private static frmInterface StartMainWindow(params SavedStringInfo[] saved)
        {
            string folder = TestSettings.NewSettingsFolder();
            TestSettings.Write(folder, "SettingValues.json", new SettingValues { SkipLicenseWarning = true, DisableAutomaticLoginPrompt = true });
            TestSettings.Write(folder, "SavedStringInfoList.json", saved.ToList());
            // The string dictionary is static, so strings left by an earlier test must be cleared
            // first.
            AllStrings.stringInfo.Clear();
            // Initialize runs after the files are written so that it loads them; the settings
            // window test depends on this order.
            DBFunctions.Initialize();
            TwinklyEmulator.Initialize();
            // The listener goes into Program.listener and its URL into Program.url, which Request
            // uses as the base for every path.
            Assert.True(Program.TryBindListenerOnFreePort(out Program.listener, out string url));
            Program.url = url;
            var form = new frmInterface();
            // Set before Show, because the dashboard tests expect their form posts to reach the
            // window through this static.
            Program.frmInterface = form;
            form.Show();
            return form;
        }

        /// <summary>
        /// Resetting SettingValues to defaults clears the schedule flags that a test may have
        /// switched on.
        /// </summary>
        private static void Stop(frmInterface form)
        {
            form.Close();
            Program.listener.Stop();
            DBFunctions.SettingValues = new SettingValues();
        }

        /// <summary>
        /// Sends a GET when form is null; otherwise it POSTs form as the body, so "" means an empty
        /// POST. Returns the status code and the body, e.g. "404 This URI does not exist". Callers
        /// strip "200 " with Substring(4).
        /// </summary>
        private static string Request(string path, string form = null, string origin = null)
        {
            using (var client = new HttpClient())
            {
                if (origin != null)
                {
                    client.DefaultRequestHeaders.Add("Origin", origin);
                }
                Task<HttpResponseMessage> call = form == null ? client.GetAsync(Program.url + path) : client.PostAsync(Program.url + path, new StringContent(form));
                // Waiting with PumpUntil rather than blocking on Result keeps the window thread
                // handling messages while the listener works. The live selection test relies on
                // this, because its timer ticks during the request.
                Assert.True(TestSettings.PumpUntil(() => call.IsCompleted, 20000));
                return (int)call.Result.StatusCode + " " + call.Result.Content.ReadAsStringAsync().Result;
            }
        }

        private static string[] Modes()
        {
            // Ordered by device name, so "Porch" comes before "Tree" and index 0 is Porch.
            // Task.Run keeps the async GetMode off the window thread's synchronization context
            // while Result blocks.
            return AllStrings.stringInfo.Values.OrderBy(x => x.Gestalt.DeviceName).Select(x => Task.Run(() => x.GetMode()).Result).ToArray();
        }

        // Closes the message box that the action shows and returns its text.
        private static string MessageShownBy(Action action)
        {
            string shown = null;
            // The message box runs its own modal loop inside action, so only a timer on this
            // thread can reach it every 200 ms.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The first modal open form is taken to be the box.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal);
                if (box != null)
                {
                    // Prefers the private msgbox_text field when the box type has one, and
                    // otherwise falls back to the caption. Stays null if no box appeared.
                    shown = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box) as string ?? box.Text;
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposed even if action throws, so the timer cannot close dialogs from later
                // tests.
                timer.Dispose();
            }
            return shown;
        }

        [Fact]
        public void SettingsWindowShowsTheSavedSettingsAndRefusesAnInvalidKeyWithoutSaving()
        {
            string folder = TestSettings.NewSettingsFolder();
            TestSettings.Write(folder, "SettingValues.json", new SettingValues
            {
                Protocol = (int)PROTOCOL_TYPE.DDP, UniverseLength = 400, StartingUniverse = 3, DefaultFallbackMode = "off",
                SortTwinklySquareMapping = true, DefaultExportType = EXPORT_TYPE.WLED, EnableAdvancedTest = true, AdvancedTestInterval = 7
            });
            // Loads the settings just written, which the window then displays.
            DBFunctions.Initialize();
            // A snapshot of the file, compared after the refused save to show that nothing was
            // written.
            string onDisk = File.ReadAllText(Path.Combine(folder, "SettingValues.json"));
            using (var form = new frmAppSettings())
            {
                form.Show();
                Assert.Equal("DDP", Field<Telerik.WinControls.UI.RadDropDownList>(form, "ddlProtocol").Text);
                Assert.Equal(400, Field<NumericUpDown>(form, "numBytesPerUniverse").Value);
                Assert.Equal(3, Field<NumericUpDown>(form, "numStartingUniverse").Value);
                Assert.Equal("off", Field<Telerik.WinControls.UI.RadDropDownList>(form, "ddlDefaultMode").Text);
                Assert.Equal(EXPORT_TYPE.WLED, Field<Telerik.WinControls.UI.RadDropDownList>(form, "ddlDefaultExport").Text);
                Assert.True(Field<Telerik.WinControls.UI.RadCheckBox>(form, "chkSortTwinklySquare").Checked);
                Assert.True(Field<CheckBox>(form, "chkTestAdvanced").Checked);
                Assert.Equal(7, Field<NumericUpDown>(form, "numInterval").Value);

                // The protocol is also changed, to show that the refused save keeps no other edit
                // either.
                Field<Telerik.WinControls.UI.RadDropDownList>(form, "ddlProtocol").Text = "E131";
                Field<Telerik.WinControls.UI.RadTextBox>(form, "txtLicenseKey").Text = "Xnot-a-licence-key";
                Assert.Equal("Invalid key entered", MessageShownBy(() => Click(form, "btnSaveSettings_Click")));
            }
            Assert.Equal(onDisk, File.ReadAllText(Path.Combine(folder, "SettingValues.json")));
            Assert.Equal((int)PROTOCOL_TYPE.DDP, DBFunctions.SettingValues.Protocol);
            Assert.Null(DBFunctions.SettingValues.LicenseKey);
            Assert.False(DBFunctions.License.IsAValidKey);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("Xnot-a-licence-key")]
        public void LicenceKeysThatDoNotDecodeToAnUnexpiredLicenceAreRefused(string key)
        {
            // Both a null key and a malformed key decode to the unlicensed result.
            License licence = new License().DecodeLicenseKey(key);
            Assert.False(licence.IsAValidKey);
            Assert.Equal("unlicensed or invalid license.", licence.LicensedTo);
        }

        [Fact]
        public void ScheduleStartsAndThenStopsStreamingAtItsTimes()
        {
            frmInterface form = StartMainWindow();
            try
            {
                var button = Field<Telerik.WinControls.UI.RadButton>(form, "btnStream");
                // The start time is two seconds ahead. Once it is enabled, the main window starts
                // streaming and the button text changes to "Stop".
                DBFunctions.SettingValues.ScheduleStartTime = DateTime.Now.AddSeconds(2);
                DBFunctions.SettingValues.EnableStartTime = true;
                Assert.True(TestSettings.PumpUntil(() => form.GetStreaming()));
                Assert.Equal("Stop", button.Text);

                // The end time is set only after streaming has begun, so the test sees both
                // changes in turn.
                DBFunctions.SettingValues.ScheduleEndTime = DateTime.Now.AddSeconds(2);
                DBFunctions.SettingValues.EnableEndTime = true;
                Assert.True(TestSettings.PumpUntil(() => !form.GetStreaming()));
                Assert.Equal("Receive Artnet", button.Text);
            }
            finally
            {
                Stop(form);
            }
        }

        [Fact]
        public void BulkModesFromTheDashboardAndFromBulkControlReachEveryFoundDevice()
        {
            using (StandIn.Devices("127.0.0.62,name=Porch,leds=100", "127.0.0.63,name=Tree,leds=50,layout=3d"))
            {
                frmInterface form = StartMainWindow(
                    new SavedStringInfo { ID = 1, StringName = "Porch", MacAddress = "98:cd:ac:00:00:3e", IPAddress = "127.0.0.62", StartChannel = 1 },
                    new SavedStringInfo { ID = 2, StringName = "Tree", MacAddress = "98:cd:ac:00:00:3f", IPAddress = "127.0.0.63", StartChannel = 301 });
                try
                {
                    // Waits until both devices are in the tree and each has OAuth and Gestalt
                    // data, that is, until both are found and logged in.
                    Assert.True(TestSettings.PumpUntil(() => form.GetTreeviewDevices().Length == 2 && AllStrings.stringInfo.Values.Count(x => x?.OAuth != null && x.Gestalt != null) == 2));
                    string page = Request("/");
                    // Porch has 100 LEDs from channel 1, giving 1-300, or three channels per LED.
                    // Tree has 50 LEDs from 301, giving 301-450.
                    Assert.Contains("<option value='Porch  (1-300)'>", page);
                    Assert.Contains("<option value='Tree  (301-450)'>", page);

                    // An empty POST to /off turns every found device off.
                    Assert.StartsWith("200 ", Request("/off", ""));
                    Assert.Equal(new[] { "off", "off" }, Modes());

                    using (var bulk = new frmBulkControl(false))
                    {
                        bulk.Show();
                        // The bulk control window's movie button has to reach both devices, so the
                        // test waits until every mode reads "movie".
                        Click(bulk, "btnMovie_Click");
                        Assert.True(TestSettings.PumpUntil(() => Modes().All(x => x == "movie")));
                    }

                    JObject layout = JObject.Parse(Request("/xled/v1/led/layout/full").Substring(4));
                    var tree = AllStrings.stringInfo.Values.Single(x => x.Gestalt.DeviceName == "Tree");
                    // 150 coordinates is Porch's 100 plus Tree's 50. Tree's first point at index
                    // 100 shows that the devices are joined in that order; values are compared to
                    // 4 decimal places.
                    Assert.Equal(150, ((JArray)layout["coordinates"]).Count);
                    Assert.Equal((double)tree.Layout.Coordinates[0].X, (double)layout["coordinates"][100]["x"], 4);
                    Assert.Equal("3d", (string)layout["source"]);
                }
                finally
                {
                    Stop(form);
                }
            }
        }

        [Fact]
        public void DashboardAnswersTheEmulatedCallsAndRoutesTheFormPostsToTheMainWindow()
        {
            using (StandIn.Devices("127.0.0.64,name=Porch,leds=100"))
            {
                frmInterface form = StartMainWindow(new SavedStringInfo { ID = 1, StringName = "Porch", MacAddress = "98:cd:ac:00:00:40", IPAddress = "127.0.0.64", StartChannel = 1 });
                try
                {
                    // The old /xled/info path is refused, while /xled/v1/verify answers with code
                    // 1000.
                    Assert.Equal("404 This URI does not exist", Request("/xled/info"));
                    Assert.Equal("200 {\"code\":1000}", Request("/xled/v1/verify", "{}"));
                    Assert.True(TestSettings.PumpUntil(() => form.GetTreeviewDevices().Length == 1));

                    // With nothing selected in the tree, live selection returns a notice, and the
                    // page offers no test mode form.
                    string page = Request("/liveselection", "range=1-5");
                    Assert.Contains("nothing is selected in the treeview", page);
                    Assert.DoesNotContain("action='testmode'", page);

                    // The name is posted URL-encoded: "+" stands for a space and %28/%29 for the
                    // brackets, so this matches the node "Porch  (1-300)".
                    page = Request("/selectdevice", "device=Porch++%281-300%29");
                    Assert.Equal("Porch  (1-300)", form.GetSelectedNode()?.Text);
                    Assert.Contains("Selected Device:  Porch  (1-300)", page);
                    Assert.Contains("action='testmode'", page);

                    // Each POST to /testmode toggles test mode. The first puts the device in "rt",
                    // and the second returns it to "movie".
                    Request("/testmode", "");
                    Assert.True(Program.GetTestMode());
                    Assert.True(TestSettings.PumpUntil(() => Modes()[0] == "rt"));
                    Request("/testmode", "");
                    Assert.False(Program.GetTestMode());
                    Assert.True(TestSettings.PumpUntil(() => Modes()[0] == "movie"));
                }
                finally
                {
                    // Cleared here as well, so a failed assertion cannot leave test mode on for
                    // later tests.
                    Program.SetTestMode(false);
                    Stop(form);
                }
            }
        }

        [Fact]
        public void TheDashboardShowsNamesAsTextAndOnlyPostsFromItsOwnPageOrNoPageChangeModes()
        {
            using (StandIn.Devices("127.0.0.65,name=Porch<b>\\'1\\',leds=100")) // Mono splits a started program's arguments as a shell does
            {
                frmInterface form = StartMainWindow(new SavedStringInfo { ID = 1, StringName = "Porch<b>'1'", MacAddress = "98:cd:ac:00:00:41", IPAddress = "127.0.0.65", StartChannel = 1 });
                try
                {
                    Assert.True(TestSettings.PumpUntil(() => form.GetTreeviewDevices().SequenceEqual(new[] { "Porch<b>'1'  (1-300)" }) && Modes().SequenceEqual(new[] { "movie" })));
                    // The name's <, > and ' characters come back as entities, in both the option
                    // value and its text.
                    Assert.Contains("<option value='Porch&lt;b&gt;&#39;1&#39;  (1-300)'>Porch&lt;b&gt;&#39;1&#39;  (1-300)</option>", Request("/"));
                    Assert.Contains("Selected Device:  Porch&lt;b&gt;&#39;1&#39;  (1-300)", Request("/selectdevice", "device=" + WebUtility.UrlEncode(form.GetTreeviewDevices()[0])));

                    // A GET, and a POST whose Origin is another site, both leave the mode
                    // unchanged. Only a POST whose Origin is the dashboard's own scheme, host and
                    // port turns the device off.
                    Request("/off"); // a link
                    Request("/off", "", "http://elsewhere.example"); // another site's page
                    Assert.Equal(new[] { "movie" }, Modes());
                    Request("/off", "", new Uri(Program.url).GetLeftPart(UriPartial.Authority)); // the dashboard's own page
                    Assert.Equal(new[] { "off" }, Modes());
                }
                finally
                {
                    Stop(form);
                }
            }
        }

        [Fact]
        public void LiveSelectionFromTheDashboardOpensTheEditorOnTheWindowsThreadAndSelectsTheRange()
        {
            using (StandIn.Devices("127.0.0.64,name=Porch,leds=100"))
            {
                frmInterface form = StartMainWindow(new SavedStringInfo { ID = 1, StringName = "Porch", MacAddress = "98:cd:ac:00:00:40", IPAddress = "127.0.0.64", StartChannel = 1 });
                bool? onWindowThread = null;
                var timer = new Timer { Interval = 200 };
                // Answers No to any message box that is open on each tick.
                timer.Tick += (s, e) => // once the range is selected, closes the editor and answers No to committing
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        box.DialogResult = DialogResult.No;
                    }
                    // The null check makes this run once, at the first tick after the editor shows
                    // the range 1-5.
                    if (onWindowThread == null && form.getInLayoutEdit() && form.GetFrmEditLayout().getSelectedRange() == "1-5")
                    {
                        // The timer ticks on the test's window thread, so a false InvokeRequired
                        // means the editor was created on that same thread.
                        onWindowThread = !form.GetFrmEditLayout().InvokeRequired;
                        // Closing is queued with BeginInvoke so that it runs after this tick
                        // returns.
                        form.BeginInvoke(new MethodInvoker(Program.closeFrmEditLayoutIfOpen));
                    }
                };
                try
                {
                    Assert.True(TestSettings.PumpUntil(() => form.GetTreeviewDevices().Length == 1 && AllStrings.stringInfo.Values.Any(x => x?.Layout != null)));
                    Request("/selectdevice", "device=Porch++%281-300%29");
                    timer.Start();
                    // The reply comes only after the editor has handled the range, and it echoes
                    // that range back.
                    Assert.Contains("value=1-5>", Request("/liveselection", "range=1-5"));
                    Assert.True(onWindowThread);
                    Assert.True(TestSettings.PumpUntil(() => !form.getInLayoutEdit()));
                }
                finally
                {
                    timer.Dispose();
                    Stop(form);
                }
            }
        }
    }
}
