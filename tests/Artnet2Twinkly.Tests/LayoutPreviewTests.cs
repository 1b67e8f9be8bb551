using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Telerik.WinControls.UI;
using Xunit;

namespace Artnet2Twinkly.Tests
{
    // Jobs 6 and 7: the layout preview, the grid live view and the tree's context menu, against device stand-ins on 127.0.0.40-49.
    public class LayoutPreviewTests
    {
        /// <summary>
        /// Reads a private instance field by name; only fields declared on the object's runtime
        /// type are found, and a missing name throws on the null FieldInfo.
        /// </summary>
        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Pumps the UI loop instead of blocking, so continuations posted back to the UI thread can
        /// still run; the assert turns a timeout into a failure before Result could block.
        /// </summary>
        private static T Wait<T>(Task<T> task)
        {
            Assert.True(TestSettings.PumpUntil(() => task.IsCompleted));
            return task.Result;
        }

        /// <summary>
        /// Single throws unless exactly one record has this IP; null records and records without
        /// OAuth are skipped.
        /// </summary>
        private static StringInfo Device(string ip) => AllStrings.stringInfo.Values.Single(x => x?.OAuth?.IPAddress == ip);

        // The main window, logged out, with the stand-ins' devices saved (a stand-in on 127.0.0.N has MAC 98:cd:ac:00:00:N)
        // at channels 1, 301, ... and a 4x2 grid "Matrix" at channel 601; returns when every device is logged in.
        private static frmInterface Start(params string[] ips)
        {
            string folder = TestSettings.NewSettingsFolder();
            TestSettings.Write(folder, "SettingValues.json", new SettingValues { SkipLicenseWarning = true, DisableAutomaticLoginPrompt = true });
            TestSettings.Write(folder, "SavedStringInfoList.json", ips.Select((ip, i) => new SavedStringInfo { ID = i + 1, StringName = "D" + ip.Split('.')[3], IPAddress = ip,
                MacAddress = "98:cd:ac:00:00:" + int.Parse(ip.Split('.')[3]).ToString("x2"), StartChannel = 1 + 300 * i }).ToList());
            TestSettings.Write(folder, "SavedGridInfoList.json", new List<SavedGridInfo> { new SavedGridInfo { ID = 1, GridName = "Matrix", StartChannel = 601, Width = 4, Height = 2 } });
            // The in-memory strings and the login flag are reset before settings load, so nothing
            // from an earlier test carries over.
            AllStrings.stringInfo.Clear();
            Program.SetIsLoggedIn(false);
            DBFunctions.Initialize();
            return Show(ips.Length);
        }

        // Shows the main window; returns when the given number of strings are logged in.
        private static frmInterface Show(int strings)
        {
            // Stores the bound listener and URL in Program's static fields; Stop releases them.
            Assert.True(Program.TryBindListenerOnFreePort(out Program.listener, out Program.url));
            var form = new frmInterface();
            Program.frmInterface = form;
            var seen = new Dictionary<Form, DateTime>();
            _guard = new Timer { Interval = 500 }; // a window nobody answers is closed after 20 s, so the test fails instead of hanging
            _guard.Tick += (s, e) =>
            {
                // The first time a window is seen, its time is recorded; a later tick closes it
                // once that time is 20 s past.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !(f is frmInterface)).ToArray())
                    if (!seen.ContainsKey(f)) seen[f] = DateTime.Now;
                    else if (DateTime.Now - seen[f] > TimeSpan.FromSeconds(20)) f.Close();
            };
            _guard.Start();
            form.Show();
            // Waits both for the device records to carry Gestalt data and for the tree to show
            // that many found string nodes, since either can lag the other.
            Assert.True(TestSettings.PumpUntil(() => AllStrings.stringInfo.Values.Count(x => x?.Gestalt != null) == strings && AllNodes(form).Count(n => n.IsFound && n.DeviceType == frmInterface.DeviceType.TwinklyString) == strings));
            return form;
        }

        private static Timer _guard;

        private static void Stop(frmInterface form)
        {
            // Order matters: the guard goes first so it cannot close windows during teardown, and
            // the form's background timer is stopped before the form closes.
            _guard.Dispose();
            Field<System.Timers.Timer>(form, "timer").Stop();
            form.Close();
            // Stopping the listener frees its port, and logging out resets the static state for
            // the next test.
            Program.listener.Stop();
            Program.SetIsLoggedIn(false);
        }

        private static IEnumerable<frmInterface.MyTreeNode> AllNodes(frmInterface form)
        {
            var tree = Field<RadTreeView>(form, "tvStrings");
            // Covers only two levels, the roots and their direct children; deeper nodes are not
            // searched.
            return tree.Nodes.Concat(tree.Nodes.SelectMany(n => n.Nodes)).Cast<frmInterface.MyTreeNode>();
        }

        private static void Select(frmInterface form, Func<frmInterface.MyTreeNode, bool> which)
        {
            Field<RadTreeView>(form, "tvStrings").SelectedNode = AllNodes(form).First(which);
        }

        private static Bitmap NextPreview(frmInterface form, Bitmap before)
        {
            // Compares by reference, so a new bitmap must replace the front buffer; a redraw into
            // the same object is not noticed.
            Assert.True(TestSettings.PumpUntil(() => Field<Bitmap>(form, "_frontBuffer") != before));
            return Field<Bitmap>(form, "_frontBuffer");
        }

        // Where RenderPreview puts LED j (no rotation, the panel's XY aspect ratio): the top-left corner of its 6x6 box, scaled.
        private static Point LedBox(frmInterface form, StringInfo si, int j, out int size)
        {
            var pb = Field<PictureBox>(form, "pbLayoutPreview");
            // Worked example: a 652x492 picture box gives a scale of min(2, 2) = 2, so each box is
            // 12 pixels.
            decimal scale = Math.Min(pb.Width / 326m, pb.Height / 246m);
            decimal aspect = Field<RadSpinEditor>(form, "numAspectRatioXY").Value;
            size = (int)(6 * scale);
            var m = si.Layout.GetMappedCoordinates()[j];
            // With aspect 2, x is halved and y kept; with aspect 0.5, x is kept and y halved. For
            // example, mapped (160,120) at scale 2 and aspect 1 lands at (320,240).
            return new Point((int)(m.X * scale / Math.Max(aspect, 1)), (int)(m.Y * scale * Math.Min(aspect, 1)));
        }

        // Answers the modal windows that a handler opens, in order (each step takes a window it accepts and acts on it).
        private sealed class Answers : IDisposable
        {
            /// <summary>
            /// Steps run strictly in order; a window the head step rejects stays open for a later
            /// tick.
            /// </summary>
            private readonly Queue<Func<Form, bool>> _steps;
            private readonly Timer _timer = new Timer { Interval = 50 };

            public Answers(params Func<Form, bool>[] steps)
            {
                _steps = new Queue<Func<Form, bool>>(steps);
                _timer.Tick += (s, e) =>
                {
                    // Every tick offers each visible window, other than the main one, to the
                    // current head step; a step that returns true is removed.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !(f is frmInterface)).ToArray())
                        if (_steps.Count > 0 && _steps.Peek()(f)) _steps.Dequeue();
                };
                _timer.Start();
            }

            public void Dispose()
            {
                TestSettings.PumpUntil(() => _steps.Count == 0); // async handlers open their last window after the click returns
                _timer.Dispose();
                // If the pump timed out, this fails and names the steps whose windows never came.
                Assert.Empty(_steps);
            }
        }

        /// <summary>
        /// Depth-first: each control comes before its own children.
        /// </summary>
        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        private static bool Click(Form f, string text)
        {
            // Mnemonic ampersands are removed before matching; First throws if no button has the
            // text. It always returns true, so a step can end by calling it.
            All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();
            return true;
        }

        private static Func<Form, bool> Message(List<string> seen) => f =>
        {
            if (f.GetType().Name != "MessageBoxForm") return false;
            // The dialog text is read from its private field so the caller can assert on it later.
            seen.Add(Field<string>(f, "msgbox_text"));
            return Click(f, "OK");
        };

        private static Func<Form, bool> Input(string text) => f =>
        {
            var box = All(f).OfType<TextBox>().FirstOrDefault();
            // File dialogs also hold a text box, so they are rejected here and left to File.
            if (box == null || f.GetType().Name == "DialogForm") return false;
            box.Text = text;
            return Click(f, "OK");
        };

        // Mono's Save/Open file dialog: types the path in its file name box and presses Save or Open.
        private static Func<Form, bool> File(string path, string button) => f =>
        {
            if (f.GetType().Name != "DialogForm") return false;
            // The file name box is the editable combo box; the fixed drop-down lists are skipped.
            All(f).OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
            return Click(f, button);
        };

        // Signed in, the preview draws the cloud's layouts: D40 a 2d diagonal, D41 a 3d spiral.
        private static string Product(int n, int leds, Func<int, string> coordinates) => FormattableString.Invariant($@"{{""name"": ""D{n}"", ""devices"": [{{""name"": ""D{n}"",
            ""mac"": ""02:00:00:00:00:{n}"", ""ip"": ""127.0.0.{n}"", ""ledCount"": {leds}}}], ""layout"": {{""coords"": [{string.Join(",", Enumerable.Range(0, leds).Select(coordinates))}]}}}}");

        /// <summary>
        /// Invariant formatting keeps '.' as the decimal mark in any culture. D40 runs from (-1,1)
        /// to (0.425,0.05) with Z 0; D41 has Z = sin i, so its LEDs are not flat.
        /// </summary>
        private static readonly string Products = "[" + Product(40, 20, i => FormattableString.Invariant($"[{-1 + 0.075 * i}, {1 - 0.05 * i}, 0]")) + ","
            + Product(41, 30, i => FormattableString.Invariant($"[{Math.Cos(i)}, {i / 30.0}, {Math.Sin(i)}]")) + "]";

        [Fact]
        public void SelectingAStringDrawsItsLayoutAnd3dStringsRotateWithTheScrollbarUntilTheNextSelection()
        {
            // Each cloud test uses its own port: 8796, 8797 and 8798.
            using (CloudTests.Cloud(8796, products: Products))
            using (StandIn.Devices("127.0.0.40,name=D40,mac=02:00:00:00:00:40,leds=20,layout=2d", "127.0.0.41,name=D41,mac=02:00:00:00:00:41,leds=30,layout=3d"))
            {
                // Signing in before Show makes the preview take the cloud's layouts rather than
                // the devices' own.
                CloudTests.SignIn("D40", "D41");
                var form = Show(2);
                try
                {
                    var scrollbar = Field<RadHScrollBar>(form, "sbRotation");
                    Select(form, n => n.Name == "D41");
                    var front = NextPreview(form, Field<Bitmap>(form, "_frontBuffer"));
                    // The copy keeps the pixels for comparison even if the form later reuses or
                    // disposes the bitmap it handed out.
                    var frontCopy = new Bitmap(front);
                    Assert.True(scrollbar.Visible);
                    // Raises the scroll through the protected OnScroll, as dragging the thumb to
                    // 180 would.
                    typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scrollbar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, 180) });
                    var back = NextPreview(form, front);
                    bool differs = false;
                    // Samples every second pixel and stops at the first difference.
                    for (int x = 0; x < back.Width && !differs; x += 2)
                        for (int y = 0; y < back.Height && !differs; y += 2)
                            differs = back.GetPixel(x, y) != frontCopy.GetPixel(x, y);
                    Assert.True(differs);

                    using (new Answers(f => f.GetType().Name == "MessageBoxForm" && Click(f, "No"))) // "Unsaved edit.  Save?": D41's field holds 1
                        Select(form, n => n.Name == "D40");
                    var flat = new Bitmap(NextPreview(form, back));
                    // The record that LedBox reads D40's mapped layout from, as the cloud's
                    // grouping gives it.
                    var si = TwinklyObject.GetStringInfoForGroupedDeviceByMacAddress("02:00:00:00:00:40", "D40");
                    for (int j = 0; j < 20; j++)
                    {
                        var box = LedBox(form, si, j, out int size);
                        // The point tested is the horizontal centre of the box at its top edge.
                        Assert.NotEqual(Color.Black.ToArgb(), flat.GetPixel(box.X + size / 2, box.Y).ToArgb()); // top of the LED's circle, unrotated
                    }
                    // A flat layout has nothing to rotate, so the scrollbar is hidden until a 3d
                    // string is selected.
                    Assert.False(scrollbar.Visible);
                }
                finally { Stop(form); }
            }
            using (StandIn.Devices("127.0.0.48,name=D48,leds=20,layout=2d"))
            {
                var form = Start("127.0.0.48"); // logged out, the aspect ratios come from the saved record
                try
                {
                    Select(form, n => n.Name == "D48");
                    // Called only for the box size; the position is not used.
                    LedBox(form, Device("127.0.0.48"), 0, out int size);
                    Assert.True(TestSettings.PumpUntil(() => // the LEDs' white outlines span many rows, not one line along the top
                    {
                        var preview = Field<Bitmap>(form, "_frontBuffer");
                        // A preview not drawn yet counts as no lit rows, and pumping continues.
                        var lit = preview == null ? new int[0] : Enumerable.Range(0, preview.Height).Where(y => Enumerable.Range(0, preview.Width).Any(x => preview.GetPixel(x, y).R > 128)).ToArray();
                        return lit.Length > 0 && lit.Max() - lit.Min() > 2 * size;
                    }));
                }
                finally { Stop(form); }
            }
        }

        [Fact]
        public void WhileStreamingThePreviewTakesTheLiveColoursAndAGridsLiveViewShowsItsChannels()
        {
            using (StandIn.Devices("127.0.0.42,name=D42,leds=20,layout=2d"))
            {
                var form = Start("127.0.0.42");
                try
                {
                    Select(form, n => n.Name == "D42");
                    // Waits for the first drawing, so the live-colour check cannot pass on a stale
                    // preview.
                    var before = NextPreview(form, Field<Bitmap>(form, "_frontBuffer"));
                    Field<RadButton>(form, "btnStream").PerformClick();
                    Assert.True(TestSettings.PumpUntil(() => Program.GetEnableStreaming()));
                    // Byte i holds channel i + 1, so the string saved at channel 1 starts at byte
                    // 0.
                    var bytes = AllStrings.GetAllUniverseBytes();
                    // Bytes 0, 3, ..., 57 are the first channel of each of the 20 RGB triples.
                    for (int i = 0; i < 60; i += 3) bytes[i] = 255; // the string's 20 LEDs red
                    var box = LedBox(form, Device("127.0.0.42"), 5, out int size);
                    Assert.True(TestSettings.PumpUntil(() => // within its box
                    {
                        var preview = Field<Bitmap>(form, "_frontBuffer");
                        // The thresholds allow for shading around the LED while still requiring a
                        // clearly red pixel.
                        return Enumerable.Range(0, size * size).Select(i => preview.GetPixel(box.X + i % size, box.Y + i / size)).Any(c => c.R > 60 && c.G < 30 && c.B < 30);
                    }));

                    Select(form, n => n.Name == "Matrix");
                    bytes = AllStrings.GetAllUniverseBytes();
                    // Channel 601 is byte 600. A 4-wide row holds 12 bytes, so 604 is the middle
                    // channel of pixel (1,0), and 614 is the third channel of pixel (0,1), which
                    // starts at 612.
                    bytes[600] = 255; bytes[604] = 255; bytes[614] = 255; // (0,0) red, (1,0) green, (0,1) blue
                    // Clicking the preview while a grid is selected opens that grid's live view.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<PictureBox>(form, "pbLayoutPreview"), new object[] { EventArgs.Empty });
                    var view = Application.OpenForms.OfType<frmLiveView>().Single();
                    Assert.Same(view, DBFunctions.GetSavedGridInfo("Matrix").GetForm());
                    Assert.True(TestSettings.PumpUntil(() => Field<Bitmap>(view, "_bitmap") != null));
                    var bitmap = Field<Bitmap>(view, "_bitmap");
                    // Pixel (3,1) was never written, so it stays black.
                    Assert.Equal(new[] { Color.Red, Color.Lime, Color.Blue, Color.Black }.Select(c => c.ToArgb()),
                        new[] { bitmap.GetPixel(0, 0), bitmap.GetPixel(1, 0), bitmap.GetPixel(0, 1), bitmap.GetPixel(3, 1) }.Select(c => c.ToArgb()));
                    view.Close();
                    Field<RadButton>(form, "btnStream").PerformClick();
                    // Streaming is stopped and confirmed off before Stop closes the form.
                    Assert.True(TestSettings.PumpUntil(() => !Program.GetEnableStreaming()));
                }
                finally { Stop(form); }
            }
        }

        [Fact]
        public void SetLengthRefusesValuesOutsideTheDevicesRangeAndSetLedCountChangesIt()
        {
            using (var devices = StandIn.Devices("127.0.0.43,name=D43,leds=20"))
            {
                var form = Start("127.0.0.43");
                try
                {
                    var seen = new List<string>();
                    // 0 and 501 are rejected for the device itself; 126 is rejected only after the
                    // product code change below. Each click expects the input box and then the
                    // error message.
                    foreach (var value in new[] { "0", "501", "126" })
                    {
                        // Reselecting makes the menu act on the current node.
                        Select(form, n => n.Name == "D43"); // again, in case a re-login in between rebuilt the node
                        if (value == "126") Device("127.0.0.43").Gestalt.ProductCode = "TWTT126"; // a tree topper allows 1..125
                        using (new Answers(Input(value), Message(seen))) Field<RadMenuItem>(form, "mnuSetLength").PerformClick();
                    }
                    Assert.Equal(Enumerable.Repeat("Illegal value entered", 3), seen);
                    // No refused value reaches the device's config endpoint.
                    Assert.DoesNotContain("POST /xled/v1/led/config", devices.Output);

                    Assert.True(Wait(Connection.SetLedCount(Device("127.0.0.43"), 150)));
                    // The new count is read back as the sum of the string lengths in the device
                    // config.
                    Assert.Equal(150, Wait(Connection.GetConfig("http://127.0.0.43/xled/v1/", Device("127.0.0.43"))).Strings.Sum(x => x.Length));
                }
                finally { Stop(form); }
            }
        }

        [Fact]
        public void BrightnessDialogReadsAndSetsTheDeviceBrightnessAndSetColorOrderStoresTheOrder()
        {
            using (var devices = StandIn.Devices("127.0.0.44,name=D44,leds=20"))
            {
                var form = Start("127.0.0.44");
                try
                {
                    Select(form, n => n.Name == "D44");
                    var si = Device("127.0.0.44");
                    // Setting a known value first makes it visible whether the dialog read the
                    // device.
                    Assert.True(Wait(Connection.SetBrightness(si, 55)));
                    using (new Answers(f =>
                    {
                        // Returning false leaves the dialog open until its read has finished and
                        // shows 55, so the step cannot act early.
                        if (!(f is frmBrightness) || Field<RadSpinEditor>(f, "numBrightness").Value != 55) return false; // read from the device
                        Field<RadSpinEditor>(f, "numBrightness").Value = 40;
                        Field<RadButton>(f, "btnSetBrightness").PerformClick();
                        return true;
                    }))
                    {
                        Field<RadMenuItem>(form, "mnuBrightness").PerformClick();
                    }
                    Assert.Equal(40, Wait(Connection.GetBrightness(si)));

                    var seen = new List<string>();
                    foreach (var order in new[] { "RGX", "grb" })
                        using (new Answers(Input(order), Message(seen))) Field<RadMenuItem>(form, "mnuSetProperties").PerformClick();
                    // "RGX" is refused, and "grb" is accepted and reported in upper case.
                    Assert.Equal(new[] { "Illegal value entered", "Color order set to GRB." }, seen);
                    // Only the accepted order is posted, and exactly once.
                    Assert.Single(devices.Output.Split('\n'), l => l.StartsWith("127.0.0.44 POST /xled/v2/led/config 200"));
                }
                finally { Stop(form); }
            }
        }

        [Fact]
        public void AddToGroupMakesTheNextStringClickedASlaveOfTheGroup()
        {
            using (var devices = StandIn.Devices("127.0.0.45,name=D45,leds=20", "127.0.0.46,name=D46,leds=20"))
            {
                // A settings folder is needed for the direct Login call before Start makes its
                // own.
                TestSettings.NewSettingsFolder();
                DBFunctions.Initialize();
                var member = Wait(Connection.Login("127.0.0.45"));
                Assert.True(Wait(Connection.SetGroup(member, "Garden")));
                var form = Start("127.0.0.45", "127.0.0.46");
                try
                {
                    Select(form, n => n.DeviceType == frmInterface.DeviceType.Group && n.Name == "Garden");
                    var seen = new List<string>();
                    // The menu shows one message, which is answered with OK; its text is not
                    // checked.
                    using (new Answers(Message(seen))) Field<RadMenuItem>(form, "mnuAddToGroup").PerformClick();
                    Select(form, n => n.Name == "D46");
                    // The next string selected is joined to the group through the device's group
                    // endpoint.
                    Assert.True(TestSettings.PumpUntil(() => devices.Output.Contains("127.0.0.46 POST /xled/v1/application/group 200")));
                    Assert.Equal("Garden", Wait(Connection.GetLedMovieConfig("http://127.0.0.46/xled/v1/", Device("127.0.0.46"))).Sync.SlaveID);
                }
                finally { Stop(form); }
            }
        }

        [Fact]
        public void LayoutBackedUpToAFileAndRestoredReachesTheDeviceAndAGridBacksUpAGeneratedLayout()
        {
            using (StandIn.Devices("127.0.0.47,name=D47,leds=20,layout=2d"))
            {
                var form = Start("127.0.0.47");
                string folder = Path.GetDirectoryName(DBFunctions.GetPath());
                string path = Environment.GetEnvironmentVariable("PATH");
                // The stubs/browser folder is put first on PATH, so programs that handlers start
                // by name resolve there; the old value is restored in finally.
                Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "../../../../../stubs/browser")) + ":" + path);
                try
                {
                    Select(form, n => n.Name == "D47");
                    var si = Device("127.0.0.47");
                    // Coordinates are compared by their X, Y and Z values rather than by object.
                    Func<Coordinate[], IEnumerable<(float, float, float)>> xyz = cs => cs.Select(c => (c.X, c.Y, c.Z));
                    var onDevice = Wait(Connection.GetLayout("http://127.0.0.47/xled/v1/", si)).Coordinates;
                    using (new Answers(File(Path.Combine(folder, "backup.json"), "Save"))) Field<RadMenuItem>(form, "mnuBackupLayout").PerformClick();
                    var backup = JsonConvert.DeserializeObject<Layout>(System.IO.File.ReadAllText(Path.Combine(folder, "backup.json")));
                    Assert.Equal(xyz(onDevice), xyz(backup.Coordinates));

                    // Reversing keeps the same points in a different order, so a restore that
                    // changes nothing would fail.
                    backup.Coordinates = Enumerable.Reverse(backup.Coordinates).ToArray();
                    System.IO.File.WriteAllText(Path.Combine(folder, "changed.json"), JsonConvert.SerializeObject(backup));
                    // The changed file is restored first and then the original, so each restore
                    // must actually change the device's layout.
                    foreach (var (file, expected) in new[] { ("changed.json", backup.Coordinates), ("backup.json", onDevice) })
                    {
                        var seen = new List<string>();
                        using (new Answers(File(Path.Combine(folder, file), "Open"), Message(seen))) Field<RadMenuItem>(form, "mnuRestoreLayout").PerformClick();
                        Assert.True(TestSettings.PumpUntil(() => seen.Count == 1));
                        Assert.Equal("Upload to Twinkly failed.  You are not logged in.", seen[0]); // sent to the device, not to the cloud
                        Assert.Equal(xyz(expected), xyz(Wait(Connection.GetLayout("http://127.0.0.47/xled/v1/", si)).Coordinates));
                        // After each restore the mapped X always spans 0..320, whatever the file's
                        // own range.
                        Assert.Equal((0, 320), (si.Layout.GetMappedCoordinates().Min(m => m.X), si.Layout.GetMappedCoordinates().Max(m => m.X))); // stretched to the file's own bounds
                    }

                    Select(form, n => n.Name == "Matrix");
                    using (new Answers(File(Path.Combine(folder, "grid.json"), "Save"))) Field<RadMenuItem>(form, "mnuBackupLayout").PerformClick();
                    var grid = JsonConvert.DeserializeObject<Layout>(System.IO.File.ReadAllText(Path.Combine(folder, "grid.json")));
                    // A grid has no stored layout; its backup is generated from its width and
                    // height.
                    Assert.Equal("2d", grid.Source);
                    Assert.Equal(xyz(GridFunctions.GenerateCoordsArray(4, 2)), xyz(grid.Coordinates));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                    Stop(form);
                }
            }
        }

        [Fact]
        public void BackupWithNothingSelectedOrOfAGroupWithNoCloudLayoutSaysSoAndWritesNoFile()
        {
            using (CloudTests.Cloud(8797, products: "[" + Product(49, 20, i => FormattableString.Invariant($"[{i / 20.0}, 0, 0]")) + "]"))
            using (StandIn.Devices("127.0.0.49,name=D49,mac=02:00:00:00:00:49,leds=20,layout=2d"))
            {
                Assert.True(Wait(Connection.SetGroup(Wait(Connection.Login("127.0.0.49")), "Garden"))); // a group the cloud does not know
                CloudTests.SignIn("Garden");
                var form = Show(1);
                // If any dialog ever saved, this file would exist, which the final assert checks.
                string file = Path.Combine(DBFunctions.GetPath(), "Garden.json");
                try
                {
                    var seen = new List<string>();
                    using (var save = new Timer { Interval = 50 }) // saves any file dialog that opens
                    {
                        // File returns false for anything but a file dialog, so only file dialogs
                        // are acted on, and any that opens is saved to the file.
                        save.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList().ForEach(f => File(file, "Save")(f));
                        save.Start();
                        using (new Answers(Message(seen))) Field<RadMenuItem>(form, "mnuBackupLayout").PerformClick();
                        Select(form, n => n.Name == "D49");
                        using (new Answers(f => f.GetType().Name == "MessageBoxForm" && Click(f, "No"), Message(seen))) // "Unsaved edit.  Save?", then
                            Select(form, n => n.Name == "Garden"); // "Group was not found..."
                        using (new Answers(Message(seen))) Field<RadMenuItem>(form, "mnuBackupLayout").PerformClick();
                    }
                    // seen[1], the group-not-found message, is matched only by position, not by
                    // text.
                    Assert.Equal(new[] { "Nothing selected.", "Groups cannot be backed up unless you are logged in." }, new[] { seen[0], seen[2] });
                    Assert.False(System.IO.File.Exists(file));
                }
                finally { Stop(form); }
            }
        }

        [Fact]
        public void TwinklyCoordinatesMapToThePreviewSpaceOrStretchToTheirOwnBounds()
        {
            var layout = new Layout { Coordinates = new[] { new Coordinate { X = -1, Y = 0, Z = -1 }, new Coordinate { X = 1, Y = 1, Z = 1 }, new Coordinate { X = 0, Y = 0.5f, Z = 0 } } };
            // X maps -1..1 to 0..320, Y maps 0..1 to 240..0 (flipped), and Z maps -1..1 to 320..0.
            Assert.Equal(new[] { (0, 240, 320), (320, 0, 0), (160, 120, 160) }, layout.GetMappedCoordinates().Select(m => (m.X, m.Y, m.Z)));

            layout.Coordinates = new[] { new Coordinate { X = -0.5f, Y = 0.2f }, new Coordinate { X = 0.5f, Y = 0.4f }, new Coordinate { X = 0, Y = 0.3f } };
            // false stretches to the coordinates' own bounds: X -0.5..0.5 becomes 0..320, and Y
            // 0.2..0.4 becomes 240..0.
            layout.ComputeMappedCoordinates(false);
            Assert.Equal(new[] { (0, 240, 160), (320, 0, 160), (160, 120, 160) }, layout.GetMappedCoordinates().Select(m => (m.X, m.Y, m.Z))); // a flat Z sits in the middle

            // Columns are spread over X -1..1; rows are spread over Y 1..0 from the top.
            Assert.Equal(new[] { (-1f, 0.5f), (1f, 0.5f) }, GridFunctions.GenerateCoordsArray(2, 1).Select(c => (c.X, c.Y)));
            Assert.Equal(new[] { (0f, 1f), (0f, 0f) }, GridFunctions.GenerateCoordsArray(1, 2).Select(c => (c.X, c.Y)));

            var raw = new MemoryStream();
            // The compressed coordinates are Base64 of raw deflate data, and are decompressed here
            // with DeflateStream.
            using (var deflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(TwinklyObject.Layout.GetCompressedCoords(layout.Coordinates))), CompressionMode.Decompress))
                deflate.CopyTo(raw);
            var bytes = raw.ToArray();
            Assert.Equal(3 * 12, bytes.Length); // float32 x, y, z per LED
            // Offsets 12, 16 and 20 are the second LED, (0.5, 0.4) with the default Z of 0.
            Assert.Equal((0.5f, 0.4f, 0f), (BitConverter.ToSingle(bytes, 12), BitConverter.ToSingle(bytes, 16), BitConverter.ToSingle(bytes, 20)));
        }

        [Fact]
        public void GridBitmapReadsRgbFromTheStartChannelRowByRowAndLeavesMissingChannelsBlack()
        {
            TestSettings.NewSettingsFolder();
            DBFunctions.Initialize();
            DBFunctions.SettingValues.UniverseLength = 16;
            // The grid is registered with Height 1 while the universe is sized, so it stays at 16
            // channels when the height later grows to 2.
            var grid = new SavedGridInfo { GridName = "Odd", StartChannel = 3, Width = 3, Height = 1 };
            DBFunctions.SavedGridInfos.Add(grid);
            AllStrings.InitializeUniverseBytes(); // one universe of 16 channels
            grid.Height = 2; // rows of 9 bytes (padded to 12 in the bitmap); the second row is cut after channel 16
            // Copying starts at byte 2, which is channel 3. The 14 values fill bytes 2..15, and
            // the second row's last pixel has no bytes at all.
            new byte[] { 10, 20, 30, 0, 0, 255, 1, 2, 3, 255, 0, 0, 4, 5 }.CopyTo(AllStrings.GetAllUniverseBytes(), 2);

            using (var bitmap = GraphicsFunctions.BuildBitmapFromUniverseBytes(grid))
            {
                // Pixel (1,1) gets 4 and 5 with a missing blue of 0, and pixel (2,1) stays black.
                Assert.Equal(new[] { Color.FromArgb(10, 20, 30), Color.Blue, Color.FromArgb(1, 2, 3), Color.Red, Color.FromArgb(4, 5, 0), Color.Black }.Select(c => c.ToArgb()),
                    new[] { (0, 0), (1, 0), (2, 0), (0, 1), (1, 1), (2, 1) }.Select(p => bitmap.GetPixel(p.Item1, p.Item2).ToArgb()));
            }
        }

        [Fact]
        public void SignedInAStringsRestoredBackupReplacesOnlyItsShareOfTheGroupsCloudLayout()
        {
            using (var cloud = CloudTests.Cloud(8798, products: @"[{""name"": ""Tree"", ""devices"": [
                {""name"": ""Tree_A"", ""mac"": ""02:00:00:00:00:46"", ""ip"": ""127.0.0.46"", ""ledCount"": 20, ""part"": 0},
                {""name"": ""Tree_B"", ""mac"": ""02:00:00:00:00:47"", ""ip"": ""127.0.0.47"", ""ledCount"": 20, ""part"": 1}]}]"))
            using (StandIn.Devices("127.0.0.46,name=Tree_A,mac=02:00:00:00:00:46,leds=20,layout=2d", "127.0.0.47,name=Tree_B,mac=02:00:00:00:00:47,leds=20,layout=2d"))
            {
                CloudTests.SignIn("Tree");
                var form = Show(2);
                string file = Path.Combine(DBFunctions.GetPath(), "Tree_A.json"), path = Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "../../../../../stubs/browser")) + ":" + path);
                // Reads a string's share of the group layout as the current cloud data gives it.
                Func<string, IEnumerable<(float, float, float)>> share = name => TwinklyObject.GetStringLayoutForGroupedDevice(name, null).Coordinates.Select(c => (c.X, c.Y, c.Z)).ToArray();
                try
                {
                    // Tree_B's share is captured first, to prove later that the restore left it
                    // alone.
                    var treeB = share("Tree_B");
                    Select(form, n => n.Name == "Tree_A");
                    using (new Answers(File(file, "Save"))) Field<RadMenuItem>(form, "mnuBackupLayout").PerformClick();
                    var backup = JsonConvert.DeserializeObject<Layout>(System.IO.File.ReadAllText(file));
                    backup.Coordinates = Enumerable.Reverse(backup.Coordinates).ToArray();
                    System.IO.File.WriteAllText(file, JsonConvert.SerializeObject(backup));
                    var seen = new List<string>();
                    using (new Answers(File(file, "Open"), Message(seen))) Field<RadMenuItem>(form, "mnuRestoreLayout").PerformClick();
                    Assert.True(TestSettings.PumpUntil(() => cloud.Output.Contains("upload:")));
                    // A fresh object reloaded from the web API makes the comparison use what the
                    // cloud stored, not the in-memory copy.
                    TwinklyObject.MainObject = new TwinklyObject();
                    Assert.True(TwinklyWebApi.OwnedProducts.PopulateFromWebApi());
                    Assert.Equal(backup.Coordinates.Select(c => (c.X, c.Y, c.Z)), share("Tree_A"));
                    Assert.Equal(treeB, share("Tree_B"));
                    Assert.StartsWith("Upload to Twinkly successful.", Assert.Single(seen));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                    Stop(form);
                }
            }
        }
    }
}
