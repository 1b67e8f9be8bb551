/*
 * Drives the device settings panel and the periodic housekeeping of the main form. TimerFunc runs
 * on every tick of the form's 100 ms System.Timers.Timer, on a pool thread. Each tick it sends
 * test frames for the selected device or group. Every 30 seconds it also retries logins, repairs
 * auth and returns idle realtime devices to a fallback mode. It fires the scheduled start or stop
 * by clicking btnStream and refreshes the preview. Picking a tree node runs
 * radTreeView_SelectedNodeChanged, which calls one Populate method by node type; each of those
 * ends in SetControlVisibility. ConfigureControls runs after the Populate method, then
 * RequestRender redraws. _selectedNode, _streaming, _inLayoutEdit, lastRefresh and retryList carry
 * state between these paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Newtonsoft.Json;
using static Artnet2Twinkly.GeometricFunctions;
using static Artnet2Twinkly.GraphicsFunctions;
using static Artnet2Twinkly.DBFunctions;
using static Artnet2Twinkly.Effects;
using System.Net.Sockets;
using System.Net;
using System.IO.Compression;
using System.Web;
using Telerik.WinControls.Data;
using System.Globalization;
using System.Security.Cryptography;
using Telerik.WinControls.RenderTransformers;
namespace Artnet2Twinkly
{
    public partial class frmInterface : RadForm
    {
        /// <summary>
        /// Because it is async void, exceptions thrown after an await are not returned to the
        /// timer. The first part finds the StringInfo the selected node refers to. Any group it
        /// belongs to is kept in groupedStrings so the 30-second OAuth repair further down can be
        /// given the same devices.
        /// </summary>
        private async void TimerFunc()
        {
            string groupName;
            bool testMode = Program.GetTestMode();
            StringInfo stringInfo = null;
            StringInfo[] groupedStrings = null;
            // The lookup order is: the node's own MAC, then the parent node's MAC, then a match on
            // device name. A node with no MAC of its own therefore resolves to the device of the
            // node above it.
            if (_selectedNode != null)
            {
                string macAddress = null;
                if (_selectedNode.MacAddress != null)
                {
                    macAddress = _selectedNode.MacAddress;
                }
                else if (_selectedNode.Parent != null)
                {
                    macAddress = ((MyTreeNode)_selectedNode.Parent)?.MacAddress;
                }
                if (macAddress != null)
                {
                    stringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.MacAddress == macAddress).Select(x => x.Value).FirstOrDefault();
                }
                if (stringInfo == null)
                {
                    // The parent's text is tried before the node's own text, so a child node whose
                    // parent is a named device maps to that parent device rather than to a
                    // same-named entry of its own.
                    stringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.DeviceName == (_selectedNode?.Parent?.Text ?? "")).Select(x => x.Value).FirstOrDefault()
                    ?? AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.DeviceName == (_selectedNode?.Text ?? "")).Select(x => x.Value).FirstOrDefault();
                }
                // Frames are only pushed in test mode or layout edit, and never while streaming.
                // In layout edit without test mode, the code still works out groupedStrings but
                // sends nothing.
                if ((testMode || _inLayoutEdit) && !_streaming)
                {
                    if (stringInfo == null)
                    {
                        // A group node has no single matching device. Every string whose sync
                        // group key equals the node Name gets a test frame covering its whole
                        // length, from LED 0 to Gestalt.NumberOfLeds.
                        if (_selectedNode?.DeviceType == DeviceType.Group)
                        {
                            groupName = _selectedNode.Name;
                            groupedStrings = AllStrings.stringInfo.Where(x => x.Value?.LedMovieConfig?.Sync.GetGroupKey() == groupName).Select(x => x.Value).ToArray();
                            foreach (StringInfo device in groupedStrings)
                            {
                                if (testMode)
                                {
                                    Effects.SendFrameTest(device, new LEDString()
                                    {
                                        FirstLedID = 0,
                                        Length = device.Gestalt.NumberOfLeds
                                    });
                                }
                            }
                        }
                        else
                        {
                            //unmapped data;
                            groupedStrings = null;
                            // For a node that is neither a known device nor a group, test mode is
                            // switched off globally and the button color is restored. The local
                            // flag is cleared as well, so the preview render at the end of this
                            // tick no longer counts test mode.
                            Program.SetTestMode(false);
                            btnStringTest.BackColor = storedTestButtonColor;
                            if (testMode)
                            {
                                MessageBox.Show("Couldn't find the string in the loaded data");

                            }
                            testMode = false;
                        }

                    }
                    else
                    {
                        // This return ends the whole tick, so the 30-second refresh, the schedule
                        // checks and the preview are also skipped while the selected device has no
                        // Gestalt.
                        if (stringInfo.Gestalt == null)
                            return;// we won't be able to do anything with this string until we can reach it again.
                        // Inside a sync group, every other member (matched by MAC) gets an
                        // ordinary realtime frame while only the selected device gets the test
                        // pattern. The test pattern is limited to the LEDString range of the
                        // selected node.
                        if (stringInfo.LedMovieConfig.Sync.InAGroup())
                        {
                            string groupKey = stringInfo.LedMovieConfig.Sync.GetGroupKey();
                            groupedStrings = AllStrings.stringInfo.Where(x => x.Value?.LedMovieConfig?.Sync?.GetGroupKey() == groupKey).Select(x => x.Value).ToArray();
                            foreach (StringInfo device in groupedStrings.Where(x => x.Gestalt.MacAddress != stringInfo.Gestalt.MacAddress))
                            {
                                if (testMode)
                                {
                                    Effects.SendRTFrame(device);
                                }
                            }
                        }
                        else
                        {
                            groupedStrings = null;
                        }
                        if (testMode)
                        {
                            Effects.SendFrameTest(stringInfo, _selectedNode.LEDString);
                        }
                    }

                }

            }
            // lastRefresh is stamped before any await, so ticks that arrive while the logins below
            // are still pending see less than 30 seconds and skip this block.
            if (DateTime.Now >= lastRefresh.AddSeconds(30))
            {
                PopulateArtnetTextbox();


                lastRefresh = DateTime.Now;
                List<Task<String>> tasks = new List<Task<string>>();
                // Any exception raised while walking retryList is swallowed, for example if the
                // list changes during enumeration. The logins already started are still awaited.
                try
                {
                    foreach (string ipAddress in retryList)
                    {
                        tasks.Add(SingleStringLogin(ipAddress, true));
                    }
                }
                catch { }
                await Task.WhenAll(tasks);
                // With a single ungrouped device selected, it is wrapped in a one-element array so
                // ValidateAndRepairOauth receives the same selection as the grouped case.
                if (testMode || _inLayoutEdit)
                {
                    if (groupedStrings == null && stringInfo != null)
                    {
                        groupedStrings = new StringInfo[] { stringInfo };
                    }
                }
                await AllStrings.ValidateAndRepairOauth(_streaming, groupedStrings);
                try
                {
                    // Only devices whose saved record has StreamTo set are checked. Example: if
                    // the last realtime frame went out 25 s before lastRefresh the device is left
                    // alone; at 31 s its mode is queried.
                    foreach (KeyValuePair<int, StringInfo> item in AllStrings.stringInfo.Where(x => x.Value != null))
                    {
                        StringInfo singleStringInfo = item.Value;
                        bool? savedStreamTo = DBFunctions.GetSavedStringInfoByGestalt(singleStringInfo?.Gestalt)?.StreamTo;
                        if (savedStreamTo == true)
                        {
                            if ((lastRefresh - singleStringInfo.Frame.LastSentRTFrameTime).TotalSeconds >= 30)
                            {
                                // A device still reporting "rt" while the form is not streaming is
                                // moved off realtime. With AutoTurnOff it goes to the global
                                // DefaultFallbackMode, otherwise to the device's own DefaultMode.
                                string currentMode = await singleStringInfo.GetMode();
                                if (currentMode == "rt")
                                {
                                    if (!_streaming)
                                    {
                                        string fallbackMode = DBFunctions.SettingValues.AutoTurnOff ? DBFunctions.SettingValues.DefaultFallbackMode : singleStringInfo.DefaultMode;
                                        await singleStringInfo.SetMode(fallbackMode, true);
                                    }
                                }

                            }
                        }
                    }
                }
                catch (InvalidOperationException)
                {

                }
                
            }
            // Only the start time is checked while idle and only the end time while streaming. The
            // click is marshalled with Invoke because this code runs off the UI thread.
            if (!_streaming)
            {
                if (DBFunctions.SettingValues.EnableStartTime)
                {
                    // Both sides are rounded to whole seconds of the day. Example: a start of
                    // 18:30:00 is 66600 s, and a tick at 66599.6 s also rounds to 66600, so it
                    // matches. With 100 ms ticks several ticks can land in that one matching
                    // second.
                    if (Math.Round(DBFunctions.SettingValues.ScheduleStartTime.Value.TimeOfDay.TotalSeconds) == Math.Round(DateTime.Now.TimeOfDay.TotalSeconds))
                    {

                        btnStream.Invoke(new Action(() => btnStream.PerformClick()));
                    }
                }
            }
            else if (_streaming)
            {

                if (DBFunctions.SettingValues.EnableEndTime)
                {
                    if (Math.Round(DBFunctions.SettingValues.ScheduleEndTime.Value.TimeOfDay.TotalSeconds) == Math.Round(DateTime.Now.TimeOfDay.TotalSeconds))
                    {
                        btnStream.Invoke(new Action(() => btnStream.PerformClick()));
                    }
                }
            }

            // The saved grid for the selected name is used when the incoming buffer is long enough
            // for it. Example: StartChannel 1 with a 20×10 grid needs 0 + 20×10×3 = 600 bytes.
            if (chkPreview.Checked && _streaming && AllStrings.GetAllUniverseBytes() != null) //preview will show regardless of test mode only if streaming is in progress.
            {
                SavedGridInfo gridInfo = DBFunctions.GetSavedGridInfo(GetSelectedNodeName(true));
                if (gridInfo == null || AllStrings.GetAllUniverseBytes().Length < gridInfo.StartChannel - 1 + (gridInfo.Width * gridInfo.Height * 3))
                {
                    // A square grid is only generated for a reachable device without its own
                    // Layout. Otherwise the previous preview image stays.
                    if (stringInfo != null && stringInfo.Layout == null && stringInfo.Gestalt != null)
                    {

                        int numLeds = stringInfo.Gestalt.NumberOfLeds;
                        int total = 0;//based on twinklys square rule
                        int x = 9;
                        int y = 9;
                        // The do-while grows both sides before the first check, so the smallest
                        // grid is 10×10 even for fewer LEDs. Example: 250 LEDs steps through
                        // 10×10=100 … 15×15=225 and stops at 16×16=256.
                        do { x++; y++; total = x * y; } while (total < numLeds);
                        gridInfo = new SavedGridInfo() { XYAspectRatio = 1, Height = y, Width = x, StartChannel = stringInfo.UniverseMapping.StartChannel, GridName = "generated" };
                        //when the universecount is small the stringinfo.UniverseMapping.StartChannel stuff might seem odd.   it won't draw correctly if there's less stuff coming in than expected.
                        pbLayoutPreview.BackgroundImage = BuildBitmapFromUniverseBytes(gridInfo);
                    }
                }
                else
                {
                    //when the universecount is small the stringinfo.UniverseMapping.StartChannel stuff might seem odd.   it won't draw correctly if there's less stuff coming in than expected.
                    pbLayoutPreview.BackgroundImage = BuildBitmapFromUniverseBytes(gridInfo);
                }
            }
            // The render request also runs in test mode, so test patterns show in the preview
            // without streaming.
            if (chkPreview.Checked && (_streaming || testMode))
            {
                RequestRender();//let's everything get drawn again......layoutpro makes things show up
            }
        }
        #region Control Visibility
        /// <summary>
        /// visible shows the channel and layout fields, and enableSave makes the start channel
        /// editable and shows Save. The two checkboxes appear only when enableSave is set and
        /// hideCheckboxes is not. Universe fields also need _universeMode. The end channel and end
        /// universe are always disabled because they are derived.
        /// </summary>
        private void SetControlVisibility(bool visible, bool enableSave, bool hideCheckboxes = false, bool isGroup = false, bool is3d = false, bool isGrid = false, bool hackableLength = false, bool isTwinklyString = false, bool isSubString = false)
        {
            SetVisibility(lblStartChannel, visible);
            SetVisibility(lblEndChannel, visible);
            SetVisibility(lblUniverse, visible && _universeMode);
            SetVisibility(lblChannel, visible);
            SetVisibility(numStartUniverse, visible && _universeMode);
            SetVisibility(numStartChannel, visible);
            SetEnabled(numStartChannel, enableSave);
            SetVisibility(txtEndUniverse, visible && _universeMode);
            SetEnabled(txtEndUniverse, false);
            SetEnabled(txtEndChannel, false);
            SetVisibility(txtEndChannel, visible);
            SetVisibility(chkEnableFrameLimiter, hideCheckboxes ? false : enableSave);
            // This reads chkEnableFrameLimiter.Visible just after the line above set it.
            // SetVisibility uses a synchronous Invoke off the UI thread, so the new value is
            // already in place.
            SetVisibility(lblFPS, !hideCheckboxes && (chkEnableFrameLimiter.Visible && chkEnableFrameLimiter.CheckState == CheckState.Checked));
            SetVisibility(chkEnableStream, hideCheckboxes ? false : enableSave);
            SetVisibility(btnSaveChannel, enableSave);
            SetVisibility(lblLayoutType, visible);
            SetVisibility(txtLayoutType, visible);

            SetVisibility(sbRotation, is3d);
            SetVisibility(lblAspectAdjustXY, visible | isGroup);//would be visible if (is3d | !isGroup) and disabled if enableSave is false for groups, enabled for singleStrings, and disabled for 2d
            SetVisibility(numAspectRatioXY, visible | isGroup);//would be visible if (is3d | !isGroup) and disabled if enableSave is false for groups, enabled for singleStrings, and disabled for 2d
            // The XZ spinner doubles as the grid Height field, which ConfigureControls relabels,
            // so it appears for grids as well as 3D layouts.
            SetVisibility(lblAspectAdjustXZ, is3d | isGrid);
            SetVisibility(numAspectRatioXZ, is3d | isGrid);

            // The menu items are set directly rather than through the SetVisibility helper. Any
            // failure is written to the error log instead of being thrown to the caller.
            try
            {
                if (isGroup)
                {
                    mnuAddToGroup.Visibility = ElementVisibility.Visible;
                }
                else
                {
                    mnuAddToGroup.Visibility = ElementVisibility.Hidden;
                }
                if (hackableLength && !isSubString)
                {
                    mnuSetLength.Visibility = ElementVisibility.Visible;
                    mnuSetProperties.Visibility = ElementVisibility.Visible;
                }
                else
                {
                    mnuSetLength.Visibility = ElementVisibility.Hidden;
                    mnuSetProperties.Visibility = ElementVisibility.Hidden;
                }
                if (isTwinklyString && !isSubString)
                {
                    mnuBrightness.Visibility = ElementVisibility.Visible;
                }
                else
                {
                    mnuBrightness.Visibility = ElementVisibility.Hidden;
                }
                // Backup and restore need either a whole TwinklyString node or a group while
                // logged in. Grids that fail this test still get backup but never restore.
                if (isTwinklyString && !isSubString || (isGroup && Program.GetIsLoggedIn()))
                {
                    mnuBackupLayout.Visibility = ElementVisibility.Visible;
                    mnuRestoreLayout.Visibility = ElementVisibility.Visible;
                }
                else
                {
                    if (isGrid)
                    {
                        mnuBackupLayout.Visibility = ElementVisibility.Visible;
                    }
                    else
                    {
                        mnuBackupLayout.Visibility = ElementVisibility.Hidden;
                    }

                    mnuRestoreLayout.Visibility = ElementVisibility.Hidden;
                }
            }
            catch (Exception e)
            {
                DBFunctions.AddErrorLogEntry("SetControlVisibility", e.Message);
            }
        }
        #endregion
        #region Clear Control Data
        /// <summary>
        /// Runs after the Populate method on each selection, so the label text, Maximum and
        /// DecimalPlaces set here are the ones left in place. It also resets rotation and clears
        /// the preview image.
        /// </summary>
        private void ConfigureControls(bool isAGrid, bool isAGroup)
        {
            sbRotation.Value = 0;
            _degree = 0;
            pbLayoutPreview.BackgroundImage = null;
            if (isAGrid)
            {
                lblAspectAdjustXY.Text = "Width";
                lblAspectAdjustXZ.Text = "Height";
                numAspectRatioXY.Maximum = 640;
                numAspectRatioXZ.Maximum = 480;
                numAspectRatioXZ.DecimalPlaces = 0;
                numAspectRatioXY.DecimalPlaces = 0;
                txtLayoutType.Text = "Grid";
                numAspectRatioXY.Text = " "; // some fancy way to make it blank without rapid updates when you select a grid
                numAspectRatioXZ.Text = " ";
            }
            else
            {
                numAspectRatioXZ.Maximum = 480;
                numAspectRatioXZ.DecimalPlaces = 5;
                numAspectRatioXY.Maximum = 640;
                numAspectRatioXY.DecimalPlaces = 5;
                lblAspectAdjustXY.Text = "Aspect Ratio XY";
                lblAspectAdjustXZ.Text = "Aspect Ratio XZ";

            }
        }
        #endregion
        #region Populate Control Data
        /// <summary>
        /// The saved grid's Width goes to the XY spinner and its Height to the XZ spinner. The
        /// start channel is applied before UpdateTxtEndChannel so the end channel is computed from
        /// it.
        /// </summary>
        private void PopulateGridSettings(string selectedName)
        {
            SetControlVisibility(true, true, true, false, false, true);
            SavedGridInfo gridInfo = DBFunctions.GetSavedGridInfo(selectedName);
            numAspectRatioXY.Value = gridInfo.Width;
            numAspectRatioXZ.Value = gridInfo.Height;
            UpdateStartChannelByChannel(gridInfo?.StartChannel);
            UpdateTxtEndChannel();
        }
        private void PopulateCategorySettings()
        {
            SetControlVisibility(false, false, false, false, false, false);

        }
        /// <summary>
        /// Logged in, the group's data comes from the TwinklyObject root object; offline it comes
        /// from saved records of strings sharing the group key. A missing root object stops here
        /// before any controls change.
        /// </summary>
        private void PopulateGroupSettings(string selectedName)
        {
            bool isLoggedIn = Program.GetIsLoggedIn();
            bool is3d = false;
            if (isLoggedIn)
            {
                TwinklyObject.RootObject rootObject = TwinklyObject.GetMatchingRootObjectByName(selectedName);
                if(rootObject==null)
                {
                    MessageBox.Show("Group was not found.  This is probably caused by the device not properly getting cleared when a group was broken.  You will need to apply an effect to this device from the mobile app to fix this.  If this is a gen 1 device you will have to hard reset it.  This is a known bug in the gen 1 updates when breaking groups and Twinkly has stated it will not be addressed.", "Warning");
                    return;
                }
                if (rootObject?.layout != null)
                {
                    is3d = rootObject.layout.source == "3d";
                    // A zero aspect is replaced with 1 on the cached layout object before the
                    // reciprocal is taken, which avoids a divide by zero. Example: aspectXY 0.5
                    // shows as 2 in the spinner.
                    if (rootObject.layout.aspectXY == 0)
                    {
                        rootObject.layout.aspectXY = 1;
                    }
                    numAspectRatioXY.Value = 1 / (decimal)rootObject.layout.aspectXY;
                    if (rootObject.layout.aspectXZ == 0)
                    {
                        rootObject.layout.aspectXZ = 1;
                    }
                    numAspectRatioXZ.Value = 1 / (decimal)rootObject.layout.aspectXZ;
                    txtLayoutType.Text = rootObject.layout.source;
                }
                else
                {
                    numAspectRatioXY.Value = 1;
                    numAspectRatioXZ.Value = 1;
                }
                // 999999 is a sentinel for "no saved record seen". The condition further down
                // relies on it to reject groups where no device had a saved record.
                int lowestChannel = 999999;
                int highestChannelInUniverse = 0;
                int totalPixels = 0;
                int channelCount = 0;
                int streamingMode = 0;
                int frameLimiterMode = 0;
                int sameFPSModeCount = 0;
                int? targetFramerate = null;
                UpdateStartChannelByChannel(null);
                if (rootObject != null)
                {
                    foreach (TwinklyObject.Device device in rootObject?.devices.OrderBy(x => x.part))
                    {
                        string macAddress = device.device.mac;
                        // Each LED takes 3 channels, or 4 for an RGBW profile. Devices are walked
                        // in part order, and only those with a saved record add to channelCount
                        // and the range bounds.
                        int multiplier = 3;
                        if (device.device.ledProfile == "RGBW")
                        {
                            multiplier = 4;
                        }
                        int numBytes = multiplier * device.device.ledCount;
                        totalPixels += device.device.ledCount;
                        SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByMacAddress(macAddress);
                        if (savedStringInfo != null)
                        {
                            streamingMode += savedStringInfo.StreamTo ? 1 : 0;
                            frameLimiterMode += savedStringInfo.DisableFrameLimiter ? 1 : 0;
                            lowestChannel = Math.Min(lowestChannel, savedStringInfo.StartChannel);
                            channelCount += numBytes;
                            highestChannelInUniverse = Math.Max(highestChannelInUniverse, savedStringInfo.StartChannel + numBytes - 1);
                            // The first saved framerate becomes the reference and each later match
                            // increments the count. A device without a saved record never counts,
                            // so it makes the FPS field blank.
                            if (targetFramerate == null)
                            {
                                targetFramerate = savedStringInfo.TargetFramerate;
                                sameFPSModeCount++;
                            }
                            else
                            {
                                if (targetFramerate == savedStringInfo.TargetFramerate)
                                {
                                    sameFPSModeCount++;
                                }
                            }
                        }
                    }
                }
                if (sameFPSModeCount == rootObject.devices.Length)
                {
                    numFPS.NullableValue = targetFramerate == null ? null : targetFramerate;
                }
                else
                {
                    numFPS.NullableValue = null;
                }

                // Example: 3 devices with 3 streaming gives Checked, 0 gives Unchecked, 1 or 2
                // gives Indeterminate. _skipChangeEvent is raised only in the mixed case, just
                // before Indeterminate is assigned.
                if (streamingMode == rootObject.devices.Length)
                {
                    chkEnableStream.CheckState = CheckState.Checked;
                }
                else if (streamingMode == 0)
                {
                    chkEnableStream.CheckState = CheckState.Unchecked;
                }
                else // streamingMode is mixed
                {
                    _skipChangeEvent = true;
                    chkEnableStream.CheckState = CheckState.Indeterminate;
                }
                // The count is of DisableFrameLimiter, so the box is inverted: all devices
                // disabled shows Unchecked.
                if (frameLimiterMode == rootObject.devices.Length)
                {
                    chkEnableFrameLimiter.CheckState = CheckState.Unchecked;
                }
                else if (frameLimiterMode == 0)
                {
                    chkEnableFrameLimiter.CheckState = CheckState.Checked;
                }
                else // frameLimiterMode is mixed
                {
                    _skipChangeEvent = true;
                    chkEnableFrameLimiter.CheckState = CheckState.Indeterminate;
                }

                // The channels must be contiguous and all LEDs accounted for. Example: two 250-LED
                // RGB devices at channels 1 and 751 give 1+1500−1 = 1500, the same as the highest
                // end, so they match. Starting the second at 800 gives a highest end of 1549 and
                // takes the else branch.
                if (lowestChannel + channelCount - 1 == highestChannelInUniverse && totalPixels == rootObject.ledCount && lowestChannel < 999999)
                {

                    UpdateStartChannelByChannel(lowestChannel);
                    UpdateEndChannelByChannel(highestChannelInUniverse);
                }
                else
                {//When a universe doesn't perfectly hit the breakpoint, we do not have enough info to save, hide those quresstiomable fields
                    SetControlVisibility(isLoggedIn, isLoggedIn, !isLoggedIn, true, is3d);
                    return;
                }
            }
            else
            {
                // The first string in the group with a saved record supplies both aspect ratios
                // and ends the method. When none has one, both fall back to 0.1.
                foreach (StringInfo thisString in AllStrings.stringInfo.Where(x => x.Value?.LedMovieConfig?.Sync?.GetGroupKey() == _selectedNode.Name).Select(x => x.Value).ToArray())
                {
                    SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByGestalt(thisString.Gestalt); // could probably do this with a single get at the top after a couple of bracket shifts.
                    if (savedStringInfo != null)
                    {
                        numAspectRatioXY.Value = savedStringInfo.XYAspectRatio;
                        numAspectRatioXZ.Value = savedStringInfo.XZAspectRatio;
                        SetControlVisibility(isLoggedIn, isLoggedIn, !isLoggedIn, true, is3d);
                        return;
                    }
                }
                numAspectRatioXY.Value = 0.1m;
                numAspectRatioXZ.Value = 0.1m;
            }
            SetControlVisibility(isLoggedIn, isLoggedIn, !isLoggedIn, true, is3d);
        }

        /// <summary>
        /// Four cases, decided by whether the device is in AllStrings and whether the user is
        /// logged in. Each ends in a different SetControlVisibility call, except that a logged-in
        /// device not found among the root object's devices leaves the controls as they were.
        /// </summary>
        private async void PopulateTwinklyStringSettings(string selectedName, string selectedMacAddress, bool stealNextDevice)
        {
            if (selectedName != null && selectedMacAddress != null)
            {

                if (AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.DeviceName == selectedName && x.Value?.Gestalt?.MacAddress == selectedMacAddress).Any()) // this causes all owned devices to ping, persists in the background, and gives us new information.
                {
                    if (Program.GetIsLoggedIn())
                    {
                        TwinklyObject.RootObject rootObject = TwinklyObject.GetMatchingRootObjectByName(selectedName);
                        bool is3d = false;
                        if (rootObject?.layout != null)
                        {
                            is3d = rootObject.layout.source == "3d";
                            if (rootObject.layout.aspectXY == 0)
                            {
                                rootObject.layout.aspectXY = 1;
                            }
                            numAspectRatioXY.Value = 1 / (decimal)rootObject.layout.aspectXY;
                            if (rootObject.layout.aspectXZ == 0)
                            {
                                rootObject.layout.aspectXZ = 1;
                            }
                            numAspectRatioXZ.Value = 1 / (decimal)rootObject.layout.aspectXZ;
                            txtLayoutType.Text = rootObject.layout.source;
                        }
                        else
                        {
                            numAspectRatioXY.Value = 1;
                            numAspectRatioXZ.Value = 1;
                        }


                        string macAddress = "";
                        int multiplier = 3;
                        bool isRGBW = false;
                        bool found = false;
                        if (rootObject != null)
                        {
                            // The loop skips devices without a product_name and stops on the
                            // selected MAC. On a match, macAddress is the selected device's
                            // address.
                            foreach (TwinklyObject.Device device in rootObject?.devices)
                            {
                                if (device.device.product_name != null)
                                {
                                    macAddress = device.device.mac;
                                    if (device.device.ledProfile == "RGBW")
                                    {
                                        multiplier = 4;
                                        isRGBW = true;
                                    }
                                    if (device.device.mac == selectedMacAddress)
                                    {
                                        found = true;
                                        break;
                                    }
                                }

                            }
                        }
                        if (found == true)
                        {
                            SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByMacAddress(macAddress);
                            if (savedStringInfo != null)
                            {

                                UpdateStartChannelByChannel(savedStringInfo.StartChannel);
                                UpdateEndChannelByChannel(savedStringInfo.GetEndChannel());
                                chkEnableStream.CheckState = savedStringInfo.StreamTo ? CheckState.Checked : CheckState.Unchecked;
                                // DisableFrameLimiter is stored inverted relative to the checkbox,
                                // so true shows as Unchecked.
                                chkEnableFrameLimiter.CheckState = savedStringInfo.DisableFrameLimiter ? CheckState.Unchecked : CheckState.Checked;
                                numFPS.NullableValue = savedStringInfo.TargetFramerate == null ? null : savedStringInfo.TargetFramerate;

                            }
                            bool isLoggedIn = Program.GetIsLoggedIn();
                            SetControlVisibility(isLoggedIn, isLoggedIn, !isLoggedIn, false, is3d, false, true, true);
                        }
                    }
                    else
                    {
                        if (stealNextDevice)
                        {
                            // The one-shot _stealNextDevice flag is cleared after the steal
                            // finishes, so only the first selection after it was set triggers
                            // StealSingleDevice.
                            await AllStrings.StealSingleDevice(0, selectedName, _groupToAddTo);
                            _stealNextDevice = false;
                        }
                        SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByMacAddress(selectedMacAddress);
                        numAspectRatioXY.Value = savedStringInfo?.XYAspectRatio ?? 1;
                        numAspectRatioXZ.Value = savedStringInfo?.XZAspectRatio ?? 1;
                        // The enclosing Any already found a device with this name, so
                        // FirstOrDefault returns a real entry here. A device of 1000 LEDs or fewer
                        // unlocks the set-length and properties menus.
                        if (AllStrings.stringInfo.FirstOrDefault(x => x.Value?.Gestalt?.DeviceName == selectedName).Value.Gestalt?.NumberOfLeds <= 1000)
                        {
                            SetControlVisibility(false, false, false, false, false, false, true, true);
                        }
                        else
                        {
                            SetControlVisibility(false, false, false, false, false, false, false, true);
                        }
                    }
                }
                else
                {
                    // A logged-in device that is not in AllStrings exists only in the root object.
                    // It is populated the same way, but its channel fields are shown read-only and
                    // hidden, with saving disabled.
                    if (Program.GetIsLoggedIn())// if we are logged in, this is not actually an online vriable.
                    {
                        TwinklyObject.RootObject rootObject = TwinklyObject.GetMatchingRootObjectByName(selectedName);
                        bool is3d = false;
                        if (rootObject?.layout != null)
                        {
                            is3d = rootObject.layout.source == "3d";
                            if (rootObject.layout.aspectXY == 0)
                            {
                                rootObject.layout.aspectXY = 1;
                            }
                            numAspectRatioXY.Value = 1 / (decimal)rootObject.layout.aspectXY;
                            if (rootObject.layout.aspectXZ == 0)
                            {
                                rootObject.layout.aspectXZ = 1;
                            }
                            numAspectRatioXZ.Value = 1 / (decimal)rootObject.layout.aspectXZ;
                            txtLayoutType.Text = rootObject.layout.source;
                        }
                        else
                        {
                            numAspectRatioXY.Value = 1;
                            numAspectRatioXZ.Value = 1;
                        }


                        string macAddress = "";
                        int multiplier = 3;
                        bool isRGBW = false;
                        bool found = false;
                        if (rootObject != null)
                        {
                            foreach (TwinklyObject.Device device in rootObject?.devices)
                            {
                                if (device.device.product_name != null)
                                {
                                    macAddress = device.device.mac;
                                    if (device.device.ledProfile == "RGBW")
                                    {
                                        multiplier = 4;
                                        isRGBW = true;
                                    }
                                    if (device.device.mac == selectedMacAddress)
                                    {
                                        found = true;
                                        break;
                                    }
                                }

                            }
                        }
                        if (found == true)
                        {
                            SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByMacAddress(macAddress);
                            if (savedStringInfo != null)
                            {
                                UpdateStartChannelByChannel(savedStringInfo.StartChannel);
                                UpdateEndChannelByChannel(savedStringInfo.GetEndChannel());
                                chkEnableStream.CheckState = savedStringInfo.StreamTo ? CheckState.Checked : CheckState.Unchecked;
                                chkEnableFrameLimiter.CheckState = savedStringInfo.DisableFrameLimiter ? CheckState.Unchecked : CheckState.Checked;
                                numFPS.NullableValue = savedStringInfo.TargetFramerate == null ? null : savedStringInfo.TargetFramerate;
                            }
                            SetControlVisibility(false, false, false, false, is3d, false, true, true);
                        }
                    }
                    else
                    {
                        // Demo strings are measured as 3 bytes per LED. Example: 300 LEDs gives
                        // 900, which is 1000 or less, so the length menus show; 400 LEDs gives
                        // 1200 and hides them.
                        int transmissionLength = 0;
                        if (AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.MacAddress == selectedMacAddress).Any())
                        {
                            transmissionLength = AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.MacAddress == selectedMacAddress).Select(x => x.Value).FirstOrDefault().Length;
                        }
                        else
                        {
                            transmissionLength = AllStrings.demoModeAltStrings.Where(x => x.Gestalt?.MacAddress == selectedMacAddress).Select(x => x.Gestalt).FirstOrDefault().NumberOfLeds * 3;
                        }
                        if (transmissionLength <= 1000)
                        {
                            SetControlVisibility(false, false, false, false, false, false, true, true);
                        }
                        else
                        {
                            SetControlVisibility(false, false, false, false, false, false, false, true);
                        }
                    }
                }

            }

        }
        #endregion
        #region Events
        /// <summary>
        /// The node is classified before any Populate call runs. A null selection, or an unfound
        /// TwinklyString while logged out, is replaced by a blank Category node so the panel hides
        /// everything.
        /// </summary>
        private void radTreeView_SelectedNodeChanged(object sender, RadTreeViewEventArgs e)
        {
            bool testMode = Program.GetTestMode();
            bool isGroup = false;
            bool isAGrid = false;
            bool isDMX = DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DMX;
            if (e == null)
            {
                _selectedNode = null;
            }
            else
            {
                _selectedNode = e.Node as MyTreeNode;
            }
            // Top-level nodes, children of a group and grids use their own Name; any other child
            // uses its parent's Name. A null node makes the first test true, so the Parent access
            // in the next line is never reached with a null.
            bool isGridorGrouped = _selectedNode?.Parent == null || ((MyTreeNode)_selectedNode.Parent)?.DeviceType == DeviceType.Group || _selectedNode?.DeviceType == DeviceType.Grid;
            string selectedName = isGridorGrouped ? _selectedNode?.Name : _selectedNode.Parent.Name;
            string selectedMacAddress = _selectedNode?.MacAddress;
            // btnStringTest is clicked whenever test mode was on at selection time, so a test
            // running for the old selection is not carried over to the new one.
            if (testMode)
            {
                btnStringTest.PerformClick();
            }
            if (_selectedNode == null || ((!_selectedNode.IsFound) && _selectedNode.DeviceType == DeviceType.TwinklyString && !Program.GetIsLoggedIn()))
            {
                _selectedNode = new MyTreeNode();
                _selectedNode.DeviceType = DeviceType.Category;
            }

            if (_selectedNode.DeviceType == DeviceType.Group)
            {
                isGroup = true;
                PopulateGroupSettings(selectedName);
            }
            else if (_selectedNode.DeviceType == DeviceType.Category)
            {
                PopulateCategorySettings();
            }
            else if (_selectedNode.DeviceType == DeviceType.TwinklyString)
            {
                PopulateTwinklyStringSettings(selectedName, selectedMacAddress, _stealNextDevice);
            }
            else if (_selectedNode.DeviceType == DeviceType.SubString)
            {
                PopulateTwinklyStringSettings(selectedName, selectedMacAddress, false);
            }
            else if (_selectedNode.DeviceType == DeviceType.Grid)
            {
                isAGrid = true;
                PopulateGridSettings(selectedName);
            }
            // This must follow the Populate call, because it sets the labels, Maximum and
            // DecimalPlaces the populated values are shown with.
            ConfigureControls(isAGrid, isGroup);
            RequestRender();
        }

        private void numAspectRatioXY_ValueChanged(object sender, EventArgs e)
        {
            RequestRender();
        }

        private void numAspectRatioXZ_ValueChanged(object sender, EventArgs e)
        {
            RequestRender();
        }

        /// <summary>
        /// Groups are refused by the type of tvStrings.SelectedNode and categories by the type of
        /// _selectedNode. Only a saved grid under "Virtual" or a device record can be removed.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (_selectedNode == null)
            {
                MessageBox.Show("Nothing selected.");
            }
            else if (_selectedNode.DeviceType == DeviceType.Category || ((MyTreeNode)tvStrings.SelectedNode).DeviceType == DeviceType.Group)
            {
                MessageBox.Show("You cannot directly delete groups or categories.");
            }
            else
            {
                bool isOnline = _selectedNode.IsFound;
                DialogResult dialogResult = MessageBox.Show("This will delete the saved record for the selected device.  It will not prevent the device from showing up in the list if you are logged into Twinkly.  Do you wish to delete " + GetSelectedNodeName(true) + " (" + (isOnline ? "online" : "offline") + ")?", "Delete", MessageBoxButtons.YesNo);

                if (dialogResult == DialogResult.Yes)
                {
                    if ((_selectedNode.Parent?.Name ?? "") == "Virtual")
                    {
                        SavedGridInfo gridInfo = DBFunctions.GetSavedGridInfo(_selectedNode.Name);
                        // When the grid is the last child, the whole Virtual category node is
                        // removed so no empty category remains in the tree.
                        if (_selectedNode.Parent.Nodes.Count == 1)
                        {
                            tvStrings.Nodes.Remove(_selectedNode.Parent);
                        }
                        else
                        {
                           _selectedNode.Parent.Nodes.Remove(_selectedNode);
                        }
                        _selectedNode = (MyTreeNode)tvStrings.SelectedNode;
                        DBFunctions.Delete(DBFunctions.SavedGridInfos, gridInfo);// we deleted it from our own database, so the save will be applied directly after this.
                    } else {
                        // The record is looked up by the tree node's Name and MAC, since the
                        // Gestalt is built from those alone.
                        SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByGestalt(new Gestalt()
                        {
                            DeviceName = tvStrings.SelectedNode.Name,
                            MacAddress = ((MyTreeNode)tvStrings.SelectedNode).MacAddress
                        });
                        if (savedStringInfo != null)
                        {
                            // retryList is replaced by a filtered copy rather than edited in
                            // place. The 30-second retry stops trying this address, and a
                            // TimerFunc loop already enumerating the old list keeps its own
                            // instance.
                            retryList = retryList.Where(x => x != savedStringInfo.IPAddress).ToList();
                            DBFunctions.Delete(DBFunctions.SavedStringInfos, savedStringInfo);// we deleted it from our own database, so the save will be applied directly after this.
                        }
                        else
                        {
                            if (Program.GetIsLoggedIn())
                            {
                                MessageBox.Show("Saved Record not found.  This is probably a cloud record.");
                            }
                            else
                            {
                                MessageBox.Show("Saved Record not found.  Device will be removed from treeview.");
                            }
                        }
                        _selectedNode.IsDeleted = true;
                        // For a top-level node Parent is null, so the comparison is false and the
                        // node itself is removed.
                        if (_selectedNode.Parent?.Nodes.Count == 1) {
                            tvStrings.Nodes.Remove(_selectedNode.Parent);
                        } else {
                            _selectedNode.Remove();
                        }
                        _selectedNode = (MyTreeNode)tvStrings.SelectedNode;
                    }
                }
            }
            
        }

        /// <summary>
        /// The dialog is modal, and the info panel is rebuilt after it closes so changed protocol
        /// or universe settings show at once.
        /// </summary>
        private void btnAppSettings_Click(object sender, EventArgs e)
        {
            frmAppSettings appSettings = new frmAppSettings();
            appSettings.ShowDialog();
            PopulateArtnetTextbox();
        }
        #endregion
    }
}
