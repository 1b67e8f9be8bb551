/*
 * Saves channel assignments for the selected tree node and keeps the start and end channel boxes
 * in step with it. A logged-in, non-DMX group is laid out as one contiguous block: its devices are
 * placed one after another from a single start channel. Other nodes are saved as single strings or
 * virtual grids. Start and end values pass through Program's universe/channel conversion whenever
 * _universeMode is on. The add-device handler routes the dialog's chosen button to a manual IP
 * login, an automatic search or adding grids.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.RadToastNotification;
using Application = System.Windows.Forms.Application;
using Color = System.Drawing.Color;

namespace Artnet2Twinkly
{
    public partial class frmInterface : Telerik.WinControls.UI.RadForm
    {
        /// <summary>
        /// Validates the form, then takes either the group branch, which writes one SavedStringInfo
        /// per member device, or the single-node branch, which writes a grid or a string record.
        /// Both branches refresh the tree text and the end-channel boxes.
        /// </summary>
        private void btnSaveChannel_Click(object sender, EventArgs e)
        {
            // High-contrast black and dark Office themes need white text, and every other theme
            // uses black. This colour resets nodes that were shown in a highlight colour before
            // they were saved.
            string themeName = ThemeResolutionService.ApplicationThemeName;
            bool isDmx = DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DMX;
            Color fontColor = (themeName == "HighContrastBlack" || themeName == "Office2019Dark") ? Color.White : Color.Black;

            if (_selectedNode == null)
            {
                MessageBox.Show("Nothing selected?","Group Save Error");
                return;
            }

            // An indeterminate checkbox means the group's members disagree, and that state can't
            // be written to every device, so the save is refused.
            if (chkEnableStream.CheckState == CheckState.Indeterminate || chkEnableFrameLimiter.CheckState == CheckState.Indeterminate)
            {
                MessageBox.Show("Fix Checkboxes.  Mixed saves are not allowed for groups.", "Group Save Error");
                return;
            }

            string stringName = GetSelectedNodeName(true);

            // The group branch runs only for a logged-in session and a Group node outside DMX
            // mode. DMX groups and all other nodes drop to the single-node branch below.
            if (Program.GetIsLoggedIn() && _selectedNode?.DeviceType == DeviceType.Group && !isDmx)
            {
                var matchingGroupResult = TwinklyObject.GetMatchingRootObjectByName(_selectedNode.Text);
                int? startChannel = null;

                if (!_universeMode)
                {
                    // In channel mode the box holds an absolute channel. In universe mode the
                    // universe and channel boxes are first combined into one absolute channel
                    // number.
                    startChannel = (int?)numStartChannel.NullableValue;
                }
                else
                {
                    startChannel = Program.GetChannelNumFromUniverseAndChannel((int?)numStartUniverse.NullableValue, (int?)numStartChannel.NullableValue);
                }
                var devices = matchingGroupResult.devices;

                // This check runs over every device before anything is saved. A group with one
                // unsaved device and no supplied start channel is rejected as a whole, not
                // half-written.
                foreach (var device in devices)
                {
                    var macAddress = device?.device?.mac;

                    var savedStringInfo = DBFunctions.GetSavedStringInfoByMacAddress(macAddress);

                    // New device is not in the correct spot.  We can't add a new device unless its slotted in first so the address gets locked in.
                    if (savedStringInfo?.StartChannel == null && startChannel == null)
                    {
                        MessageBox.Show("At least one device in the group is not saved yet.  You must supply a start channel if this is the case.  No changes were made.", "CRITICAL FAIL");
                        return;
                    }
                    
                }

                // Need to order these by the sequence they were setup in.  We'll order by name because that puts them 1,10,2,3,... I can live with that...
                if (DBFunctions.SettingValues.SetGroupChannelsAlphabetically)
                {
                    // The sort order sets which device gets the lowest channels. Sorting by name
                    // is textual, so "10" comes before "2", while part follows the group's own
                    // part numbering.
                    devices = devices?.OrderBy(x => x.device.name)?.ToArray();
                }
                else
                {
                    devices = devices?.OrderBy(x => x.part)?.ToArray();
                }

                foreach (var device in devices)
                {
                    var groupMacAddress = device?.device?.mac;
                    // Each LED takes 3 channels for RGB and 4 for an "RGBW" profile. For example,
                    // a 100-LED RGBW device takes 400 channels.
                    var channelCount = 3;
                    if (device?.device?.ledProfile == "RGBW")
                    {
                        channelCount = 4;
                    }

                    int? groupChannelsToIncrementBy;
                    if (DBFunctions.SettingValues.Protocol != (int)PROTOCOL_TYPE.DMX)
                    {
                        groupChannelsToIncrementBy = device?.device?.ledCount * channelCount;
                    }
                    else
                    {
                        groupChannelsToIncrementBy = 10;
                    }

                    // With no supplied start channel, each device keeps the start channel already
                    // saved for its MAC address. The group layout aspects are stored inverted, so
                    // an aspectXY of 2 becomes 0.5, and a missing value gives 1.
                    SavedStringInfo thisString = new SavedStringInfo()
                    {
                        StringName = device.device.name,
                        StartChannel = startChannel ?? DBFunctions.GetSavedStringInfoByMacAddress(groupMacAddress).StartChannel,
                        IPAddress = device.device?.ip,
                        XYAspectRatio = 1 / Convert.ToDecimal(matchingGroupResult?.layout?.aspectXY ?? 1),
                        XZAspectRatio = 1 / Convert.ToDecimal(matchingGroupResult?.layout?.aspectXZ ?? 1),
                        MacAddress = groupMacAddress
                    };
                    if (chkEnableStream.CheckState != CheckState.Indeterminate)
                    {
                        thisString.StreamTo = chkEnableStream.CheckState == CheckState.Checked;
                    }

                    if (chkEnableFrameLimiter.CheckState != CheckState.Indeterminate)
                    {
                        thisString.DisableFrameLimiter = chkEnableFrameLimiter.CheckState != CheckState.Checked;
                        thisString.TargetFramerate = (int?)numFPS.NullableValue;
                    }

                    // The record is keyed by its data, so calling this for an existing device
                    // overwrites its earlier saved channel settings.
                    DBFunctions.AddOrUpdate(thisString);

                    // Only the child node with the same MAC address gets its label redrawn.
                    // Devices with no matching child node are still saved.
                    var foundTreeNode = _selectedNode.Nodes.Where(x => ((MyTreeNode)x).MacAddress == groupMacAddress).FirstOrDefault();

                    if (foundTreeNode != null)
                    {
                        ((MyTreeNode)foundTreeNode).SetText();
                    }

                    // This chains the devices one after another. Start 1 with two 100-LED RGB
                    // devices gives starts of 1 and 301, and leaves 601. If startChannel is null,
                    // it stays null, because nullable addition yields null.
                    startChannel += groupChannelsToIncrementBy;
                }

                // We don't allow group modification.  So we need to make sure all the strings match the proper colors now.
                foreach (MyTreeNode childNode in _selectedNode.Nodes)
                {
                    if (childNode.IsFound)
                    {
                        childNode.ForeColor = fontColor;
                    }
                }

                // After the loop, startChannel sits one past the last used channel, so subtracting
                // 1 gives the block's end. In the example above that end is 600.
                if (!_universeMode)
                {
                    txtEndChannel.Text = (startChannel - 1).ToString();
                }
                else
                {
                    Program.UniverseAndChannel currentValues = Program.GetUniverseNumFromChannelNum(startChannel - 1);
                    txtEndUniverse.Text = currentValues?.Universe?.ToString() ?? "";
                    txtEndChannel.Text = currentValues?.Channel?.ToString() ?? "";
                }

                _selectedNode.SetText();
                tvStrings.Refresh();

                // Channel assignments changed, so the per-universe byte buffers are rebuilt from
                // the newly saved records.
                AllStrings.InitializeUniverseBytes();
                // During automatic setup the success popup is suppressed so a batch of saves runs
                // without prompts.
                if (inAutoSet == false)
                {
                    MessageBox.Show("All devices in the group were updated successfully.");
                }
            }
            else
            {
                // A start channel is always required. In universe mode a start universe is
                // required as well.
                if (numStartChannel.NullableValue != null && (!_universeMode && numStartChannel.NullableValue != null || _universeMode && numStartUniverse.NullableValue != null))
                {
                    // Virtual grids are stored as grid records, not string records. The two
                    // aspect-ratio boxes are read here as the grid's width and height, and
                    // XYAspectRatio is fixed at 1.
                    if (_selectedNode.Parent?.Name == "Virtual")
                    {
                        var existingItem = DBFunctions.GetSavedGridInfo(stringName);

                        if (!_universeMode)
                        {
                            existingItem.StartChannel = (int)numStartChannel.NullableValue;
                        }
                        else
                        {
                            existingItem.StartChannel = Program.GetChannelNumFromUniverseAndChannel((int)numStartUniverse.NullableValue, (int)numStartChannel.NullableValue).Value;
                        }

                        existingItem.XYAspectRatio = 1;
                        existingItem.Width = (int)numAspectRatioXY.Value;
                        existingItem.Height = (int)numAspectRatioXZ.Value;

                        DBFunctions.AddOrUpdate(DBFunctions.SavedGridInfos, existingItem);
                    }
                    else
                    {
                        // The device is looked up in order: as a member of a cloud group by MAC
                        // address, then among discovered strings by a non-empty MAC address, and
                        // finally by device name. The first match wins.
                        StringInfo foundInfo = null;

                        if (Program.GetIsLoggedIn())
                        {
                            foundInfo = TwinklyObject.GetStringInfoForGroupedDeviceByMacAddress(_selectedNode.MacAddress);
                        }

                        if (foundInfo == null)
                        {
                            foundInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt.MacAddress == GetSelectedNodeMacAddress(true) && !String.IsNullOrEmpty(x.Value?.Gestalt.MacAddress))?.Select(x => x.Value)?.FirstOrDefault();

                        }

                        if (foundInfo == null)
                        {
                            foundInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt.DeviceName == stringName)?.Select(x => x.Value)?.FirstOrDefault();
                        }


                        // If no lookup matches, nothing is saved for a string node, yet the
                        // end-channel box below is still refreshed.
                        if (foundInfo != null)
                        {
                            SavedStringInfo newSavedInfo = new SavedStringInfo() { StringName = stringName };

                            // The saved start channel is always absolute. For universe mode the
                            // two boxes are converted into one channel before storing.
                            newSavedInfo.StartChannel = !_universeMode
                                ? (int)numStartChannel.NullableValue
                                : Program.GetChannelNumFromUniverseAndChannel((int)numStartUniverse.NullableValue, (int)numStartChannel.NullableValue).Value;

                            newSavedInfo.IPAddress = foundInfo.OAuth.IPAddress;
                            newSavedInfo.StreamTo = chkEnableStream.CheckState == CheckState.Checked;
                            newSavedInfo.DisableFrameLimiter = chkEnableFrameLimiter.CheckState != CheckState.Checked;
                            newSavedInfo.TargetFramerate = (int?)numFPS.NullableValue;
                            newSavedInfo.XYAspectRatio = numAspectRatioXY.Value;
                            newSavedInfo.XZAspectRatio = numAspectRatioXZ.Value;
                            newSavedInfo.MacAddress = foundInfo.Gestalt?.MacAddress;

                            UpdateTxtEndChannel();

                            DBFunctions.AddOrUpdate(newSavedInfo);
                            // The universe buffers are rebuilt and the highlight colour reset only
                            // for a node whose device was actually found on the network.
                            if (_selectedNode.IsFound == true)
                            {
                                AllStrings.InitializeUniverseBytes();
                                _selectedNode.ForeColor = fontColor;
                            }

                            _selectedNode.SetText();
                        }

                    }
                }
                else
                {
                    MessageBox.Show("Start channel is required.","Operation Failed");
                }

                // The Art-Net text box and end channel are refreshed even after a failed save, so
                // they reflect the current form values.
                PopulateArtnetTextbox();
                UpdateTxtEndChannel();
            }
        }

        /// <summary>
        /// Each edit of the start channel recomputes the end channel, so the end box follows what
        /// the user types.
        /// </summary>
        private void numStartChannel_ValueChanged(object sender, EventArgs e)
        {
            UpdateTxtEndChannel();
        }

        private void UpdateStartChannelByChannel(int? updateChannel)
        {
            // A channel of 0 is treated as no value, which leaves the start boxes blank rather
            // than showing 0.
            if (updateChannel == 0)
            {
                updateChannel = null;
            }

            int? updateUniverse = null;

            if (_universeMode)
            {
                Program.UniverseAndChannel currentValues = Program.GetUniverseNumFromChannelNum(updateChannel);
                updateUniverse = currentValues?.Universe;
                updateChannel = currentValues?.Channel;
            }

            // These helpers can be called from outside the UI thread. Control writes are then
            // marshalled through Invoke so the numeric boxes are set on the thread that owns them.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => numStartChannel.NullableValue = updateChannel));
                this.Invoke(new MethodInvoker(() => numStartUniverse.NullableValue = updateUniverse));
            }
            else
            {

                numStartChannel.NullableValue = updateChannel;
                numStartUniverse.NullableValue = updateUniverse;
            }
        }

        private void UpdateEndChannelByChannel(int? updateChannel)
        {
            // As with the start boxes, 0 means no end channel. UpdateTxtEndChannel produces 0 when
            // it can't compute a value, so the end boxes come out empty.
            if (updateChannel == 0)
            {
                updateChannel = null;
            }

            int? updateUniverse = null;

            if (_universeMode)
            {
                Program.UniverseAndChannel currentValues = Program.GetUniverseNumFromChannelNum(updateChannel);
                updateUniverse = currentValues?.Universe;
                updateChannel = currentValues?.Channel;
            }

            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => txtEndChannel.Text = updateChannel?.ToString() ?? ""));
                this.Invoke(new MethodInvoker(() => txtEndUniverse.Text = updateUniverse?.ToString() ?? ""));
            }
            else
            {
                txtEndChannel.Text = updateChannel?.ToString() ?? "";
                txtEndUniverse.Text = updateUniverse?.ToString() ?? "";
            }
        }

        /// <summary>
        /// Works out the selected node's last channel from its start channel and size, then shows
        /// it through UpdateEndChannelByChannel. With no node selected, the boxes are left
        /// untouched.
        /// </summary>
        private void UpdateTxtEndChannel()
        {
            if (_selectedNode == null)
            {
                return;
            }

            bool isDmx = DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DMX;

            int? endChannel = null;

            // Real devices need a start channel and either a found device or a logged-in session.
            // The node must also not be the Virtual root or a grid. Grids are sized from their
            // saved record below.
            if (numStartChannel.NullableValue != null && (_selectedNode.IsFound || Program.GetIsLoggedIn()) && _selectedNode.Name != "Virtual" && !(_selectedNode.DeviceType == DeviceType.Grid))
            {
                var stringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt.MacAddress == GetSelectedNodeMacAddress(true) && !String.IsNullOrEmpty(x.Value?.Gestalt.MacAddress))?.Select(x => x.Value)?.FirstOrDefault();

                if (stringInfo == null)
                {
                    // A device that isn't among the discovered strings may still belong to a cloud
                    // group, so it is looked up there by MAC address and name.
                    stringInfo = TwinklyObject.GetStringInfoForGroupedDeviceByMacAddress(GetSelectedNodeMacAddress(true), GetSelectedNodeName(true));
                }

                int? channel;
                if (_universeMode)
                {
                    // In universe mode the start is converted to an absolute channel before the
                    // size is added. The end value is converted back to universe and channel
                    // later.
                    Program.UniverseAndChannel currentValues = new Program.UniverseAndChannel() { Universe = (int?)numStartUniverse.NullableValue, Channel = (int?)numStartChannel.NullableValue };
                    channel = Program.GetChannelNumFromUniverseAndChannel(currentValues.Universe, (int)currentValues.Channel);
                }
                else
                {
                    channel = (int?)numStartChannel.NullableValue;
                }

                if (isDmx)
                {
                    // DMX puts all 10 leds at once.  So the end channel should be: start channel + 30 - 1 since every device effectively takes up all 10 leds.
                    // DMX doesn't allow setting the end LED.  It always just fires and forgets... So it should be: start channel + 10 * 3 - 1.
                    int numberOfDevices = _selectedNode.DeviceType == DeviceType.Group ? _selectedNode.Nodes.Count() : 1;

                    int numberOfDmxChannels = (numberOfDevices * 10);

                    endChannel = channel + numberOfDmxChannels-1;
                }
                else
                {
                    // The LED count comes from the node's LED string, or else the device's
                    // reported count, and is multiplied by its bytes per LED. 250 LEDs at 3 bytes
                    // starting at 1 end at 750. If bytes per LED is unknown, the size becomes 0,
                    // and a null start gives 0, which shows as blank.
                    endChannel = (channel + ((_selectedNode.LEDString?.Length ?? stringInfo?.Gestalt?.NumberOfLeds ?? 0) * (stringInfo?.Gestalt?.BytesPerLed) ?? 0) - 1) ?? 0;
                }
            }
            else if (_selectedNode.DeviceType == DeviceType.Grid)
            {
                var gridInfo = DBFunctions.GetSavedGridInfo(_selectedNode.Name);
                // A grid uses 3 channels per cell. A 10 by 5 grid starting at 1 ends at 150.
                endChannel = gridInfo.StartChannel + (gridInfo.Width * gridInfo.Height * 3) - 1;
            }

            UpdateEndChannelByChannel(endChannel);
        }

        /// <summary>
        /// The dialog reports which button closed it. Cancel does nothing, and only an OK result is
        /// routed to the matching add action.
        /// </summary>
        private async void btnAddDevice_Click(object sender, EventArgs e)
        {
            using frmAddDevice frmAddDevice = new frmAddDevice();

            DialogResult dialogResult = frmAddDevice.ShowDialog();

            if (dialogResult == DialogResult.Cancel) return;
            
            if (dialogResult == DialogResult.OK)
            {
                var pressedButton = frmAddDevice.GetPressedButton();

                if (pressedButton.Name == "btnManualAddTwinkly")
                {
                    string ipAddress = frmAddDevice.GetReturnData();

                    // A manually entered IP that a known string already uses is rejected before
                    // any login is tried.
                    var foundDevice = AllStrings.stringInfo.Where(x => x.Value?.OAuth?.IPAddress == ipAddress)?.Select(x => x.Value)?.FirstOrDefault();
                    if (foundDevice != null)
                    {
                        MessageBox.Show("This IP Address already belongs to " + foundDevice.Gestalt.DeviceName + ".", "Operation Failed");
                    }
                    else
                    {
                        await SingleStringLogin(ipAddress, false);
                    }
                }
                else if (pressedButton.Name == "btnAutoSearchTwinkly")
                {
                    await AsyncFindNewStringsAuto();
                }
                else if (pressedButton.Name == "btnAddVirtual")
                {
                    // The virtual option adds grids to the tree and takes no input from the
                    // dialog.
                    AddAllGridsToTreeview();
                }
            }
        }
    }
}
