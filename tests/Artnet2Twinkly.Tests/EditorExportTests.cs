/*
 * Tests the layout editor and the export window against devices answered by StandIn.Devices. LogIn
 * resets the settings, logs into a device and records it as string 1. OpenEditor or Export then
 * shows the window, and private handlers and controls are driven through reflection.
 * AnsweringDialogs presses a button while a timer closes or answers message boxes, fills input
 * boxes and feeds file names to file dialogs. The checks read back what reached the device
 * (uploaded layouts, live frames), what was saved (submodels) and what was written (model files
 * and their test figures).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

namespace Artnet2Twinkly.Tests
{
    // Job 8: the layout editor (frmEditLayout) and the model export (frmExport), against the device stand-in.
    public class EditorExportTests
    {
        /// <summary>
        /// Every reflective lookup in this class uses these flags, which cover all instance members
        /// whether public or not.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static EditorExportTests()
        {
            // the README's start command puts stubs/browser (explorer.exe, which shows the folder an export went to) on PATH
            string browser = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "../../../../../stubs/browser"));
            Environment.SetEnvironmentVariable("PATH", browser + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>
        /// This walks up the base types, because GetField does not return private fields declared
        /// on a base class; the file dialogs' form and button fields are found this way. An unknown
        /// name ends in a NullReferenceException once BaseType runs out.
        /// </summary>
        private static T Field<T>(object o, string name)
        {
            Type type = o.GetType();
            while (type.GetField(name, Any) == null)
                type = type.BaseType;
            return (T)type.GetField(name, Any).GetValue(o);
        }

        /// <summary>
        /// Invokes a private handler by name, as its control would. The name must not be
        /// overloaded, or GetMethod throws AmbiguousMatchException.
        /// </summary>
        private static void Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);

        // Mono's WinForms context posts to the thread that first made it, and xunit may run this test on another thread,
        // so the program's awaits resume on the thread pool here.
        private static void NoUiContext() => System.Threading.SynchronizationContext.SetSynchronizationContext(null);

        /// <summary>
        /// Pumps messages until the task finishes, so that continuations posted to the UI loop can
        /// run, then returns the result.
        /// </summary>
        private static T Wait<T>(Task<T> task)
        {
            Assert.True(TestSettings.PumpUntil(() => task.IsCompleted));
            return task.Result;
        }

        // A fresh settings folder and the device logged into as the program does; the string is known to AllStrings.
        private static StringInfo LogIn(string ip, string name)
        {
            // Key 1 in AllStrings is the entry the name-based Export helper reads the MAC address
            // from.
            NoUiContext();
            TestSettings.NewSettingsFolder();
            DBFunctions.Initialize();
            AllStrings.stringInfo.Clear();
            StringInfo si = Wait(Connection.Login(ip));
            DBFunctions.AddOrUpdate(new SavedStringInfo { StringName = name, IPAddress = ip, MacAddress = si.Gestalt.MacAddress, StartChannel = 1 });
            AllStrings.stringInfo[1] = si;
            return si;
        }

        private static frmEditLayout OpenEditor(StringInfo si, string name, LEDString part = null)
        {
            // The tree node carries the device's MAC address and, when one string of a
            // multi-string device is edited, that string's LEDString; the tests pass null for the
            // whole device.
            var node = new frmInterface.MyTreeNode(name) { Name = name, MacAddress = si.Gestalt.MacAddress, LEDString = part };
            var form = new frmEditLayout(si, node, name, 1, 1);
            form.Show();
            TestSettings.PumpUntil(() => false, 500); // lets the form take its size (the editor rescales on Resize)
            // Creating a form can install a WinForms synchronization context on this thread, so it
            // is cleared again after Show.
            NoUiContext();
            return form;
        }

        // Runs act while a timer answers the modal dialogs it opens: message boxes are closed (their texts are returned),
        // or with typed given answered Yes and an input box gets typed and OK; the given file dialog gets the next file name and Save.
        private static List<string> AnsweringDialogs(Action act, FileDialog fileDialog = null, string typed = null, params string[] fileNames)
        {
            var texts = new List<string>();
            // File names are handed out in order, one per file dialog answered.
            var names = new Queue<string>(fileNames);
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // With no typed text, message boxes are closed; with typed text they are
                    // answered Yes, as the import offset question needs.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        texts.Add(Field<string>(f, "msgbox_text"));
                        if (typed == null) f.Close(); else f.DialogResult = DialogResult.Yes;
                    }
                    // An input box is a form of exactly the Form type with a single TextBox. It
                    // gets the typed text and closes with OK, and nothing is done when typed is
                    // null.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => typed != null && f.Visible && f.GetType() == typeof(Form)).ToArray())
                    {
                        f.Controls.OfType<TextBox>().Single().Text = typed;
                        f.DialogResult = DialogResult.OK;
                    }
                    // The next queued name is typed into the file name box and the open/save
                    // button pressed only while the dialog's private form is showing and FileName
                    // is not yet a full path.
                    if (fileDialog != null && names.Count > 0 && Field<Form>(fileDialog, "form").Visible && !Path.IsPathRooted(fileDialog.FileName))
                    {
                        Field<ComboBox>(fileDialog, "fileNameComboBox").Text = names.Dequeue();
                        Field<Button>(fileDialog, "openSaveButton").PerformClick();
                    }
                };
                timer.Start();
                act();
            }
            return texts;
        }

        [Fact]
        public void EditorMoveUndoRedoCommitAndUploadChangeTheDeviceLayout()
        {
            // Tree has 20 LEDs with a 3d layout; before keeps the device's coordinates to compare
            // with after the upload.
            using (StandIn.Devices("127.0.0.50,name=Tree,leds=20,layout=3d"))
            {
                StringInfo si = LogIn("127.0.0.50", "Tree");
                var before = si.Layout.Coordinates.Select(c => new { c.X, c.Y, c.Z }).ToArray();
                var form = OpenEditor(si, "Tree");
                try
                {
                    Func<List<EditCoordinate>> leds = () => Field<List<EditCoordinate>>(form, "_previewLedCoords");
                    // Both selectors point at LED 5, which is index 4 counted from 0: the typed
                    // range and the light index.
                    Field<RadMultiColumnComboBox>(form, "cbSubModels").Text = "5"; // typed range selects LED 5
                    Field<RadSpinEditor>(form, "numLightIndex").Value = 5;
                    Assert.Equal(new[] { 4 }, leds().Where(c => c.Selected).Select(c => c.Index));
                    var led = leds()[4];
                    float x0 = led.X, y0 = led.Y;
                    // The press lands 2 pixels inside the light so that it is picked. The drag
                    // then moves 60 pixels up the screen, where Y grows downward, so the preview Y
                    // falls by more than 50.
                    int px = (int)led.X + 2, py = (int)led.Y + 2;
                    Call(form, "pbLayoutPreview_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, px, py, 0));
                    Call(form, "pbLayoutPreview_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 1, px, py - 60, 0));
                    Call(form, "pbLayoutPreview_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, px, py - 60, 0));
                    float moved = leds()[4].Y;
                    Assert.True(moved < y0 - 50);

                    // Undo (Ctrl+Z) is pressed until LED 5 is back at y0, at most three times;
                    // redo (Ctrl+Shift+Z) is pressed at most four times, until it is back at the
                    // moved position.
                    Func<float> y = () => leds()[4].Y;
                    for (int i = 0; i < 3 && Math.Abs(y() - y0) > 0.01; i++) // the first press after an edit reloads the edit itself
                        Call(form, "frmEditLayout_KeyDown", null, new KeyEventArgs(Keys.Control | Keys.Z));
                    Assert.InRange(y() - y0, -0.01, 0.01);
                    for (int i = 0; i < 4 && Math.Abs(y() - moved) > 0.01; i++)
                        Call(form, "frmEditLayout_KeyDown", null, new KeyEventArgs(Keys.Control | Keys.Shift | Keys.Z));
                    Assert.InRange(y() - moved, -0.01, 0.01);

                    // Commit, then upload. After the window is closed, a fresh login reads the
                    // layout back from the device.
                    Field<RadButton>(form, "btnCommitChanges").PerformClick();
                    NoUiContext();
                    Assert.True(Wait(Connection.SendLayoutToString(si)));
                }
                finally
                {
                    form.Close();
                }

                var after = Wait(Connection.Login("127.0.0.50")).Layout.Coordinates;
                // The drag up the screen shows on the device as a larger Y for LED 5, by more than
                // 0.1. Every other light keeps X and Y within 0.02.
                Assert.True(after[4].Y > before[4].Y + 0.1);
                for (int i = 0; i < after.Length; i++)
                {
                    Assert.InRange(after[i].Z - before[i].Z, -0.02, 0.02); // Commit inverts the mapped Z = (1 - z) * 160
                    if (i != 4)
                        Assert.InRange(Math.Abs(after[i].X - before[i].X) + Math.Abs(after[i].Y - before[i].Y), 0, 0.02);
                }
            }
        }

        [Fact]
        public void RotatingTurnsTheLayoutAboutItsCentre()
        {
            // Bar has 5 LEDs in a linear layout.
            using (StandIn.Devices("127.0.0.55,name=Bar,leds=5,layout=linear"))
            {
                var form = OpenEditor(LogIn("127.0.0.55", "Bar"), "Bar");
                try
                {
                    Func<List<EditCoordinate>> leds = () => Field<List<EditCoordinate>>(form, "_previewLedCoords");
                    // a row one deep and one high, turned about its centre (left/right, then clockwise): its middle stays put
                    foreach (string button in new[] { "btnRotateRight", "btnRotateClockwise" })
                    {
                        // middle gives the average X, Y and Z of the lights, then their spread in
                        // X.
                        Func<float[]> middle = () => new[] { leds().Average(c => c.X), leds().Average(c => c.Y), leds().Average(c => c.Z), leds().Max(c => c.X) - leds().Min(c => c.X) };
                        var before = middle();
                        // The rotate button turns the layout while it is held. 300 ms of pumping
                        // between mouse down and mouse up gives it time to turn.
                        Call(form, button + "_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                        TestSettings.PumpUntil(() => false, 300);
                        Call(form, button + "_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                        var after = middle();
                        Assert.True(after[3] < before[3] - 1, button); // it turned
                        // The centre moves less than 1 in X, Y and Z together, while the X spread
                        // has shrunk by more than 1.
                        Assert.True(Math.Abs(after[0] - before[0]) + Math.Abs(after[1] - before[1]) + Math.Abs(after[2] - before[2]) < 1, button);
                    }
                }
                finally
                {
                    AnsweringDialogs(form.Close); // its edits are not committed
                }
            }
        }

        [Fact]
        public void ASmallerModelImportsAtAnOffsetOntoTheSecondString()
        {
            using (StandIn.Devices("127.0.0.57,name=Duo,leds=10,strings=2,layout=2d"))
            {
                StringInfo si = LogIn("127.0.0.57", "Duo");
                var form = OpenEditor(si, "Duo", si.Config.Strings[1]); // LEDs 6-10
                // A 2 by 1 custom model whose two cells hold lights 1 and 2, written to the
                // settings folder and given to the load dialog.
                string file = Path.Combine(DBFunctions.GetPath(), "Pair.xmodel");
                File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<custommodel name=\"Pair\" parm1=\"2\" parm2=\"1\" CustomModel=\"1,2\" />");
                try
                {
                    // two lights at offset 2 of the string: LEDs 8 and 9 (indexes 7 and 8) take the model's two cells
                    var texts = AnsweringDialogs(Field<RadMenuButtonItem>(form, "btnImportAll").PerformClick, Field<FileDialog>(form, "dlgLoadFile"), "2", file);
                    // The model has 2 lights and the string has 5, so the offset question appears
                    // once. It is answered Yes, and 2 is typed into the input box.
                    Assert.Equal(new[] { "The xmodel pixel count is smaller than the string length.  Do you wish to import it at an offset location?" }, texts);
                    var imported = Field<List<EditCoordinate>>(form, "_previewLedCoords").Where(c => c.Selected);
                    Assert.Equal(new[] { 7, 8 }, imported.Select(c => c.Index));
                    // The two model cells land at X 0 and X 160, the model's two columns.
                    Assert.Equal(new[] { 0f, 160f }, imported.Select(c => c.X));
                }
                finally
                {
                    AnsweringDialogs(form.Close); // its edits are not committed
                }
            }
        }

        [Fact]
        public void SubmodelIsSavedKeptOnDiskChosenAndDeleted()
        {
            using (StandIn.Devices("127.0.0.51,name=Wall,leds=10,layout=2d"))
            {
                StringInfo si = LogIn("127.0.0.51", "Wall");
                var form = OpenEditor(si, "Wall");
                // Range 2-4,7 is saved as submodel Top, and the only message confirms it.
                var texts = AnsweringDialogs(() =>
                {
                    Field<RadMultiColumnComboBox>(form, "cbSubModels").Text = "2-4,7";
                    Field<RadTextBox>(form, "txtSubmodelName").Text = "Top";
                    Field<RadButton>(form, "btnSaveSubmodel").PerformClick();
                });
                form.Close();
                Assert.Equal(new[] { "Submodel Top Successfully saved or overwritten." }, texts);

                DBFunctions.Initialize(); // as at the next start
                form = OpenEditor(si, "Wall");
                var combo = Field<RadMultiColumnComboBox>(form, "cbSubModels");
                // Choosing the first saved submodel fills both its name and its range back in.
                combo.SelectedIndex = 0;
                Assert.Equal("Top", Field<RadTextBox>(form, "txtSubmodelName").Text);
                Assert.Equal("2-4,7", form.getSelectedRange());
                texts = AnsweringDialogs(() => Field<RadButton>(form, "btnDeleteSubmodel").PerformClick());
                form.Close();
                Assert.Equal(new[] { "Submodel Top Successfully removed." }, texts);
                // Deleting empties both the in-memory list and the JSON file on disk.
                Assert.Empty(DBFunctions.SubmodelValues);
                Assert.Equal("[]", File.ReadAllText(Path.Combine(DBFunctions.GetPath(), "SubmodelValuesList.json")).Trim());
            }
        }

        [Fact]
        public void LiveOutputLightsTheSelectedLedsOnTheDevice()
        {
            using (var device = StandIn.Devices("127.0.0.52,name=Wall,leds=10,layout=2d"))
            {
                StringInfo si = LogIn("127.0.0.52", "Wall");
                var form = OpenEditor(si, "Wall");
                try
                {
                    // LEDs 2 and 3 are selected, then live output is turned on. The frame's 30
                    // bytes are 10 LEDs × 3 bytes in one fragment. PumpUntil waits for that line
                    // and shows the device log on failure.
                    Field<RadMultiColumnComboBox>(form, "cbSubModels").Text = "2-3";
                    Field<RadCheckBox>(form, "chkLiveOutput").Checked = true;
                    // LED 1 is the current light (yellow), 2 and 3 are selected (white), the rest are off.
                    Assert.True(TestSettings.PumpUntil(() => Regex.IsMatch(device.Output, @"127\.0\.0\.52 rt v3 frag=0 bytes=30 first=ffff00 ffffff ffffff 000000 \.\.\. from")), device.Output);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        // Opens the export window for the string, sets the type and options, and presses Export (or Test) answering its file dialogs.
        private static frmExport Export(string name, string type, Action<frmExport> options, bool testOnly, params string[] files) =>
            Export(new frmInterface.MyTreeNode(name) { Name = name, MacAddress = AllStrings.stringInfo[1].Gestalt.MacAddress }, type, options, testOnly, files);

        /// <summary>
        /// Shows frmExport for node, picks the export type in its drop-down, applies options, and
        /// presses Test or Export while the file dialog gets files in order. The window is returned
        /// still open so its test figures can be read, and the caller closes it.
        /// </summary>
        private static frmExport Export(frmInterface.MyTreeNode node, string type, Action<frmExport> options, bool testOnly, params string[] files)
        {
            var form = new frmExport(node, node.Name);
            form.Show();
            Field<RadDropDownList>(form, "ddlExportType").Text = type;
            options?.Invoke(form);
            AnsweringDialogs(() => Field<RadButton>(form, testOnly ? "btnTest" : "btnExport").PerformClick(), Field<FileDialog>(form, "dlgExportFile"), null, files);
            return form;
        }

        private static string ExportFile(string name, string type, string extension)
        {
            // The export goes into the settings folder. The text comes back with \r\n turned into
            // \n, so expectations can be written one way.
            string file = Path.Combine(DBFunctions.GetPath(), name + extension);
            File.Delete(file); // no overwrite question
            Export(name, type, null, false, file).Close();
            return File.ReadAllText(file).Replace("\r\n", "\n");
        }

        [Fact]
        public void EachExportTypeWritesItsModelFileFromTheLayout()
        {
            using (StandIn.Devices("127.0.0.53,name=Bar,leds=5,layout=linear"))
            {
                StringInfo si = LogIn("127.0.0.53", "Bar");
                // A saved submodel Left over LEDs 1-2 of model Bar, which the xLights export
                // writes as a subModel line.
                DBFunctions.SubmodelValues.Add(new SubmodelValues { ModelName = "Bar", SubmodelName = "Left", Selection = "1-2" });
                // x = -1, -0.5, 0, 0.5, 1 at one height: one row of 5 cells, LEDs numbered from 1.
                string xlights = ExportFile("Bar", EXPORT_TYPE.XLIGHTS, ".xmodel");
                Assert.Contains("<custommodel name=\"Bar\" parm1=\"5\" parm2=\"1\" Depth=\"1\" StringType=\"RGB Nodes\"", xlights);
                Assert.Contains("CustomModel=\"1,2,3,4,5;\n\" SourceVersion=\"2021.40\" >", xlights);
                Assert.Contains("<subModel name=\"Left\" layout=\"\" type=\"ranges\" bufferstyle=\"Default\" line0 = \"1-2\">", xlights);
                // MagicQ gets the bare grid as CSV: one row, 1 to 5.
                Assert.Equal("1,2,3,4,5\n", ExportFile("Bar", EXPORT_TYPE.MAGICQ, ".csv"));
                string lor = ExportFile("Bar", EXPORT_TYPE.LIGHTORAMA, ".lpeprop");
                Assert.Contains("ChannelGrid=\"Regular,1,1,15,0,\"", lor); // saved start channel 1, 5 RGB LEDs
                Assert.Contains("CustomWidth=\"5\" CustomHeight=\"1\" CellSize=\"0\" CustomGrid=\"1,2,3,4,5;\n\"", lor);
                DBFunctions.AddOrUpdate(new SavedStringInfo { StringName = "Bar", IPAddress = "127.0.0.53", MacAddress = si.Gestalt.MacAddress, StartChannel = 496 }); // 496-510: a universe's last channel
                Assert.Contains("ChannelGrid=\"Regular,1,496,510,", ExportFile("Bar", EXPORT_TYPE.LIGHTORAMA, ".lpeprop"));

                // WLED: rows at two heights with empty cells between; a JSON ledmap numbering LEDs from 0, -1 where there is none
                si.Layout.Coordinates = new[] { 0.5f, 0, 0.5f, 0, 0.5f }.Select((y, i) => new Coordinate { X = i / 2f - 1, Y = y }).ToArray();
                // The ledmap lists the five LED numbers 0-4 once each and -1 for every empty cell,
                // with width × height entries in all.
                var wled = Newtonsoft.Json.Linq.JObject.Parse(ExportFile("Bar", EXPORT_TYPE.WLED, ".json"));
                var map = wled["map"].Select(v => (int)v).ToArray();
                Assert.Equal(Enumerable.Range(0, 5), map.Where(v => v != -1).OrderBy(v => v));
                Assert.Equal(map.Length, (int)wled["width"] * (int)wled["height"]);
                Assert.Contains(-1, map);
            }
        }

        [Fact]
        public void ThreeDLayoutsExportInZLayersUnlessForced2dAndChunksAreNumberedFromOne()
        {
            using (StandIn.Devices("127.0.0.54,name=Tree,leds=800,layout=3d"))
            {
                LogIn("127.0.0.54", "Tree");
                Func<frmExport, string> info = f => Field<RadTextBox>(f, "txtExportTestInfo").Text;
                // Test runs write no file and only fill txtExportTestInfo. The 3d layout gives 8 Z
                // layers, and forcing 2d gives 1.
                var form = Export("Tree", EXPORT_TYPE.XLIGHTS, null, true);
                Assert.Contains("Z-layers:8", info(form));
                form.Close();
                form = Export("Tree", EXPORT_TYPE.XLIGHTS, f => Field<RadCheckBox>(f, "chkForce2d").Checked = true, true);
                Assert.Contains("Z-layers:1", info(form));
                form.Close();

                // With splitting at 750 pixels, the export asks for two files, which get Tree1 and
                // Tree2 in turn.
                string[] files = { Path.Combine(DBFunctions.GetPath(), "Tree1.xmodel"), Path.Combine(DBFunctions.GetPath(), "Tree2.xmodel") };
                Export("Tree", EXPORT_TYPE.XLIGHTS, f =>
                {
                    Field<RadCheckBox>(f, "chkSplitHugeModels").Checked = true;
                    Field<RadSpinEditor>(f, "numMaxPixelsPerChunk").Value = 750;
                }, false, files).Close();
                // Each CustomModel is split on commas, semicolons, pipes and white space; empty
                // cells are dropped and the rest are sorted.
                var cells = files.Select(f => Regex.Match(File.ReadAllText(f), "CustomModel=\"([^\"]*)\"").Groups[1].Value)
                    .Select(m => Regex.Split(m, "[,;|\\s]+").Where(c => c != "").Select(int.Parse).OrderBy(c => c).ToArray()).ToArray();
                Assert.Equal(Enumerable.Range(1, 750), cells[0]); // 800 LEDs in chunks of 750
                Assert.Equal(Enumerable.Range(1, 50), cells[1]);
            }
        }

        [Fact]
        public void TheSecondStringOfADeviceExportsItsOwnLedsWholeOrSplit()
        {
            using (StandIn.Devices("127.0.0.56,name=Duo,leds=10,strings=2,layout=2d"))
            {
                StringInfo si = LogIn("127.0.0.56", "Duo");
                // LEDs 1-5 in a row, 6-10 in a column: the second string is a model 1 wide and 5 high
                si.Layout.Coordinates = Enumerable.Range(0, 10).Select(i => i < 5 ? new Coordinate { X = i / 2f - 1, Y = 0.5f } : new Coordinate { X = 0.5f, Y = (i - 5) / 2f - 1 }).ToArray();
                var node = new frmInterface.MyTreeNode("Duo") { Name = "Duo", MacAddress = si.Gestalt.MacAddress, LEDString = si.Config.Strings[1] };
                string[] files = { Path.Combine(DBFunctions.GetPath(), "Duo.xmodel"), Path.Combine(DBFunctions.GetPath(), "Duo1.xmodel") };
                // Exported whole, the second string is 1 wide and 5 high. With splitting turned
                // on, the file written is identical to the whole export.
                Export(node, EXPORT_TYPE.XLIGHTS, null, false, files[0]).Close();
                Export(node, EXPORT_TYPE.XLIGHTS, f => Field<RadCheckBox>(f, "chkSplitHugeModels").Checked = true, false, files[1]).Close();
                Assert.Contains("parm1=\"1\" parm2=\"5\"", File.ReadAllText(files[0]));
                Assert.Equal(File.ReadAllText(files[0]), File.ReadAllText(files[1]));

                // a group with no installation behind it (logged out) opens, with nothing to export
                Export(new frmInterface.MyTreeNode("Home") { Name = "Home", DeviceType = frmInterface.DeviceType.Group }, EXPORT_TYPE.XLIGHTS, null, true).Close();
            }
        }

        [Fact]
        public void LightsThatCollideTakeAFreeNeighbourCellOrCountAsWouldntFit()
        {
            using (StandIn.Devices("127.0.0.53,name=Bar,leds=7,layout=linear"))
            {
                StringInfo si = LogIn("127.0.0.53", "Bar");
                // Two lights 1 apart and five on one spot between them: three of the five find a free neighbour cell, two do not.
                si.Layout.Coordinates = new[] { -1f, 1f, 0, 0, 0, 0, 0 }.Select(x => new Coordinate { X = x, Y = 0.5f }).ToArray();
                // A MagicQ test run with 7 lights, two of them at the ends and five on one spot.
                var form = Export("Bar", EXPORT_TYPE.MAGICQ, null, true);
                Assert.Contains("Wouldn't Fit:2", Field<RadTextBox>(form, "txtExportTestInfo").Text);
                // Settings detect: two z-layers fit all five in the same 3x2 cells, but that is twice the volume, so it keeps one layer
                Field<RadButton>(form, "btnSettingsDetect").PerformClick();
                Assert.Contains("Z-layers:1", Field<RadTextBox>(form, "txtExportTestInfo").Text);
                form.Close();
            }
        }
    }
}
