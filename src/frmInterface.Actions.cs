/*
 * Carries out the form's button and menu actions on the device, grid or group picked in the tree:
 * toggling real-time test mode, overriding a device's LED count, backing up and restoring layouts,
 * and guarding node changes against unsaved channel edits. Most handlers start from _selectedNode,
 * resolve it to a StringInfo in AllStrings.stringInfo by MAC address or name, and then call
 * Connection, TwinklyObject, ConfigV2API or the device's SetMode. Form fields carry state between
 * handlers: _skipChangeEvent swallows one toggle event, and _stealNextDevice with _groupToAddTo
 * hold a pending group merge. AutoSetAllChannels drives the same editor controls a user would,
 * selecting each node and then calling btnSaveChannel_Click.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Image = System.Drawing.Image;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace Artnet2Twinkly
{
    public partial class frmInterface : RadForm
    {
        public async void btnTest_Click(object sender, EventArgs e) {
            if (_selectedNode == null) {
                MessageBox.Show("Nothing selected.");
                return;
            }

            string name = GetSelectedNodeName(true);
            bool isGroup = _selectedNode.DeviceType == DeviceType.Group;

            StringInfo singleStringInfo;
            if (isGroup)
            {
                // A group node is addressed by name alone, and each member string found by
                // GetStringsInGroup has its frame cleared.
                singleStringInfo = new StringInfo { Gestalt = new Gestalt { DeviceName = name } };
                var groupedStrings = GetStringsInGroup(name);
                foreach (var device in groupedStrings) {
                    device.Frame.ClearFrameBytes();
                }
            }
            else {
                // The MAC address comes from the node itself, or else from its parent node. If
                // neither has one, the lookup falls back to matching the device name.
                string macAddress = null;
                if (_selectedNode.MacAddress != null) {
                    macAddress = _selectedNode.MacAddress;
                } else if (_selectedNode.Parent != null) {
                    macAddress = ((MyTreeNode)_selectedNode.Parent).MacAddress;
                }

                if (macAddress != null) {
                    singleStringInfo = AllStrings.stringInfo.Where(x => (x.Value?.Gestalt?.MacAddress == macAddress)).Select(x => x.Value)
                        .FirstOrDefault();
                } else {
                    singleStringInfo = AllStrings.stringInfo.Where(x => (x.Value?.Gestalt?.DeviceName == name)).Select(x => x.Value).FirstOrDefault();
                }

                if (singleStringInfo != null) {
                    //string not of type group, but may still be in a group
                    if (singleStringInfo.LedMovieConfig.Sync.InAGroup()) {
                        var groupKey = singleStringInfo.LedMovieConfig.Sync.GetGroupKey();
                        var groupedStrings = AllStrings.stringInfo
                            .Where(x => x.Value?.LedMovieConfig?.Sync?.GetGroupKey() == groupKey)
                            .Select(x => x.Value).ToArray();

                        //clear frame data on all devices in group
                        foreach (var device in groupedStrings) {
                            device.Frame.ClearFrameBytes();
                        }

                        singleStringInfo = new StringInfo { Gestalt = new Gestalt { DeviceName = groupKey } };
                    }
                    else {
                        singleStringInfo.Frame.ClearFrameBytes();
                    }
                }
            }

            if (singleStringInfo != null) {
                // The mode is entered only when neither test mode nor streaming is active. In
                // every other case this branch switches test mode off, including when streaming is
                // on but test mode was never entered.
                if (!Program.GetTestMode() && !_streaming) {
                    Program.SetTestMode(true);
                    // The current button color is saved so the exit branch can restore it.
                    storedTestButtonColor = btnStringTest.BackColor;
                    btnStringTest.BackColor = Color.Orange;

                    await singleStringInfo.SetMode("rt", true);
                }
                else {
                    Program.SetTestMode(false);
                    btnStringTest.BackColor = storedTestButtonColor;
                    // When the fallback setting is "Previous", the device goes back to its own
                    // DefaultMode. Otherwise the setting value itself is passed as the mode name.
                    var defaultMode = DBFunctions.SettingValues.DefaultFallbackMode;
                    if (defaultMode == "Previous") {
                        await singleStringInfo.SetMode(singleStringInfo.DefaultMode, true);
                    }
                    else {
                        await singleStringInfo.SetMode(defaultMode, true);
                    }
                }

                // Editing and streaming buttons are hidden for as long as test mode is on, and the
                // streaming flag in Program follows the same test-mode value.
                var testMode = Program.GetTestMode();
                btnEditLayout.Visible = !testMode;
                btnAddDevice.Visible = !testMode;
                btnBulkControl.Visible = !testMode;
                btnRemove.Visible = !testMode;
                btnStream.Visible = !testMode;

                Program.SetEnableStreaming(testMode);
            }
            else {
                MessageBox.Show("Device not found.  It may be offline.");
            }
        }

        /// <summary>
        /// Opens the brightness dialog for the selected device's MAC address. The form is disposed
        /// explicitly, because a form shown with ShowDialog is not disposed when it closes.
        /// </summary>
        private void mnuBrightness_Click(object sender, EventArgs e)
        {
            var macAddress = GetSelectedNodeMacAddress(true);
            frmBrightness frm = new frmBrightness(macAddress);
            var dr = frm.ShowDialog();
            frm.Dispose();
        }

        /// <summary>
        /// Overrides the LED count stored on the device. On success the application always
        /// restarts, whichever message is shown first.
        /// </summary>
        private async void btnHack_Click(object sender, EventArgs e)
        {
            var macAddress = GetSelectedNodeMacAddress(true);
            var stringInfo = AllStrings.stringInfo.Where(x => (x.Value?.Gestalt.MacAddress == macAddress)).Select(x => x.Value)
                .FirstOrDefault();

            if (stringInfo == null)
            {
                MessageBox.Show("Uknown error:  String wasn't found?");
                return;
            }

            var isTreeTopper = TwinklyWebApi.IsTreeTopper(stringInfo.Gestalt.ProductCode);
            // Tree toppers accept at most 125 LEDs and other devices 500. For example, 300 is
            // accepted on a normal string but rejected on a topper.
            var maxLen = isTreeTopper ? 125 : 500;


            string input = Microsoft.VisualBasic.Interaction.InputBox("This device is currently set to a length of " + stringInfo.Gestalt.NumberOfLeds + ".  You can manually override a device's length with a value between 1 and 500.  This is useful for putting pixels on some devices or disabling unused lights at the end of others.  Note:  If you are mapped, you will need to remap.  Additionally, some devices such as topper have shorter allowed edits.", "Hack Twinkly string Length", stringInfo.Gestalt.NumberOfLeds.ToString(), 0, 0);
            // Interaction.InputBox returns an empty string when the user cancels, so nothing
            // happens in that case.
            if (input != "")
            {
                var successfulParse = Int32.TryParse(input, out int count);

                // Non-numeric input, zero, negatives and values above maxLen are all rejected
                // before any call to the device.
                if (!successfulParse || (count <= 0 || (count > maxLen)))
                {
                    MessageBox.Show("Illegal value entered");
                    return;
                }

                bool success = await Connection.SetLedCount(stringInfo, count);
                if (success)
                {
                    // When logged in, the new count is also written into the local Gestalt before
                    // uploading the layout, so the upload carries the new length.
                    if (Program.GetIsLoggedIn())
                    {
                        stringInfo.Gestalt.NumberOfLeds = count;
                        var result = await TwinklyObject.UploadLayout(stringInfo, true);
                        if (result)
                        {
                            MessageBox.Show("Update was successful.  To reflect the update in the twinkly app, please log out/in on android or force-close on ios.");
                        }
                        else
                        {
                            MessageBox.Show("Update on device was successful.  Web update failed.  To update in the Twinkly app, you must delete then re-add the device.  Artnet2Twinkly will now restart.");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Update was successful.  To update in the Twinkly app, you must delete then re-add the device.  Artnet2Twinkly will now restart.");
                    }

                    Application.Restart();
                }
                else
                {
                    MessageBox.Show("Sorry, but hack failed.");
                }
            }
        }

        /// <summary>
        /// The _skipChangeEvent flag is one-shot: the first toggle handler that sees it clears it
        /// and ignores that single event.
        /// </summary>
        private void chkEnableStream_ToggleStateChanged(object sender, StateChangedEventArgs args) {
            if (_skipChangeEvent) {
                _skipChangeEvent = false;
                return;
            }

            //handle odd states in designer
            if (chkEnableStream.CheckState == CheckState.Indeterminate) {
                // An Indeterminate state is forced to Unchecked. If this raises the event again,
                // the second pass finds Unchecked and does nothing more.
                chkEnableStream.CheckState = CheckState.Unchecked;
            }
        }

        private void chkEnableFrameLimiter_ToggleStateChanged(object sender, StateChangedEventArgs args) {
            if (_skipChangeEvent) {
                _skipChangeEvent = false;
                return;
            }

            //handle odd states in designer
            if (chkEnableFrameLimiter.CheckState == CheckState.Indeterminate) {
                chkEnableFrameLimiter.CheckState = CheckState.Unchecked;
            }

            // The FPS label is shown only while the frame limiter is checked.
            if (chkEnableFrameLimiter.CheckState == CheckState.Checked) {
                lblFPS.Visible = true;
            }
            else {
                lblFPS.Visible = false;
            }
        }

        /// <summary>
        /// Arms a pending merge after the user confirms. The flag, the up-arrow cursor and the
        /// remembered group name together mark that the next tree click should be absorbed into
        /// this group.
        /// </summary>
        private void btnAddToGroup_Click(object sender, EventArgs e) {
            var dr = MessageBox.Show("This will add the next string you click on in the treeview to this group, whether or not it is already in a group.", "Merge String Into Group", MessageBoxButtons.OKCancel);
            if (dr == DialogResult.OK)
            {
                _stealNextDevice = true;
                Cursor = Cursors.UpArrow;
                _groupToAddTo = GetSelectedNodeName(true);
            }
        }

        /// <summary>
        /// Looks up the selected string by MAC address and passes it to ConfigV2API.HackColor,
        /// stopping with a message if no string matches.
        /// </summary>
        private async void mnuSetProperties_Click(object sender, EventArgs e)
        {
            var macAddress = GetSelectedNodeMacAddress(true);
            var stringInfo = AllStrings.stringInfo.Where(x => (x.Value?.Gestalt.MacAddress == macAddress)).Select(x => x.Value)
                .FirstOrDefault();

            if (stringInfo == null)
            {
                MessageBox.Show("Uknown error:  String wasn't found?");
                return;
            }

            await ConfigV2API.HackColor(stringInfo);
        }

        /// <summary>
        /// Writes the selected node's layout to a JSON file. JsonConvert.SerializeObject without
        /// formatting produces a single line, which is the unit mnuRestoreLayout_Click reads back.
        /// </summary>
        private void mnuBackupLayout_Click(object sender, EventArgs e) {
            if (_selectedNode == null) {
                MessageBox.Show("Nothing selected.");
                return;
            }

            var sfd = new SaveFileDialog();

            bool isLoggedIn = Program.GetIsLoggedIn();

            var layout = new Layout();
            // A grid has no stored layout, so a flat 2d layout is built from the saved grid width
            // and height with aspect ratios of 1.0.
            if (_selectedNode != null && _selectedNode.DeviceType == DeviceType.Grid) {
                var grid = DBFunctions.GetSavedGridInfo(_selectedNode.Text);
                layout.Source = "2d";
                layout.AspectXY = "1.0";
                layout.AspectXZ = "1.0";
                layout.Code = 1000;
                layout.Coordinates = GridFunctions.GenerateCoordsArray(grid.Width, grid.Height);
            }
            else {
                var macAddress = GetSelectedNodeMacAddress(true);
                var stringInfo = AllStrings.stringInfo.Where(x => (x.Value?.Gestalt.MacAddress == macAddress))
                    .Select(x => x.Value)
                    .FirstOrDefault();
                // For a string, the local lookup is replaced by the cloud group lookup when logged
                // in. Either result being null stops the backup.
                if (_selectedNode.DeviceType == DeviceType.TwinklyString) {
                    if (isLoggedIn) {
                        stringInfo = TwinklyObject.GetStringInfoForGroupedDeviceByMacAddress(_selectedNode.MacAddress);
                    }

                    if (stringInfo == null) {
                        MessageBox.Show("Device not found");
                        return;
                    }

                    layout = stringInfo.Layout;
                }
                else if (_selectedNode.DeviceType == DeviceType.Group) {
                    var rootObject = TwinklyObject.GetMatchingRootObjectByName(_selectedNode.Text);
                    if (rootObject != null && isLoggedIn) {
                        layout = rootObject.layout.GetConvertedLayout(0, 0);
                    }
                    else {
                        MessageBox.Show("Groups cannot be backed up unless you are logged in.");
                        return;
                    }
                }
            }

            sfd.FileName = _selectedNode.Name;
            sfd.DefaultExt = ".json";
            sfd.Filter = "twinkly models|*.json";

            var dr = sfd.ShowDialog();
            if (dr == DialogResult.OK)
            {
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(layout);
                File.WriteAllText(sfd.FileName, json);
                Process.Start("explorer.exe", Path.GetDirectoryName(sfd.FileName)); // Mono cannot shell-open a folder; explorer.exe is what Windows opens it with
            }
        }

        /// <summary>
        /// Restores a layout from a file in which every non-blank line is parsed as a separate
        /// Layout and applied to the selected node. A failure on one line shows a message but does
        /// not stop the remaining lines.
        /// </summary>
        private async void mnuRestoreLayout_Click(object sender, EventArgs e) {
            OpenFileDialog dlgLoadFile = new OpenFileDialog(); // was dlgExportFile: the code below uses dlgLoadFile, a field nothing creates
            bool isLoggedIn = Program.GetIsLoggedIn();

            var justTheLayout = new Layout();

            dlgLoadFile.DefaultExt = ".xmodel";
            dlgLoadFile.Filter = "twinkly models|*.mbak;*.json";

            DialogResult dr = dlgLoadFile.ShowDialog();
            if (dr == DialogResult.OK)
            {
                try
                {
                    // The do-while loop ends when ReadLine returns null at end of file. Errors
                    // opening or reading the file fall to the outer catch.
                    using (StreamReader r = File.OpenText(dlgLoadFile.FileName))
                    {
                        string line;
                        do
                        {
                            line = r.ReadLine();
                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                try
                                {
                                    var tmpLayout = Newtonsoft.Json.JsonConvert.DeserializeObject<Layout>(line);
                                    // Mapped coordinates are recomputed after loading, since saved
                                    // files may lack them.
                                    tmpLayout.ComputeMappedCoordinates(false); //legacy file, need to recalculate these guys

                                    StringInfo singleStringInfo;
                                    if (_selectedNode.DeviceType == DeviceType.TwinklyString) {
                                        singleStringInfo = AllStrings.stringInfo
                                            .Where(x => (x.Value?.Gestalt?.MacAddress == _selectedNode.MacAddress) &&
                                                        !(string.IsNullOrEmpty(_selectedNode.MacAddress)))
                                            .Select(x => x.Value).FirstOrDefault();
                                        singleStringInfo.Layout = tmpLayout;

                                        // If the string is part of a cloud group, its coordinates
                                        // are also copied into the group's combined layout. The
                                        // copy goes at the FirstLedID offset of the string's part,
                                        // where part defaults to 0 when no device MAC matches.
                                        var rootObject = TwinklyObject.GetObjectContainingDevice(singleStringInfo.Gestalt.DeviceName,
                                            singleStringInfo.Gestalt.MacAddress);
                                        if (rootObject != null) {
                                            int part = rootObject.devices.FirstOrDefault(x => x.device.mac == singleStringInfo.Gestalt.MacAddress)?.part ?? 0;
                                            var groupStringInfo = rootObject.GetStringInfo();
                                            // For example, part 1 with FirstLedID 250 and Length
                                            // 250 copies the string's coordinates 0 to 249 into
                                            // group positions 250 to 499, and the group
                                            // coordinates are then recompressed.
                                            Array.Copy(singleStringInfo.Layout.Coordinates, 0, groupStringInfo.Layout.Coordinates,
                                                groupStringInfo.Config.Strings[part].FirstLedID, groupStringInfo.Config.Strings[part].Length);
                                            rootObject.layout.coords =
                                                TwinklyObject.Layout.GetCompressedCoords(groupStringInfo.Layout.Coordinates);
                                            // The aspect ratios are stored as strings in Layout
                                            // and are converted to doubles for the cloud layout.
                                            rootObject.layout.aspectXY = Convert.ToDouble(singleStringInfo.Layout.AspectXY);
                                            rootObject.layout.aspectXZ = Convert.ToDouble(singleStringInfo.Layout.AspectXZ);
                                        }

                                        await Connection.UploadLayoutChangesToCloudAndDevices(singleStringInfo);
                                    }
                                    else if (_selectedNode.DeviceType == DeviceType.Group) {
                                        // Group restore finds the root object by node Name and
                                        // assigns the whole file layout to it. Nothing is uploaded
                                        // when no root object matches.
                                        var rootObject = TwinklyObject.GetMatchingRootObjectByName(_selectedNode.Name);
                                        if (rootObject != null) {
                                            singleStringInfo = rootObject.GetStringInfo();

                                            //must come after getStringInfo
                                            singleStringInfo.Layout = tmpLayout;
                                            rootObject.layout.coords =
                                                TwinklyObject.Layout.GetCompressedCoords(singleStringInfo.Layout.Coordinates);
                                            rootObject.layout.aspectXY = Convert.ToDouble(singleStringInfo.Layout.AspectXY);
                                            rootObject.layout.aspectXZ = Convert.ToDouble(singleStringInfo.Layout.AspectXZ);
                                            await Connection.UploadLayoutChangesToCloudAndDevices(singleStringInfo);
                                        }
                                    }
                                }
                                catch
                                {
                                    MessageBox.Show("Unknown error while attempting to load saved layout.  Possibly corrupt save, or device is offline.");
                                }

                                // A redraw is requested after each non-blank line, whether or not
                                // applying it succeeded.
                                RequestRender();
                            }
                        } while (line != null);
                    }
                }
                catch
                {
                    MessageBox.Show("Unknown error.  Possibly corrupt or bad format file");
                }
            }

        }

        /// <summary>
        /// Vetoes the tree selection change only when CheckForEdits reports that the user chose
        /// Cancel.
        /// </summary>
        private void tvStrings_SelectedNodeChanging(object sender, RadTreeViewCancelEventArgs e) {
            if (!CheckForEdits()) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns false only when the user cancels the unsaved-edit prompt. Choosing Yes saves
        /// through btnSaveChannel_Click before returning true, and choosing No discards the edits
        /// and returns true.
        /// </summary>
        private bool CheckForEdits() {
            bool changed = false;
            if (_selectedNode != null) {
                // Deleted nodes, and grids with no saved record, pass without any prompt.
                if (_selectedNode.IsDeleted) {
                    return true;
                }
                else if (_selectedNode.DeviceType == DeviceType.Grid) {
                    var grid = DBFunctions.SavedGridInfos.Where(x => (x.GridName == _selectedNode.Name)).FirstOrDefault();
                    if (grid == null) {
                        return true;   //Refresh fixes this
                    }

                    // In channel mode the saved start channel is compared directly with the
                    // spinner. In universe mode it is split into universe and channel, and each
                    // part is compared with its own spinner. Grid height is checked against
                    // numAspectRatioXZ and width against numAspectRatioXY, truncated to int, with
                    // an empty value counting as 0.
                    if ((grid.StartChannel != numStartChannel.NullableValue) && !_universeMode ||
                        ((Program.GetUniverseNumFromChannelNum(grid.StartChannel).Universe !=
                          numStartUniverse.NullableValue) && _universeMode) ||
                        ((Program.GetUniverseNumFromChannelNum(grid.StartChannel).Channel !=
                          numStartChannel.NullableValue) && _universeMode) ||
                        (grid.Height != (int)numAspectRatioXZ.NullableValue.GetValueOrDefault()) ||
                        (grid.Width != (int)numAspectRatioXY.NullableValue.GetValueOrDefault()))
                    {
                        changed = true;
                    }
                }
                else if ((_selectedNode.DeviceType == DeviceType.TwinklyString) && !_selectedNode.IsDeleted) {
                    var stringInfo = DBFunctions.SavedStringInfos.Where(x => (x.MacAddress == _selectedNode.MacAddress)).FirstOrDefault();

                    // With no saved record, only a visible start channel above zero counts as an
                    // edit.
                    if (stringInfo == null) //must have failed after one of the dropdown changes...
                    {
                        if ((numStartChannel.NullableValue > 0) && (numStartChannel.Visible)) {
                            changed = true;
                        }
                    }
                        //now check values
                    else if (((numStartChannel.Visible) &&
                              ((stringInfo.StreamTo != (chkEnableStream.CheckState == CheckState.Checked)) ||
                               (Math.Round(stringInfo.XYAspectRatio, 2) != Math.Round(numAspectRatioXY.NullableValue.GetValueOrDefault(), 2)) ||
                               (Math.Round(stringInfo.XZAspectRatio, 2) != Math.Round(numAspectRatioXZ.NullableValue.GetValueOrDefault(), 2)) ||
                               ((stringInfo.StartChannel != numStartChannel.NullableValue) && (!_universeMode)) ||
                               ((Program.GetUniverseNumFromChannelNum(stringInfo.StartChannel).Universe !=
                                 numStartUniverse.NullableValue) && _universeMode) ||
                               ((Program.GetUniverseNumFromChannelNum(stringInfo.StartChannel).Channel !=
                                 numStartChannel.NullableValue) && _universeMode) ||
                               (stringInfo.DisableFrameLimiter != (chkEnableFrameLimiter.CheckState != CheckState.Checked)))) ||
                             ((stringInfo.TargetFramerate != numFPS.NullableValue) &&
                              (chkEnableFrameLimiter.CheckState == CheckState.Checked)))
                    {
                        changed = true;
                    }
                }

                if (changed == true) {
                    var dr = MessageBox.Show("Unsaved edit.  Save?", "Warning", MessageBoxButtons.YesNoCancel);
                    if (dr == DialogResult.Cancel) {
                        return false;
                    }
                    else if (dr == DialogResult.Yes) {
                        btnSaveChannel_Click(null, null);
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Assigns consecutive start channels to the top-level string and group nodes in tree
        /// order, beginning at channel 1, and saves each one. The inAutoSet flag stays true for the
        /// whole run and is reset on both success and failure.
        /// </summary>
        public async void AutoSetAllChannels() {
            try {
                inAutoSet = true;
                var nodes = tvStrings.Nodes;
                int nextStartchannel = 1;

                foreach (var node in nodes.Where(x => ((MyTreeNode)x).DeviceType == DeviceType.TwinklyString || ((MyTreeNode)x).DeviceType == DeviceType.Group)) {
                    var nextUniverseChannel = Program.GetUniverseNumFromChannelNum(nextStartchannel);
                    // Selecting the node loads it into the editor. The 200 ms pauses let the form
                    // react to the selection and to the new start values before the end fields are
                    // read.
                    node.Selected = true;
                    await Task.Delay(200);

                    // Nodes whose start channel spinner is hidden are skipped, so they take no
                    // channels.
                    if (numStartChannel.Visible) {
                        if (!_universeMode) {
                            numStartChannel.NullableValue = nextStartchannel;
                        }
                        else {
                            numStartUniverse.NullableValue = nextUniverseChannel.Universe;
                            numStartChannel.NullableValue = nextUniverseChannel.Channel;
                        }

                        await Task.Delay(200);
                        if (!_universeMode) {
                            // The next device starts one past this one's end. For example, if the
                            // end channel reads 150, the next start is 151. In universe mode the
                            // end universe and channel are first converted back to an absolute
                            // channel number.
                            nextStartchannel = int.Parse(txtEndChannel.Text) + 1;
                        }
                        else {
                            nextStartchannel = (Program.GetChannelNumFromUniverseAndChannel(int.Parse(txtEndUniverse.Text),
                                int.Parse(txtEndChannel.Text)) + 1).Value;
                        }

                        btnSaveChannel_Click(null, null);
                    }
                }

                inAutoSet = false;
                MessageBox.Show("Autoset complete.");
            }
            catch (Exception ex) {
                inAutoSet = false;
                MessageBox.Show("Failed.  See errorlog for details.");
                DBFunctions.AddErrorLogEntry("autoset channels", ex.Message);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer's components container is disposed only on an explicit Dispose, not
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
