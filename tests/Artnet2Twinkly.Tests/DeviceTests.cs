/*
 * Drives the main window, frmInterface, through its private controls and fields by reflection,
 * against devices that StandIn.Devices answers for at loopback or namespace addresses. It checks
 * the tree of strings, groups and grids, the saved JSON records and the channel arithmetic. Start
 * writes a settings folder, resets the static string table and listener, and shows a new window;
 * Close undoes this, so every window test pairs the two in try/finally. Answering presses a button
 * while a timer fills in the add dialog and answers message boxes, and Until pumps messages until
 * the window reaches the expected state. Several tests call DBFunctions.Initialize again to prove
 * a change reached disk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;
using Node = Artnet2Twinkly.frmInterface.MyTreeNode;

namespace Artnet2Twinkly.Tests
{
    // Jobs 2 and 3: adding devices (by IP, by automatic search, virtual grids), mapping grids, removing them, and logging into
    // the saved ones again at start (strings are mapped signed in: CloudTests).
    public class DeviceTests
    {
        /// <summary>
        /// Reads a private instance field declared on the object's own type. GetField gives null
        /// for an unknown or inherited name, so a misspelt field fails here with a
        /// NullReferenceException.
        /// </summary>
        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Prepares a fresh program state and opens the main window. A folder passed in already
        /// holds saved records; otherwise a new empty one is made. SettingValues is written there
        /// before DBFunctions.Initialize loads the folder, with the licence warning and the
        /// automatic login prompt turned off so no dialog interrupts the start. The static
        /// AllStrings table is cleared because it outlives each test.
        /// </summary>
        private static frmInterface Start(string folder = null)
        {
            folder = folder ?? TestSettings.NewSettingsFolder();
            TestSettings.Write(folder, "SettingValues.json", new SettingValues { SkipLicenseWarning = true, DisableAutomaticLoginPrompt = true });
            AllStrings.stringInfo.Clear();
            DBFunctions.Initialize();
            Assert.True(Program.TryBindListenerOnFreePort(out Program.listener, out Program.url));
            var form = new frmInterface();
            Program.frmInterface = form;
            form.Show();
            return form;
        }

        /// <summary>
        /// Shuts down what Start opened, in reverse order: the window's timer, the window, then the
        /// static listener Start bound.
        /// </summary>
        private static void Close(frmInterface form)
        {
            Field<System.Timers.Timer>(form, "timer").Stop(); // a closed window's timer would still call it (the program ends instead)
            form.Close();
            Program.listener.Stop();
        }

        /// <summary>
        /// Pumps window messages until condition holds or the time runs out, 10 s by default. On
        /// failure the message lists each top-level node as Text[child count], for example
        /// "Porch[0], Tree[2]", followed by the last 3000 characters of the initialization log
        /// (reversed, cut to 3000, reversed back).
        /// </summary>
        private static void Until(frmInterface form, Func<bool> condition, int milliseconds = 10000)
        {
            Assert.True(TestSettings.PumpUntil(condition, milliseconds), string.Join(", ", Nodes(form).Select(x => x.Text + "[" + x.Nodes.Count + "]"))
                + "\n" + new string(DBFunctions.GetInitializationLog().Reverse().Take(3000).Reverse().ToArray()));
        }

        /// <summary>
        /// Top-level nodes of the private tvStrings tree, cast to the program's own node type
        /// (aliased Node).
        /// </summary>
        private static Node[] Nodes(frmInterface form)
        {
            return Field<RadTreeView>(form, "tvStrings").Nodes.Cast<Node>().ToArray();
        }

        /// <summary>
        /// Looks a node up by Name among the top-level nodes and their direct children only, so
        /// grandchildren are never found. Gives null when nothing matches, which the removal checks
        /// rely on.
        /// </summary>
        private static Node Find(frmInterface form, string name)
        {
            return Nodes(form).SelectMany(x => new[] { x }.Concat(x.Nodes.Cast<Node>())).FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Setting SelectedNode runs the window's selection handling as a click would; the
        /// edited-grid test relies on this to raise its save question.
        /// </summary>
        private static void Select(frmInterface form, Node node)
        {
            Field<RadTreeView>(form, "tvStrings").SelectedNode = node;
        }

        // Runs act while a timer answers its dialogs: the add dialog is filled in by fill, message boxes are answered with
        // answer; the message texts are returned.
        private static List<string> Answering(Action act, Action<frmAddDevice> fill = null, DialogResult answer = DialogResult.OK)
        {
            var texts = new List<string>();
            // A Windows Forms timer ticks on the UI thread inside whichever message loop is
            // running, including the modal loop of a dialog that act opens. It can therefore
            // answer dialogs while act is still blocked in them. It stops when disposed, once act
            // returns.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Only visible forms are answered. ToArray copies the list first, because
                    // answering a dialog closes it and changes Application.OpenForms during the
                    // loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
                    {
                        if (f is frmAddDevice add && fill != null)
                        {
                            // fill is cleared before it runs. A tick that arrives while fill's own
                            // button press is still running, for example during a message box it
                            // raises, therefore cannot fill the add dialog a second time.
                            var x = fill;
                            fill = null;
                            x(add);
                        }
                        else if (f.GetType().Name == "MessageBoxForm")
                        {
                            // The WinForms message box keeps its text in the private field
                            // msgbox_text. Setting DialogResult on a modal form closes it, and the
                            // program's call receives that answer.
                            texts.Add(Field<string>(f, "msgbox_text"));
                            f.DialogResult = answer;
                        }
                    }
                };
                timer.Start();
                act();
            }
            return texts;
        }

        /// <summary>
        /// Opens the add dialog with the main window's Add button, enters ip and presses the manual
        /// add button. The list returned holds every message box text shown meanwhile, and is empty
        /// when the add needed no message.
        /// </summary>
        private static List<string> AddByIp(frmInterface form, string ip)
        {
            return Answering(() => Field<RadButton>(form, "btnAddDevice").PerformClick(), add =>
            {
                Field<RadTextBox>(add, "txtIPAddress").Text = ip;
                Field<RadButton>(add, "btnManualAddTwinkly").PerformClick();
            });
        }

        [Fact]
        public void AddByIpShowsDevicesSubstringsAndGroupsAndRefusesAnIpInUse()
        {
            // Tree has 250 LEDs in two strings, so it should show as two sub nodes of 125 LEDs
            // each, named Tree_1_125 and Tree_126_250.
            using (var devices = StandIn.Devices("127.0.0.20,name=Porch,leds=100", "127.0.0.21,name=Tree,leds=250,strings=2", "127.0.0.22,name=Star,leds=50"))
            {
                // Star is logged into and put in group Garden before the window opens, so once
                // added it appears under a Garden group node instead of at the top level.
                var star = Connection.Login("127.0.0.22").Result;
                Assert.True(Connection.SetGroup(star, "Garden").Result);
                var form = Start();
                try
                {
                    foreach (string ip in new[] { "127.0.0.20", "127.0.0.21", "127.0.0.22" })
                    {
                        Assert.Empty(AddByIp(form, ip));
                    }
                    // Adding returns before the devices are logged into, so the test waits for
                    // Star and for both of Tree's sub nodes.
                    Until(form, () => Find(form, "Star") != null && Find(form, "Tree")?.Nodes.Count == 2);
                    Assert.Equal(new[] { "Garden", "Porch", "Tree" }, Nodes(form).Select(x => x.Name).OrderBy(x => x));
                    Assert.Equal(new[] { "Tree_1_125", "Tree_126_250" }, Find(form, "Tree").Nodes.Select(x => x.Text));
                    Assert.Equal(frmInterface.DeviceType.Group, ((Node)Find(form, "Star").Parent).DeviceType);
                    Assert.True(Find(form, "Porch").IsFound);
                    // The device log shows that Tree's movie config was requested and answered
                    // with 200.
                    Assert.Contains("127.0.0.21 GET /xled/v1/led/movie/config 200", devices.Output);

                    // A fourth add at Porch's address is refused with a message, and the string
                    // table still holds three entries.
                    Assert.Equal(new[] { "This IP Address already belongs to Porch." }, AddByIp(form, "127.0.0.20"));
                    Assert.Equal(3, AllStrings.stringInfo.Count);
                    var again = form.SingleStringLogin("127.0.0.21"); // announced again, a controller keeps its two sub nodes
                    Until(form, () => again.IsCompleted);
                    Assert.Equal(new[] { "Tree_1_125", "Tree_126_250" }, Find(form, "Tree").Nodes.Select(x => x.Text));
                    Select(form, Find(form, "Garden"));
                    // Removing a group node is refused with a single message, and nothing is asked
                    // first.
                    Assert.Equal(new[] { "You cannot directly delete groups or categories." }, Answering(() => Field<RadButton>(form, "btnRemove").PerformClick()));
                }
                finally
                {
                    Close(form);
                }
            }
        }

        [Fact]
        public void AnUnreachableSavedIpStaysOnTheRetryListAndTheTimerLogsIntoItOnceItAnswers()
        {
            // A saved record for Shed at an address where nothing answers: the login at start
            // fails, so the node stays not found and the address joins retryList.
            string folder = TestSettings.NewSettingsFolder();
            TestSettings.Write(folder, "SavedStringInfoList.json", new List<SavedStringInfo>
            {
                new SavedStringInfo { ID = 1, StringName = "Shed", MacAddress = "98:cd:ac:00:00:17", IPAddress = "127.0.0.23", StartChannel = 1 }
            });
            var form = Start(folder);
            try
            {
                // Within 3 s the address is on the retry list; pumping one more second shows the
                // node is still not found rather than logging in late.
                Until(form, () => Field<List<string>>(form, "retryList").Contains("127.0.0.23"), 3000);
                TestSettings.PumpUntil(() => false, 1000);
                Assert.False(Find(form, "Shed").IsFound);
                using (StandIn.Devices("127.0.0.23,name=Shed,leds=20"))
                {
                    // Setting the private lastRefresh to DateTime.MinValue makes the window's next
                    // timer tick treat a refresh as due, now that the device answers, instead of
                    // waiting out its interval.
                    typeof(frmInterface).GetField("lastRefresh", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, DateTime.MinValue);
                    Until(form, () => Find(form, "Shed")?.IsFound == true);
                    // Once Shed is logged into, its address leaves retryList.
                    Assert.DoesNotContain("127.0.0.23", Field<List<string>>(form, "retryList"));
                }
            }
            finally
            {
                Close(form);
            }
        }

        // TwinklyDetector broadcasts on the machine's interfaces, so this test runs itself again inside a network namespace
        // of its own (two ends of a veth pair, both in it; the devices are on the far end), where nothing leaves the machine.
        [Fact]
        public void AutomaticSearchAddsTheDevicesItFindsInsideANetworkNamespace()
        {
            // Outer run: with A2T_IN_NETNS unset, the test builds the namespace and starts this
            // same test inside it. Inner run: with the variable set, the body below runs.
            if (Environment.GetEnvironmentVariable("A2T_IN_NETNS") == null)
            {
                // The process ID keeps the namespace name unique among concurrent runs.
                string ns = "a2t-devtest-" + Process.GetCurrentProcess().Id;
                // Runs a command, gathers stdout and stderr into one string, and fails the test
                // with that text when the exit code is not zero.
                Func<string, string, string> run = (file, args) =>
                {
                    var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                    string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    Assert.True(p.ExitCode == 0, file + " " + args + ": " + output);
                    return output;
                };
                run("ip", "netns add " + ns);
                try
                {
                    foreach (string args in new[] { "link add v0 type veth peer name v1", "addr add 10.203.0.1/24 dev v0", "addr add 10.203.0.2/24 dev v1",
                        "addr add 10.203.0.3/24 dev v1", "link set lo up", "link set v0 up", "link set v1 up", "route add default via 10.203.0.2 dev v0" })
                    {
                        run("ip", "-n " + ns + " " + args);
                    }
                    // The xunit console runner comes from the user's NuGet package folder, at the
                    // version this path names, and is run under mono.
                    string runner = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe");
                    // -noshadow runs the built assembly in place, and -method limits the run to
                    // this one test.
                    string output = run("ip", "netns exec " + ns + " env A2T_IN_NETNS=1 mono " + runner + " " + typeof(DeviceTests).Assembly.Location
                        + " -noshadow -method " + typeof(DeviceTests).FullName + "." + nameof(AutomaticSearchAddsTheDevicesItFindsInsideANetworkNamespace));
                    // The runner's summary line proves that the single inner test passed;
                    // otherwise the gathered output is shown as the failure.
                    Assert.Contains("Total: 1, Errors: 0, Failed: 0", output);
                }
                finally
                {
                    // Deleting the namespace also removes the veth pair inside it, even when the
                    // inner run failed.
                    run("ip", "netns del " + ns);
                }
                // The outer run ends here; the assertions below ran inside the namespace.
                return;
            }
            using (StandIn.Devices("10.203.0.2,name=Porch,leds=100", "10.203.0.3,name=Tree,leds=50"))
            {
                var form = Start();
                try
                {
                    // Tree is added by address first. The search must then find Porch and must not
                    // add Tree again, which gives two nodes and two strings.
                    Assert.Empty(AddByIp(form, "10.203.0.3"));
                    Answering(() => Field<RadButton>(form, "btnAddDevice").PerformClick(), add => Field<RadButton>(add, "btnAutoSearchTwinkly").PerformClick());
                    // The search gets 20 s because it broadcasts and then waits for answers.
                    Until(form, () => Find(form, "Porch")?.IsFound == true, 20000);
                    Assert.Equal(new[] { "Porch", "Tree" }, Nodes(form).Select(x => x.Name).OrderBy(x => x));
                    Assert.Equal(2, AllStrings.stringInfo.Count);
                }
                finally
                {
                    Close(form);
                }
            }
        }

        [Fact]
        public void SavedStringsAreLoggedIntoAgainAtStartAndTurnFromGreyToFoundWithTheirMappingAndRemoveDeletesThem()
        {
            using (StandIn.Devices("127.0.0.26,name=Porch,leds=100"))
            {
                string folder = TestSettings.NewSettingsFolder();
                TestSettings.Write(folder, "SavedStringInfoList.json", new List<SavedStringInfo>
                {
                    new SavedStringInfo { ID = 1, StringName = "Porch", MacAddress = "98:cd:ac:00:00:1a", IPAddress = "127.0.0.26", StartChannel = 1 }
                });
                // The saved record shows at once in grey, before its device is logged into, and
                // changes colour once IsFound.
                var form = Start(folder);
                try
                {
                    Assert.Equal(System.Drawing.Color.Gray, Find(form, "Porch").ForeColor);
                    Until(form, () => Find(form, "Porch").IsFound);
                    Assert.NotEqual(System.Drawing.Color.Gray, Find(form, "Porch").ForeColor);
                    // The text carries the mapped channel range: 100 LEDs of 3 channels from start
                    // channel 1 end at 300.
                    Assert.Equal("Porch  (1-300)", Find(form, "Porch").Text);
                    Select(form, Find(form, "Porch"));
                    Assert.False(Field<RadSpinEditor>(form, "numStartChannel").Visible); // logged out, strings are not mapped here
                    Assert.False(Field<RadButton>(form, "btnSaveChannel").Visible);

                    // Removing a string asks one question. After it is answered Yes, the node is
                    // gone.
                    Assert.Single(Answering(() => Field<RadButton>(form, "btnRemove").PerformClick(), answer: DialogResult.Yes));
                    Assert.Empty(Nodes(form));
                    // Reloading from disk proves the record was deleted from the saved list and
                    // not only from the tree.
                    DBFunctions.Initialize();
                    Assert.Empty(DBFunctions.SavedStringInfos);
                }
                finally
                {
                    Close(form);
                }
            }
        }

        [Fact]
        public void AVirtualGridIsAddedMappedAndRemovedAndItsCategoryRefusesRemoval()
        {
            // Starts with nothing saved, then adds an 8 by 4 virtual grid named Matrix through the
            // add dialog's virtual fields.
            var form = Start();
            try
            {
                Answering(() => Field<RadButton>(form, "btnAddDevice").PerformClick(), add =>
                {
                    Field<RadTextBox>(add, "txtGridName").Text = "Matrix";
                    Field<RadSpinEditor>(add, "numWidth").Value = 8;
                    Field<RadSpinEditor>(add, "numHeight").Value = 4;
                    Field<RadButton>(add, "btnAddVirtual").PerformClick();
                });
                // A virtual grid is placed under a Virtual category node and saved with its width.
                var grid = Find(form, "Matrix");
                Assert.Equal("Virtual", grid.Parent.Name);
                Assert.Equal(8, DBFunctions.GetSavedGridInfo("Matrix").Width);

                Select(form, grid);
                // Mapping it from channel 601 with aspect ratios 10 and 5 saves width 10 and
                // height 5. Its end channel is then 601 + 10 × 5 × 3 − 1 = 750.
                Field<RadSpinEditor>(form, "numStartChannel").NullableValue = 601;
                Field<RadSpinEditor>(form, "numAspectRatioXY").Value = 10;
                Field<RadSpinEditor>(form, "numAspectRatioXZ").Value = 5;
                Answering(() => Field<RadButton>(form, "btnSaveChannel").PerformClick());
                DBFunctions.Initialize();
                var saved = DBFunctions.GetSavedGridInfo("Matrix");
                Assert.Equal(new[] { 601, 10, 5, 750 }, new[] { saved.StartChannel, saved.Width, saved.Height, saved.GetEndChannel() });

                Action remove = () => Field<RadButton>(form, "btnRemove").PerformClick();
                // The category itself cannot be removed.
                Select(form, (Node)grid.Parent);
                Assert.Equal(new[] { "You cannot directly delete groups or categories." }, Answering(remove));

                Select(form, Find(form, "Matrix"));
                // The grid can be removed after one Yes. With its last grid gone, the Virtual
                // category goes too, and the saved grid list is empty after a reload.
                Assert.Single(Answering(remove, answer: DialogResult.Yes));
                Assert.Null(Find(form, "Matrix"));
                Assert.Null(Find(form, "Virtual"));
                DBFunctions.Initialize();
                Assert.Empty(DBFunctions.SavedGridInfos);
            }
            finally
            {
                Close(form);
            }
        }

        // Signed in: layouts without depth (aspect ratio XZ 0) show, and a group saved with the start channel left empty keeps
        // its devices' channels.
        [Fact]
        public void SignedInLayoutsWithoutDepthShowAndAGroupSavedWithNoStartChannelKeepsItsDevicesChannels()
        {
            // The cloud answer gives installation Home with two layouts. Porch has devices Porch_Z
            // (100 LEDs, part 0) and Porch_A (50 LEDs, part 1); Garage has one device. Each layout
            // has aspectXZ 0.
            using (CloudTests.Cloud(8796, "", @"[{""name"": ""Porch"", ""installation"": ""Home"", ""layout"": {""aspectXZ"": 0}, ""devices"": [
                {""name"": ""Porch_Z"", ""mac"": ""02:00:00:00:00:76"", ""ip"": ""127.0.0.76"", ""ledCount"": 100, ""part"": 0},
                {""name"": ""Porch_A"", ""mac"": ""02:00:00:00:00:77"", ""ip"": ""127.0.0.77"", ""ledCount"": 50, ""part"": 1}]},
                {""name"": ""Garage"", ""installation"": ""Home"", ""layout"": {""aspectXZ"": 0}, ""devices"": [
                {""name"": ""Garage"", ""mac"": ""02:00:00:00:00:78"", ""ip"": ""127.0.0.78"", ""ledCount"": 60}]}]"))
            using (StandIn.Devices("127.0.0.76,name=Porch_Z,mac=02:00:00:00:00:76,leds=100", "127.0.0.77,name=Porch_A,mac=02:00:00:00:00:77,leds=50",
                "127.0.0.78,name=Garage,mac=02:00:00:00:00:78,leds=60"))
            {
                // Start is not used here, because it would make a new settings folder, initialize
                // DBFunctions again and clear AllStrings after SignIn.
                CloudTests.SignIn("Porch", "Garage");
                Assert.True(Program.TryBindListenerOnFreePort(out Program.listener, out Program.url));
                var form = new frmInterface();
                Program.frmInterface = form;
                form.Show();
                try
                {
                    // Expects two top-level nodes (the Porch layout and Garage) and three
                    // logged-in strings.
                    Until(form, () => Nodes(form).Length == 2 && AllStrings.stringInfo.Count == 3);
                    var start = Field<RadSpinEditor>(form, "numStartChannel");
                    // Selects a node with no message box and checks that a depthless layout shows
                    // as 2d, with XZ ratio 1 and a visible start channel. It then saves the given
                    // channel; null leaves the field empty.
                    Action<string, int?> save = (name, channel) =>
                    {
                        Assert.Empty(Answering(() => Select(form, Find(form, name))));
                        Assert.Equal("2d", Field<RadTextBox>(form, "txtLayoutType").Text);
                        Assert.Equal(1, Field<RadSpinEditor>(form, "numAspectRatioXZ").Value);
                        Assert.True(start.Visible);
                        start.NullableValue = channel;
                        Answering(() => Field<RadButton>(form, "btnSaveChannel").PerformClick());
                    };
                    // Worked through: Garage goes to 1. Porch at 10 puts Porch_Z (part 0, 100
                    // LEDs, 300 channels) at 10-309 and Porch_A at 310. Porch_Z alone then moves
                    // to 1000, and saving Porch empty leaves 1000 and 310 as they are.
                    save("Garage", 1);
                    save("Porch", 10);
                    save("Porch_Z", 1000);
                    save("Porch", null); // its devices' channels are apart now, so the field is left empty
                    Assert.Equal(new[] { 1, 1000, 310 }, new[] { "78", "76", "77" }.Select(x => DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:" + x).StartChannel));
                }
                finally
                {
                    // Besides closing the window, the test signs out and replaces
                    // TwinklyObject.MainObject, so later tests do not start signed in with these
                    // layouts.
                    Close(form);
                    Program.SetIsLoggedIn(false);
                    TwinklyObject.MainObject = new TwinklyObject();
                }
            }
        }

        [Fact]
        public void EndChannelsAndUniverseChannelArithmetic()
        {
            // Only arithmetic here: a fresh settings folder gives default settings, and AllStrings
            // supplies the LED data that GetEndChannel looks up by name.
            TestSettings.NewSettingsFolder();
            DBFunctions.Initialize();
            AllStrings.stringInfo.Clear();
            AllStrings.stringInfo[1] = new StringInfo { Gestalt = new Gestalt { DeviceName = "Porch", NumberOfLeds = 100, BytesPerLed = 3 } };
            AllStrings.stringInfo[2] = new StringInfo { Gestalt = new Gestalt { DeviceName = "Tree", NumberOfLeds = 100, BytesPerLed = 4 } };
            // End channel = start + LEDs × bytes per LED − 1. That gives 1 + 100 × 3 − 1 = 300 and
            // 301 + 100 × 4 − 1 = 700, and a name missing from AllStrings gives 0. A grid counts
            // width × height cells of 3 channels: 601 + 80 × 3 − 1 = 840.
            Assert.Equal(300, new SavedStringInfo { StringName = "Porch", StartChannel = 1 }.GetEndChannel());
            Assert.Equal(700, new SavedStringInfo { StringName = "Tree", StartChannel = 301 }.GetEndChannel());
            Assert.Equal(0, new SavedStringInfo { StringName = "Unknown", StartChannel = 1 }.GetEndChannel());
            Assert.Equal(840, new SavedGridInfo { StartChannel = 601, Width = 10, Height = 8 }.GetEndChannel());

            // 510 channels a universe, universes from 1: channel 510 is 1:510, 511 is 2:1
            foreach (var (channel, universe, inUniverse) in new[] { (1, 1, 1), (510, 1, 510), (511, 2, 1), (1020, 2, 510), (1300, 3, 280) })
            {
                // Trace for 1300: 1300 − 2 × 510 = 280, in the third universe. Each pair must also
                // convert back to the same channel.
                var uc = Program.GetUniverseNumFromChannelNum(channel);
                Assert.Equal((universe, inUniverse), (uc.Universe.Value, uc.Channel.Value));
                Assert.Equal(channel, Program.GetChannelNumFromUniverseAndChannel(universe, inUniverse));
            }
            // With StartingUniverse 0, the numbering shifts down by one: channel 511 is in
            // universe 1, and universe 1 channel 1 maps back to 511. A channel above 510 within a
            // universe, or a missing universe, gives null.
            DBFunctions.SettingValues.StartingUniverse = 0;
            Assert.Equal(1, Program.GetUniverseNumFromChannelNum(511).Universe);
            Assert.Equal(511, Program.GetChannelNumFromUniverseAndChannel(1, 1));
            Assert.Null(Program.GetChannelNumFromUniverseAndChannel(1, 511));
            Assert.Null(Program.GetChannelNumFromUniverseAndChannel(null, 1));
        }

        [Fact]
        public void SavedRecordsAreMatchedByMacAddressAndByNameOnlyWhereAMacAddressIsMissing()
        {
            TestSettings.NewSettingsFolder();
            DBFunctions.Initialize();
            // Porch is saved with a MAC address, Tree without one.
            DBFunctions.AddOrUpdate(new SavedStringInfo { StringName = "Porch", MacAddress = "98:cd:ac:00:00:01", StartChannel = 1 });
            DBFunctions.AddOrUpdate(new SavedStringInfo { StringName = "Tree", StartChannel = 301 });

            // The MAC address wins over the name, so a device now called Renamed still finds
            // Porch's record. A Porch with another MAC finds nothing, because a record that has a
            // MAC address is not matched by name. Where the device has no MAC, or the record lacks
            // one as Tree's does, the name decides.
            Assert.Equal(1, DBFunctions.GetSavedStringInfoByGestalt(new Gestalt { DeviceName = "Renamed", MacAddress = "98:cd:ac:00:00:01" }).StartChannel);
            Assert.Null(DBFunctions.GetSavedStringInfoByGestalt(new Gestalt { DeviceName = "Porch", MacAddress = "98:cd:ac:00:00:99" }));
            Assert.Equal(1, DBFunctions.GetSavedStringInfoByGestalt(new Gestalt { DeviceName = "Porch" }).StartChannel);
            Assert.Equal(301, DBFunctions.GetSavedStringInfoByGestalt(new Gestalt { DeviceName = "Tree", MacAddress = "98:cd:ac:00:00:02" }).StartChannel);
            Assert.Null(DBFunctions.GetSavedStringInfoByMacAddress(null));

            // saving again by MAC address replaces the record and keeps its ID; a record without one is replaced by name
            DBFunctions.AddOrUpdate(new SavedStringInfo { StringName = "Porch 2", MacAddress = "98:cd:ac:00:00:01", StartChannel = 5 });
            DBFunctions.AddOrUpdate(new SavedStringInfo { StringName = "Tree", MacAddress = "98:cd:ac:00:00:02", StartChannel = 401 });
            // Reloaded from disk, IDs 1 and 2 are kept: Porch's record is now Porch 2 at 5, and
            // Tree's is at 401.
            DBFunctions.Initialize();
            Assert.Equal(new[] { "1 Porch 2 5", "2 Tree 401" }, DBFunctions.SavedStringInfos.Select(x => x.ID + " " + x.StringName + " " + x.StartChannel));
        }

        [Fact]
        public void LoginFailsWithoutADeviceAndWhenTheDeviceRefusesIt()
        {
            TestSettings.NewSettingsFolder();
            DBFunctions.Initialize();
            // With nothing listening at the address, Login gives null instead of a StringInfo.
            Assert.Null(Connection.Login("127.0.0.29").Result);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.29:80/");
            listener.Start();
            try
            {
                var answering = System.Threading.Tasks.Task.Run(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        var context = listener.GetContext();
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/xled/v1/login" ? 401 : 404;
                        context.Response.Close();
                    }
                });
                var refused = Connection.Login("127.0.0.29").Result;
                Assert.True(answering.Wait(5000));
                Assert.Null(refused.OAuth);
                Assert.Null(refused.Gestalt);
                Assert.Contains("Login (to 127.0.0.29): Oauth result", DBFunctions.GetInitializationLog());
            }
            finally
            {
                listener.Stop();
            }
        }

        // Logged out, a saved record without a MAC address (a device not yet found again) lets the others log in, and a
        // device renamed since it was saved renames its record, so its channels are counted again.
        [Fact]
        public void ASavedRecordWithoutAMacAddressLetsTheOthersLogInAndARenamedDeviceRenamesItsRecord()
        {
            // Two saved records: Old porch, with a MAC address, at the address where Porch
            // answers, and Shed, with no MAC address, at an address where nothing answers.
            using (StandIn.Devices("127.0.0.27,name=Porch,leds=100"))
            {
                string folder = TestSettings.NewSettingsFolder();
                TestSettings.Write(folder, "SavedStringInfoList.json", new List<SavedStringInfo>
                {
                    new SavedStringInfo { ID = 1, StringName = "Old porch", MacAddress = "98:cd:ac:00:00:1b", IPAddress = "127.0.0.27", StartChannel = 1 },
                    new SavedStringInfo { ID = 2, StringName = "Shed", IPAddress = "127.0.0.28", StartChannel = 301 }
                });
                var form = Start(folder);
                try
                {
                    // The record is found again by its MAC address although the device now calls
                    // itself Porch. The saved record takes the new name, while the node keeps its
                    // text with the 1-300 range.
                    Until(form, () => Find(form, "Old porch").IsFound);
                    Assert.Equal("Porch", DBFunctions.GetSavedStringInfoByMacAddress("98:cd:ac:00:00:1b").StringName);
                    Assert.Equal("Old porch  (1-300)", Find(form, "Old porch").Text);
                }
                finally
                {
                    Close(form);
                }
            }
        }

        // A Twinkly Square whose firmware has no layout call (it answers "Resource not found.") logs in with the sorted
        // Square mapping on; a listener answers as the Square (every device stand-in has a layout call).
        [Fact]
        public void ASquareWithoutALayoutCallLogsInWithTheSortedSquareMappingOn()
        {
            // SortTwinklySquareMapping is turned on before Login, so the login runs with the
            // sorted Square mapping.
            TestSettings.NewSettingsFolder();
            DBFunctions.Initialize();
            DBFunctions.SettingValues.SortTwinklySquareMapping = true;
            // Each path listed here gets its JSON with status 200. Any other path, including the
            // layout call, gets "Resource not found." with 404. json is null after a failed
            // TryGetValue, and that chooses the status.
            var answers = new Dictionary<string, string>
            {
                ["/xled/v1/login"] = "{\"authentication_token\":\"AAAAAAAAAAA=\",\"authentication_token_expires_in\":14400,\"challenge-response\":\"c\",\"code\":1000}",
                ["/xled/v1/verify"] = "{\"code\":1000}",
                ["/xled/v1/gestalt"] = "{\"product_code\":\"TWQ064STW\",\"device_name\":\"Square\",\"mac\":\"98:cd:ac:00:00:18\",\"number_of_led\":64,\"led_profile\":\"RGB\",\"code\":1000}",
                ["/xled/v1/led/config"] = "{\"strings\":[{\"first_led_id\":0,\"length\":64}],\"code\":1000}",
                ["/xled/v1/led/movie/config"] = "{\"leds_number\":64,\"code\":1000}"
            };
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.24:80/");
            listener.Start();
            System.Threading.Tasks.Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(answers.TryGetValue(context.Request.Url.AbsolutePath, out string json) ? json : "Resource not found.");
                    context.Response.StatusCode = json == null ? 404 : 200;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            try
            {
                // Task.Run starts Login without the test thread's synchronization context, so
                // blocking on Result does not wait for continuations that need this thread.
                var square = System.Threading.Tasks.Task.Run(() => Connection.Login("127.0.0.24")).Result;
                Assert.Equal("Square", square?.Gestalt.DeviceName);
                Assert.True(square.IsGen1);
                // The 404 for the layout leaves Layout null rather than failing the login.
                Assert.Null(square.Layout);
            }
            finally
            {
                listener.Stop();
            }
        }

        // The first interface searched is a point-to-point link with nothing at its far end, so its wait times out; the device
        // answers the broadcast on the next interface (made as in AutomaticSearchAddsTheDevicesItFindsInsideANetworkNamespace).
        [Fact]
        public void AutomaticSearchFindsADeviceThatAnswersOnlyOnTheNextInterface()
        {
            // Same outer and inner runs as the namespace search test above, with the ip command
            // called directly.
            if (Environment.GetEnvironmentVariable("A2T_IN_NETNS") == null)
            {
                string ns = "a2t-search-" + Process.GetCurrentProcess().Id;
                Func<string, string> run = args =>
                {
                    var p = Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                    string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    Assert.True(p.ExitCode == 0, "ip " + args + ": " + output);
                    return output;
                };
                run("netns add " + ns);
                try
                {
                    foreach (string args in new[] { "link add d0 type veth peer name d1", "addr add 10.204.0.0/31 dev d0", "link add v0 type veth peer name v1",
                        "addr add 10.203.0.1/24 dev v0", "addr add 10.203.0.2/24 dev v1" }.Concat(new[] { "lo", "d0", "d1", "v0", "v1" }.Select(l => "link set " + l + " up"))
                        .Concat(new[] { "route add default via 10.203.0.2 dev v0", "route add 10.204.1.0/24 via 10.204.0.1 dev d0" }))
                    {
                        run("-n " + ns + " " + args);
                    }
                    string runner = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe");
                    Assert.Contains("Total: 1, Errors: 0, Failed: 0", run("netns exec " + ns + " env A2T_IN_NETNS=1 mono " + runner + " " + typeof(DeviceTests).Assembly.Location
                        + " -noshadow -method " + typeof(DeviceTests).FullName + "." + nameof(AutomaticSearchFindsADeviceThatAnswersOnlyOnTheNextInterface)));
                }
                finally
                {
                    run("netns del " + ns);
                }
                return;
            }
            // Only Porch answers, at 10.203.0.2.
            using (StandIn.Devices("10.203.0.2,name=Porch,leds=100"))
            {
                var form = Start();
                try
                {
                    Answering(() => Field<RadButton>(form, "btnAddDevice").PerformClick(), add => Field<RadButton>(add, "btnAutoSearchTwinkly").PerformClick());
                    // 30 s leaves room for the first interface's wait to time out before the next
                    // one is searched.
                    Until(form, () => Find(form, "Porch")?.IsFound == true, 30000);
                }
                finally
                {
                    Close(form);
                }
            }
        }

        [Fact]
        public void AnEditedGridIsAskedAboutWhenTheSelectionChangesAndSavedOnYes()
        {
            string folder = TestSettings.NewSettingsFolder();
            // A saved 4 by 2 grid at channel 601 that shows under Virtual at start.
            TestSettings.Write(folder, "SavedGridInfoList.json", new List<SavedGridInfo> { new SavedGridInfo { ID = 1, GridName = "Matrix", StartChannel = 601, Width = 4, Height = 2 } });
            var form = Start(folder);
            try
            {
                Select(form, Find(form, "Matrix"));
                Assert.Empty(Answering(() => Select(form, Find(form, "Virtual")))); // unchanged: nothing to ask
                Select(form, Find(form, "Matrix"));
                // Editing the start channel to 701 and then selecting another node asks once. Yes
                // saves, and a reload shows 701 with width and height unchanged.
                Field<RadSpinEditor>(form, "numStartChannel").NullableValue = 701;
                Assert.Equal(new[] { "Unsaved edit.  Save?" }, Answering(() => Select(form, Find(form, "Virtual")), answer: DialogResult.Yes));
                DBFunctions.Initialize();
                var saved = DBFunctions.GetSavedGridInfo("Matrix");
                Assert.Equal(new[] { 701, 4, 2 }, new[] { saved.StartChannel, saved.Width, saved.Height });
            }
            finally
            {
                Close(form);
            }
        }
    }
}
