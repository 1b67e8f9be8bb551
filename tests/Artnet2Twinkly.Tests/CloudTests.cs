/*
 * Drives the program's Twinkly cloud features end to end. Each test writes a fresh settings folder
 * and products file through Cloud, which starts a local cloud server on that test's own port. Most
 * tests then call SignIn, which runs the built program under mono until it saves a key and lists
 * the products, kills it, and reloads that key into this process. The key's tokens,
 * TwinklyObject.MainObject and the logged-in flag are static and carry between tests, so Forget
 * resets them at setup and again at the end of each test. Form tests open frmInterface with Show,
 * read private controls through Field, answer message boxes with Answering, and finish with Close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Telerik.WinControls.UI;
using Xunit;
using Node = Artnet2Twinkly.frmInterface.MyTreeNode;

namespace Artnet2Twinkly.Tests
{
    // Job 11: Twinkly cloud sign-in (TwinklyWebApi), the owned products and installations (TwinklyObject) in the tree,
    // group saves, layout upload and log out, against the cloud stand-in on 127.0.0.1:8790-8799.
    public class CloudTests
    {
        // Porch (installation Home, id 1): Porch_Z part 0 (100 RGB), Porch_A part 1 (50 RGBW); Garage (Shed, id 2).
        private const string Products = @"[{""name"": ""Porch"", ""installation"": ""Home"", ""devices"": [
            {""name"": ""Porch_Z"", ""mac"": ""02:00:00:00:00:70"", ""ip"": ""127.0.0.70"", ""ledCount"": 100, ""part"": 0},
            {""name"": ""Porch_A"", ""mac"": ""02:00:00:00:00:71"", ""ip"": ""127.0.0.71"", ""ledCount"": 50, ""profile"": ""RGBW"", ""part"": 1}]},
            {""name"": ""Garage"", ""installation"": ""Shed"", ""devices"": [
            {""name"": ""Garage"", ""mac"": ""02:00:00:00:00:72"", ""ip"": ""127.0.0.72"", ""ledCount"": 60}]}]";

        // A new settings folder whose TwinklyWebApiUrl points at the cloud stand-in on the port, serving the products.
        internal static StandIn Cloud(int port, string options = "", string products = Products)
        {
            // The products file goes into the new settings folder, and the server is handed its
            // full path at the end.
            string file = Path.Combine(TestSettings.NewSettingsFolder(), "products.json");
            File.WriteAllText(file, products);
            // The URL carries the port and ends in /v2/, so both this process and the program it
            // starts reach only this test's server.
            TestSettings.Write(DBFunctions.GetPath(), "SettingValues.json", new SettingValues
            {
                SkipLicenseWarning = true,
                TwinklyWebApiUrl = "http://127.0.0.1:" + port + "/v2/"
            });
            // Initialize runs after the write, so the settings just written are the ones loaded.
            // Clearing stringInfo keeps devices found by an earlier test out of this test's
            // counts; the mapping test waits for exactly 3.
            DBFunctions.Initialize();
            AllStrings.stringInfo.Clear();
            Forget();
            // The server's arguments are the products file followed by any extra options, such as
            // "--token-lifetime 10"; callers dispose the result with using.
            return StandIn.Cloud(port, file + " " + options);
        }

        /// <summary>
        /// Clears both tokens, installs an empty product tree and marks the program logged out, so
        /// the next test starts signed out whatever this one left behind.
        /// </summary>
        private static void Forget()
        {
            TwinklyWebApi.TwinklyWebApiKey.AccessToken = null;
            TwinklyWebApi.TwinklyWebApiKey.RefreshToken = null;
            TwinklyObject.MainObject = new TwinklyObject();
            Program.SetIsLoggedIn(false);
        }

        // Starts the built program as the README does, in this settings folder with stubs/browser first on PATH. With no key on
        // disk it opens the sign-in page in the browser stand-in, whose redirect with code= reaches the program's listener; the
        // program saves the key and restarts. Once the restarted program's dashboard lists the names, the program's processes
        // are ended and the key is loaded here as the next start loads it.
        internal static void SignIn(params string[] names)
        {
            // Five levels up from the test assembly's folder is taken as the repository root, from
            // which the built exe and the browser folder are found.
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "../../../../.."));
            var start = new ProcessStartInfo("mono", Path.Combine(root, "src/bin/Debug/net48/Artnet2Twinkly.exe")) { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["PATH"] = Path.Combine(root, "stubs/browser") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            // TWINKLY_CLOUD_URL gives the child the same server URL that this process loaded from
            // the settings Cloud wrote.
            start.EnvironmentVariables["TWINKLY_CLOUD_URL"] = DBFunctions.SettingValues.TwinklyWebApiUrl;
            var output = new StringBuilder();
            var program = Process.Start(start);
            // Output lines arrive on another thread, so both this handler and the said reader lock
            // the builder; said's text also serves as the failure message for both waits.
            program.OutputDataReceived += (s, e) => { lock (output) { output.AppendLine(e.Data); } };
            program.BeginOutputReadLine();
            string dashboard = "";
            Func<string> said = () => { lock (output) { return output.ToString(); } };
            try
            {
                // First wait, up to 30 seconds: the key file appears only once the redirect code
                // has been exchanged and saved.
                Assert.True(TestSettings.PumpUntil(() => File.Exists(Path.Combine(DBFunctions.GetPath(), "TwinklyWebApiKey.json")), 30000), said());
                Assert.True(TestSettings.PumpUntil(() =>
                {
                    // Each start prints a listening URL, so two or more matches mean the restarted
                    // program is up, and the last match is its dashboard.
                    var urls = Regex.Matches(said(), "Listening for connections on (\\S+)");
                    try
                    {
                        // A failed download, such as a listener that does not answer yet, leaves
                        // dashboard as it was, and the poll tries again for up to 60 seconds.
                        dashboard = urls.Count < 2 ? "" : new WebClient().DownloadString(urls[urls.Count - 1].Groups[1].Value);
                    }
                    catch (WebException)
                    {
                    }
                    // Each name must appear as an option of the dashboard's select; with no names
                    // given, All is true on the first poll.
                    return names.All(name => dashboard.Contains("<option value='" + name + "'>"));
                }, 60000), said() + dashboard);
            }
            finally
            {
                // This runs even when a wait fails, so no program keeps running into the next
                // test; processes that have already exited are skipped.
                foreach (var process in ProgramIds().Select(Process.GetProcessById).Where(x => !x.HasExited))
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
            }
            // Clears what the run left in this process's statics, then reloads the settings and
            // the key from disk. The assert requires both the load and the product fetch to
            // succeed before the program is marked logged in.
            Forget();
            DBFunctions.Initialize();
            Assert.True(TwinklyWebApi.LoadFromDisk(TwinklyWebApi.TwinklyWebApiKey) && TwinklyWebApi.OwnedProducts.PopulateFromWebApi());
            Program.SetIsLoggedIn(true);
        }

        // The program and the one its restart started: the processes of Artnet2Twinkly.exe whose environment holds this settings folder.
        private static int[] ProgramIds()
        {
            // An exact NAME=value entry is matched, so only processes started with this test's
            // settings folder are picked, not those of other tests.
            string folder = "XDG_DATA_HOME=" + Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            // Only the numeric entries of /proc are processes.
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(id => id.All(char.IsDigit)).Where(id =>
            {
                try
                {
                    // Both files are NUL-separated: cmdline is searched as raw text, while environ
                    // is split into whole entries.
                    return File.ReadAllText("/proc/" + id + "/cmdline").Contains("Artnet2Twinkly.exe") && File.ReadAllText("/proc/" + id + "/environ").Split('\0').Contains(folder);
                }
                catch (Exception)
                {
                    return false; // it has ended, or is not ours to read
                }
            }).Select(int.Parse).ToArray();
        }

        /// <summary>
        /// Reads a private instance field by name. A misspelled name, or a field declared only on a
        /// base type, gives a null FieldInfo and so a NullReferenceException.
        /// </summary>
        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        // Runs act while a timer answers its message boxes (OK where there is no choice); returns their texts.
        private static string Answering(Action act, DialogResult answer = DialogResult.No)
        {
            // The WinForms timer ticks on the UI thread while act sits in a modal message box's
            // loop, so its handler can close that box. Each box's text gets a trailing newline,
            // hence expected strings like "Start channel is required.\n"; an empty result means no
            // box appeared.
            string texts = "";
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToArray copies the list first, because answering a box closes it and changes
                    // Application.OpenForms during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        texts += Field<string>(f, "msgbox_text") + "\n";
                        f.DialogResult = answer;
                    }
                };
                timer.Start();
                act();
            }
            return texts;
        }

        /// <summary>
        /// A settings form is built only to read its log-in button's text and is disposed at once;
        /// after SignIn the tests expect the log-out wording.
        /// </summary>
        private static string LogInButtonText()
        {
            using (var settings = new frmAppSettings())
            {
                return Field<RadButton>(settings, "btnLoginToTwinkly").Text;
            }
        }

        /// <summary>
        /// Program.listener and Program.url are set before the form is built; Close stops that
        /// listener again.
        /// </summary>
        private static frmInterface Show()
        {
            Assert.True(Program.TryBindListenerOnFreePort(out Program.listener, out Program.url));
            var form = new frmInterface();
            Program.frmInterface = form;
            form.Show();
            return form;
        }

        /// <summary>
        /// The tree's top-level nodes, cast to MyTreeNode; a node of any other type would make Cast
        /// throw.
        /// </summary>
        private static Node[] Tree(frmInterface form)
        {
            return Field<RadTreeView>(form, "tvStrings").Nodes.Cast<Node>().ToArray();
        }

        /// <summary>
        /// Closes the form, stops the listener Show bound, and resets the sign-in state.
        /// </summary>
        private static void Close(frmInterface form)
        {
            form.Close();
            Program.listener.Stop();
            Forget();
        }

        /// <summary>
        /// Same IPs, MACs, LED counts and profile as the three devices in Products, so the devices
        /// started here agree with the cloud's list.
        /// </summary>
        private static readonly string[] Devices = { "127.0.0.70,name=Porch_Z,mac=02:00:00:00:00:70,leds=100", "127.0.0.71,name=Porch_A,mac=02:00:00:00:00:71,leds=50,profile=RGBW",
            "127.0.0.72,name=Garage,mac=02:00:00:00:00:72,leds=60" };

        [Fact]
        public void TheProgramSignsInThroughTheBrowserSavesTheKeyAndRestartsLoggedIn()
        {
            using (Cloud(8790))
            using (StandIn.Devices(Devices))
            {
                // A new settings folder holds no key, so the first load fails.
                Assert.False(TwinklyWebApi.LoadFromDisk(TwinklyWebApi.TwinklyWebApiKey));
                SignIn("Porch", "Garage");
                // Names are sorted before comparing, so the order of the product list is not
                // checked.
                Assert.Equal(new[] { "Garage", "Porch" }, TwinklyObject.GetMainObject().objects.Select(x => x.name).OrderBy(x => x));
                Forget();
            }
        }

        // Job 3, signed in: a single device and a group are mapped from the settings panel and saved.
        [Fact]
        public void SignedInADeviceAndAGroupAreMappedAndSavedAndUnsavedEditsAreAskedAbout()
        {
            using (Cloud(8791))
            using (StandIn.Devices(Devices))
            {
                SignIn("Porch", "Garage");
                var form = Show();
                try
                {
                    // Two root nodes (the Porch group and the single Garage device) and three
                    // strings, one per device.
                    Assert.True(TestSettings.PumpUntil(() => Tree(form).Length == 2 && AllStrings.stringInfo.Count == 3));
                    var porch = Tree(form).Single(x => x.Name == "Porch");
                    var garage = Tree(form).Single(x => x.Name == "Garage");
                    Assert.Equal(frmInterface.DeviceType.Group, porch.DeviceType);
                    Assert.Equal(new[] { "Porch_Z", "Porch_A" }, porch.Nodes.Select(x => x.Name));
                    Assert.Equal(frmInterface.DeviceType.TwinklyString, garage.DeviceType);
                    var start = Field<RadSpinEditor>(form, "numStartChannel");
                    Action<string> type = text => // typed into the field, which is then left as a click on Save leaves it
                    {
                        ((TextBox)typeof(UpDownBase).GetField("txtView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(start)).Text = text;
                        // Raising LostFocus commits the typed text the way leaving the field
                        // would.
                        typeof(Control).GetMethod("OnLostFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(start, new object[] { EventArgs.Empty });
                    };
                    Func<string> save = () => Answering(() => Field<RadButton>(form, "btnSaveChannel").PerformClick());
                    Action<Node> select = node => Field<RadTreeView>(form, "tvStrings").SelectedNode = node;

                    select(porch); // a group with no saved devices leaves the field empty
                    select(garage);
                    Assert.True(start.Visible);
                    // Saving with an empty start channel shows one box and saves nothing.
                    Assert.Equal("Start channel is required.\n", save());
                    type("1");
                    Assert.Equal("", save());
                    // The end channel is start + LEDs × 3 − 1 for Garage's 60 RGB LEDs: 1 + 180 −
                    // 1 = 180.
                    Assert.Equal("180", Field<RadTextBox>(form, "txtEndChannel").Text);
                    Assert.Equal("Garage  (1-180)", garage.Text);
                    // Single requires exactly one saved record at this point, the Garage one.
                    var saved = JsonConvert.DeserializeObject<List<SavedStringInfo>>(File.ReadAllText(Path.Combine(DBFunctions.GetPath(), "SavedStringInfoList.json"))).Single();
                    Assert.Equal(new object[] { "Garage", 1, "127.0.0.72", "02:00:00:00:00:72" }, new object[] { saved.StringName, saved.StartChannel, saved.IPAddress, saved.MacAddress });
                    type(""); // a field that held a value, cleared
                    Assert.Equal("Start channel is required.\n", save());
                    // The refused save leaves the stored start channel at 1.
                    Assert.Equal(1, DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:72").StartChannel);

                    type("400");
                    // Moving the selection with an unsaved edit asks first; Cancel keeps Garage
                    // selected.
                    Assert.Equal("Unsaved edit.  Save?\n", Answering(() => select(porch), DialogResult.Cancel));
                    Assert.Equal("Garage", form.GetSelectedNode().Name);
                    // Yes saves 400 before moving on: 400 + 180 − 1 = 579, shown in the node text.
                    Assert.Equal("Unsaved edit.  Save?\n", Answering(() => select(porch), DialogResult.Yes));
                    Assert.Equal("Garage  (400-579)", garage.Text);
                    Assert.Equal("Porch", form.GetSelectedNode().Name);

                    type("10");
                    var stream = Field<RadCheckBox>(form, "chkEnableStream");
                    Assert.False(stream.Checked); // a group with no saved devices does not stream until it is ticked
                    // OnClick toggles the check box as a user's click would, so the group save
                    // that follows turns streaming on.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(stream, new object[] { EventArgs.Empty });
                    Assert.Equal("All devices in the group were updated successfully.\n", save());
                    Assert.True(DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:70").StreamTo && DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:71").StreamTo);
                    Assert.Equal(10, DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:70").StartChannel);
                    // Porch_Z uses 100 × 3 = 300 channels starting at 10, so Porch_A starts at 10
                    // + 300 = 310.
                    Assert.Equal(310, DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:71").StartChannel); // after Porch_Z's 100 RGB LEDs
                    // With 4 channels per RGBW LED: 310 + 50 × 4 − 1 = 509.
                    Assert.Equal("509", Field<RadTextBox>(form, "txtEndChannel").Text); // and Porch_A's 50 RGBW LEDs

                    // Alphabetical order puts Porch_A first, whatever the part numbers say: it
                    // starts at 10, and its 200 channels push Porch_Z to 210.
                    DBFunctions.SettingValues.SetGroupChannelsAlphabetically = true;
                    save();
                    Assert.Equal(10, DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:71").StartChannel);
                    Assert.Equal(210, DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:70").StartChannel);
                }
                finally
                {
                    // Runs even after a failed assert, so the listener is freed and the state
                    // reset for the next test.
                    Close(form);
                }
            }
        }

        [Fact]
        public void ALayoutUploadReachesTheCloudAndItsOwnedProductsReadItBack()
        {
            using (var cloud = Cloud(8792))
            {
                SignIn("Porch"); // a single device is listed once it answers
                var stringInfo = TwinklyObject.GetStringInfoForGroupedDeviceByMacAddress("02:00:00:00:00:71");
                // Cutting Porch_A from 50 to 40 LEDs makes the group total 100 + 40 = 140, which
                // both the server's output and a fresh fetch must show.
                stringInfo.Gestalt.NumberOfLeds = 40;
                // The upload runs on a pool thread, and Result blocks until it reports success.
                Assert.True(Task.Run(() => TwinklyObject.UploadLayout(stringInfo, true)).Result);
                Assert.True(TestSettings.PumpUntil(() => cloud.Output.Contains("\"Porch\" ledCount=140 devices=Porch_Z:100,Porch_A:40")), cloud.Output);

                // A new empty tree makes sure the 140 read next comes from the server, not from
                // the object edited in memory.
                TwinklyObject.MainObject = new TwinklyObject();
                Assert.True(TwinklyWebApi.OwnedProducts.PopulateFromWebApi());
                Assert.Equal(140, TwinklyObject.GetMatchingRootObjectByName("Porch").ledCount);
                Forget();
            }
        }

        [Fact]
        public void LogOutRemovesTheKeyAndTheNextStartIsLoggedOut()
        {
            using (Cloud(8793))
            {
                SignIn("Porch");
                // Once signed in, the settings form offers to log out.
                Assert.Equal("Log out from Twinkly servers", LogInButtonText());
                string token = TwinklyWebApi.TwinklyWebApiKey.AccessToken;

                // DeAuthorize must succeed; after Forget nothing loads from disk, so the key file
                // is gone.
                Assert.True(TwinklyWebApi.TwinklyWebApiKey.DeAuthorize());
                Forget();
                Assert.False(TwinklyWebApi.LoadFromDisk(TwinklyWebApi.TwinklyWebApiKey));
                // Putting the old access token back shows the server no longer accepts it: the
                // product fetch fails.
                TwinklyWebApi.TwinklyWebApiKey.AccessToken = token;
                Assert.False(TwinklyWebApi.OwnedProducts.PopulateFromWebApi());
                Forget();
            }
        }

        [Fact]
        public void ARefusedCodeSavesNoKeyAndAStaleKeyIsRenewedUnlessItsRefreshTokenIsRefused()
        {
            using (Cloud(8794, "--token-lifetime 10"))
            {
                // A code the server refuses makes SetCode throw (Wait wraps the exception) and
                // leaves no key file behind.
                Assert.ThrowsAny<Exception>(() => Task.Run(() => TwinklyWebApi.SetCode("wrong")).Wait());
                Assert.False(File.Exists(Path.Combine(DBFunctions.GetPath(), "TwinklyWebApiKey.json")));

                SignIn("Porch");
                string key = File.ReadAllText(Path.Combine(DBFunctions.GetPath(), "TwinklyWebApiKey.json"));
                // Sleeping just past the 10-second token lifetime makes the saved access token
                // stale, so the fetch fails until ReAuthorize writes a different key.
                Thread.Sleep(10500);
                Assert.False(TwinklyWebApi.OwnedProducts.PopulateFromWebApi());
                Assert.True(TwinklyWebApi.TwinklyWebApiKey.ReAuthorize());
                Assert.NotEqual(key, File.ReadAllText(Path.Combine(DBFunctions.GetPath(), "TwinklyWebApiKey.json")));
                Assert.True(TwinklyWebApi.OwnedProducts.PopulateFromWebApi());

                // A refresh token the server refuses makes ReAuthorize return false.
                TwinklyWebApi.TwinklyWebApiKey.RefreshToken = "refused";
                Assert.False(TwinklyWebApi.TwinklyWebApiKey.ReAuthorize());
                Forget();
            }
        }

        [Fact]
        public void GroupsAndDevicesAreFoundByNameAndMacAndTheirCompressedCoordinatesSplitByPart()
        {
            // Five points (i, −i, i/2) for i = 0 to 4; the group's layout holds them compressed.
            var coordinates = Enumerable.Range(0, 5).Select(i => new Coordinate { X = i, Y = -i, Z = 0.5f * i }).ToArray();
            var device = new Func<string, string, int, int, TwinklyObject.Device>((name, mac, leds, part) =>
                new TwinklyObject.Device { part = part, device = new TwinklyObject.DeviceInfo { name = name, mac = mac, ledCount = leds } });
            // MainObject is replaced directly, with no server involved; Forget in finally puts an
            // empty tree back.
            TwinklyObject.MainObject = new TwinklyObject
            {
                objects =
                {
                    new TwinklyObject.RootObject { name = "Porch", ledCount = 5, devices = new[] { device("Porch_A", "m:a", 2, 1), device("Porch_Z", "m:z", 3, 0) },
                        layout = new TwinklyObject.Layout { source = "3d", aspectXY = 1, aspectXZ = 1, coords = TwinklyObject.Layout.GetCompressedCoords(coordinates) } },
                    new TwinklyObject.RootObject { name = "Garage", devices = new[] { device("Garage", "m:g", 4, 0) } }
                }
            };
            try
            {
                // Porch, with two devices, is a group; Garage, with one, is not.
                Assert.True(TwinklyObject.GetIsAGroup("Porch"));
                Assert.False(TwinklyObject.GetIsAGroup("Garage"));
                Assert.Equal("Porch", TwinklyObject.GetMatchingRootObjectByName("Porch_A").name);
                Assert.Equal("Porch", TwinklyObject.GetMatchingRootObjectByMacAddress("m:z").name);
                // The name Porch_A paired with Garage's MAC gives Garage, so the MAC decides the
                // match here.
                Assert.Equal("Garage", TwinklyObject.GetObjectContainingDevice("Porch_A", "m:g").name);
                Assert.Equal("Porch_Z", TwinklyObject.GetMatchingDeviceByMacAddress("m:z").device.name);
                // Shed names no device in this tree, so the lookup gives null.
                Assert.Null(TwinklyObject.GetMatchingDeviceByName("Shed"));

                // GetConvertedLayout(0, 0) gives back all five points unchanged after the
                // compression round trip.
                var whole = TwinklyObject.MainObject.objects[0].layout.GetConvertedLayout(0, 0).Coordinates;
                Assert.Equal(coordinates.Select(c => (c.X, c.Y, c.Z)), whole.Select(c => (c.X, c.Y, c.Z)));
                var partOne = TwinklyObject.GetStringLayoutForGroupedDevice("Porch_A", "m:a").Coordinates;
                // Porch_A is part 1 and comes after Porch_Z's part 0 with 3 LEDs, so it gets
                // points 3 and 4, even though the devices array lists it first.
                Assert.Equal(new[] { 3f, 4f }, partOne.Select(c => c.X));
                // String lengths follow part order: Porch_Z's 3, then Porch_A's 2.
                Assert.Equal(new[] { 3, 2 }, TwinklyObject.MainObject.objects[0].GetStringInfo().Config.Strings.Select(s => s.Length));
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void TheInstallationsFilterNarrowsTheDevicesTheTreeAndTheTitle()
        {
            using (Cloud(8795))
            {
                SignIn("Porch");
                // Home and Shed come out as ids 1 and 2, in that order.
                Assert.Equal(new[] { "1", "2" }, TwinklyObject.GetInstallations().Select(x => x.id.ToString()));
                Assert.Equal(new[] { "127.0.0.70", "127.0.0.71", "127.0.0.72" }, TwinklyObject.GetFilteredIpAddresses().OrderBy(x => x));
                // Filtering on id 2 keeps only Garage's address; the tree then lists only Garage,
                // and the title ends with the filter value.
                DBFunctions.SettingValues.InstallationsFilter = new[] { "2" };
                Assert.Equal(new[] { "127.0.0.72" }, TwinklyObject.GetFilteredIpAddresses());
                var form = Show();
                try
                {
                    Assert.True(TestSettings.PumpUntil(() => Tree(form).Length == 1));
                    Assert.Equal("Garage", Tree(form)[0].Name);
                    Assert.Equal("Artnet 2 Twinkly - 2", form.Text);
                }
                finally
                {
                    Close(form);
                }
            }
        }

        [Fact]
        public void AnInstallationWithNoDevicesIsLeftOutOfTheTree()
        {
            // An Empty product with no devices is spliced in just after the opening bracket of
            // Products.
            using (Cloud(8797, "", @"[{""name"": ""Empty"", ""installation"": ""Home"", ""devices"": []}," + Products.Substring(1)))
            {
                SignIn("Porch");
                var form = Show();
                try
                {
                    // Only Porch and Garage reach the tree; Empty is left out.
                    Assert.True(TestSettings.PumpUntil(() => Tree(form).Length == 2));
                    Assert.Equal(new[] { "Garage", "Porch" }, Tree(form).Select(x => x.Name).OrderBy(x => x));
                }
                finally
                {
                    Close(form);
                }
            }
        }
    }
}
