using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Artnet2Twinkly
{
    public partial class frmInterface : Telerik.WinControls.UI.RadForm
    {
        private class BulbIndex
        {
            public int Index { get; set; }  // Where are we in our array?
            public int X { get; set; } = 0;
            public int Y { get; set; } = 0;
            public int Z { get; set; } = 0;
        }
        public class MyTreeNode : Telerik.WinControls.UI.RadTreeNode
        {
            public bool InAGroup { get; set; } = false;
            public bool IsFound { get; set; } = false;
            public bool IsDeleted { get; set; } = false;
            public DeviceType DeviceType { get; set; } = DeviceType.TwinklyString;
            public LEDString LEDString { get; set; } = null;
            public Image LayoutImage { get; set; } = null;
            public string LayoutURL { get; set; } = null;
            public MyTreeNode() { }
            public MyTreeNode(string text)
            {
                base.Text = text;
            }
            public void SetText()
            {
                if (this.MacAddress != null && this.DeviceType == DeviceType.TwinklyString)
                {
                    SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByMacAddress(MacAddress);
                    if (savedStringInfo != null)
                    {
                        int? startUniverse = null;
                        int? startChannel = null;

                        int? endUniverse = null;
                        int? endChannel = null;

                        if (DBFunctions.SettingValues.UniverseMode)
                        {
                            
                            var universeAndChannel = Program.GetUniverseNumFromChannelNum(savedStringInfo.StartChannel);
                            startUniverse = universeAndChannel.Universe;
                            startChannel = universeAndChannel.Channel;

                            universeAndChannel = Program.GetUniverseNumFromChannelNum(savedStringInfo.GetEndChannel());
                            endUniverse = universeAndChannel.Universe;
                            endChannel = universeAndChannel.Channel;

                            base.Text = this.Name + "  (" + startUniverse + ":" + startChannel + "-" + endUniverse + ":" + endChannel + ")";
                        }
                        else
                        {
                            base.Text = this.Name + "  (" + savedStringInfo.StartChannel + "-" + savedStringInfo.GetEndChannel() + ")";
                        }
                    }
                    
                }
            }
            public MyTreeNode(string name, string text, string mac, Color color, bool inAGroup = false, bool isFound = false, DeviceType deviceType = DeviceType.TwinklyString)
            {
                ForeColor = color;
                base.Text = text;
                base.Name = name;
                this.MacAddress = mac;
                this.InAGroup = inAGroup;
                this.IsFound = isFound;
                this.DeviceType = deviceType;
                SetText();
            }
            public string MacAddress { get; set; }
        }
        public class PreviewState
        {
            public int Width { get; set; }
            public int Height { get; set; }
            public bool IsStreaming { get; set; }
            public bool IsTestMode { get; set; }
            public int Protocol { get; set; }
            public decimal AspectXY { get; set; }
            public decimal AspectXZ { get; set; }
            public int Degree { get; set; }
            public bool LivePreviewEnabled { get; set; }
            public NodeInfo SelectedNode { get; set; }
            public bool InLayoutEdit { get; set; }
        }
        public class NodeInfo
        {
            public string Name { get; set; }
            public string MacAddress { get; set; }
            public DeviceType DeviceType { get; set; }
            public LEDString LEDString { get; set; }
            public List<NodeInfo> Children { get; set; } = new List<NodeInfo>();

            public string ParentName { get; set; }
            public string ParentMacAddress { get; set; }
        }
#if OTHER_VERSION // SetSelectedByName and AddDevice are written against another version's form and have no callers
        public async void SetSelectedByName(string selectedName, string selectedMacAddress = null, bool stealNextDevice = false)
        {
            bool isMultiCast = DBFunctions.SettingValues.Protocol == 4;
            TwinklyObject.RootObject rootObject = null;
            StringInfo singleStringInfo = null;
            if (selectedMacAddress != null)
            {
                if (Program.GetIsLoggedIn())
                {
                    // If this came from the cloud and has no local IP, this was the old cloud method.  We shouldn't even get here.  Compare to the old cloud json
                    singleStringInfo = TwinklyObject.GetStringInfoForGroupedDeviceByMacAddress(selectedMacAddress);
                }
            }
            else
            {
                rootObject = TwinklyObject.GetMatchingRootObjectByName(selectedName);
                if (rootObject != null) singleStringInfo = rootObject.GetStringInfo();
            }

            if (singleStringInfo == null)
            {
                singleStringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.MacAddress == _selectedNode.MacAddress).Select(x => x.Value).FirstOrDefault() ?? AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.DeviceName == selectedName).Select(x => x.Value).FirstOrDefault();
            }

            // This data should be the most recent!  Grab it first.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.txtLayoutType.Text = singleStringInfo?.Layout?.Source ?? "";
                }));
            }
            else
            {
                this.txtLayoutType.Text = singleStringInfo?.Layout?.Source ?? "";
            }
            this.txtLayoutType.Text = singleStringInfo?.Layout?.Source ?? "";


            if (singleStringInfo != null)
            {
                bool layoutIs3d = singleStringInfo?.Layout?.Source == "3d";
                bool isSingleStateString = singleStringInfo?.Config?.Strings.Count() == 1 && !singleStringInfo.IsGen1 && !singleStringInfo.IsWiredPro;
                SetControlVisibility(true, showStreamingControls: _selectedNode.DeviceType == DeviceType.TwinklyString, hideAll: false, showUpDown: false, layoutIs3d: layoutIs3d, useWledSettings: false, isSingleStateString: isSingleStateString, showBehaviorControls: true, isSubString: _selectedNode.DeviceType == DeviceType.SubString);

                var savedStringInfo = DBFunctions.GetSavedStringInfoByGestalt(new Gestalt() { MacAddress = selectedMacAddress, DeviceName = selectedName });

                int firstChannelOfNode = (_selectedNode?.LEDString?.FirstLedID ?? 0) * (singleStringInfo?.Gestalt?.BytesPerLed ?? 3);

                chkEnableStream.CheckState = (savedStringInfo?.StreamTo ?? true) ? CheckState.Checked : CheckState.Unchecked;
                chkEnableFrameLimiter.CheckState = !(savedStringInfo?.DisableFrameLimiter ?? true) ? CheckState.Checked : CheckState.Unchecked; 
                numFPS.NullableValue = savedStringInfo?.TargetFramerate;
                int? startChannel = savedStringInfo?.StartChannel ?? 0;
                
                UpdateStartChannelByChannel(startChannel > 0 ? startChannel + firstChannelOfNode : null);
                UpdateTxtEndChannel();

                // If this flag was set, we're adding into a group
                if (_stealNextDevice)
                {
                    this.Cursor = Cursors.Default;
                    _stealNextDevice = false;
                    
                    var stringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.MacAddress == _selectedNode.MacAddress).Select(x => x.Value).FirstOrDefault() ?? AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.DeviceName == selectedName).Select(x => x.Value).FirstOrDefault();

                    bool success = await Connection.SetGroup(stringInfo, _groupToAddTo);
                    if (!success)
                    {
                        MessageBox.Show("Sorry.  Unknown error");
                    }
                    else
                    {
                        MessageBox.Show("String added to group.  Please restart program to see the change.  Note:  The cloud is unaware of this change so if you are logged in, it will be invisible.");
                    }

                    stringInfo = null;
                }

                if (rootObject?.layout != null)
                {
                    try
                    {
                        numAspectRatioXY.Value = 1 / (Convert.ToDecimal(rootObject.layout.aspectXY));
                        numAspectRatioXZ.Value = 1 / (Convert.ToDecimal(rootObject.layout.aspectXZ));
                    }
                    catch
                    {
                        numAspectRatioXY.Value = savedStringInfo.XYAspectRatio;
                        numAspectRatioXZ.Value = savedStringInfo.XZAspectRatio;
                    }
                }
                else
                {
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            numAspectRatioXY.Value = savedStringInfo?.XYAspectRatio ?? Decimal.One;
                        }));
                        this.Invoke(new MethodInvoker(() =>
                        {
                            numAspectRatioXZ.Value = savedStringInfo?.XZAspectRatio ?? Decimal.One;
                        }));
                    }
                    else
                    {
                        numAspectRatioXY.Value = savedStringInfo?.XYAspectRatio ?? Decimal.One;
                        numAspectRatioXZ.Value = savedStringInfo?.XZAspectRatio ?? Decimal.One;
                    }
                    numAspectRatioXY.Value = savedStringInfo?.XYAspectRatio ?? Decimal.One;
                    numAspectRatioXZ.Value = savedStringInfo?.XZAspectRatio ?? Decimal.One;
                }
            }
            else
            {
                SetControlVisibility(false, false, true, false, false, false, false);
            }
        }        
        public async Task<string> AddDevice(string ipAddress, bool addToRetryList = false)
        {
            try
            {
                // We can't find the device (maybe it has sleep mode enabled)
                StringInfo stringInfo = await Connection.GetStringInfo(ipAddress);
                if (stringInfo == null)
                {
                    if (showAllDevicesToolStripMenuItem.Checked)
                    {
                        MessageBox.Show("The string has been added but it appears to be unreachable and may have sleep mode enabled.  Restart the program with your string connected");
                    }
                    return null;
                }
                var singleStringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.MacAddress == stringInfo.Gestalt.MacAddress && !string.IsNullOrEmpty(x.Value?.Gestalt?.MacAddress)).Select(x => x.Value).FirstOrDefault();
                if (singleStringInfo == null)
                {
                    AllStrings.stringInfo.Add(AllStrings.stringInfo.Count + 1, stringInfo);
                }

                // Check if this is in our saved string info already
                var savedStringInfoReadFromDB = DBFunctions.SavedStringInfo.Where(x => x.MacAddress == singleStringInfo?.Gestalt.MacAddress && !string.IsNullOrEmpty(x.MacAddress)).FirstOrDefault();
                if (savedStringInfoReadFromDB != null)
                {
                    DBFunctions.SaveData(7, (stringInfo?.Gestalt?.DeviceName ?? "UNKNOWN") + "::" + (stringInfo?.Gestalt?.Mac ?? "UNKNOWN"), 0, savedStringInfoReadFromDB.StartChannel, true, ipAddress, 1, DBFunctions.SettingValues.TargetFPSDefault, 100, 100, true, false, 1, stringInfo.GetLedCount(), stringInfo.Gestalt.BytesPerLed, stringInfo.Gestalt.ProductCode, stringInfo.Layout.Source);
                }
                else // This is a new string.
                {
                    string deviceName = stringInfo?.Gestalt?.DeviceName;

                    List<StringInfo> possibilities = AllStrings.stringInfo.Select(x => x.Value).Where(x => x?.Gestalt?.DeviceName == deviceName).ToList();

                    StringInfo possibleMatchingStringInfo = possibilities.Where(x => x.Gestalt.MacAddress != stringInfo?.Gestalt?.MacAddress && string.IsNullOrEmpty(x.Gestalt.MacAddress)).FirstOrDefault();

                    // This is an instance where we can update a previous entry in the DB and just copy the data over
                    if (possibleMatchingStringInfo != null)
                    {
                        var existingSettings = DBFunctions.SavedStringInfo.Where(x => x.MacAddress == possibleMatchingStringInfo.Gestalt.MacAddress).FirstOrDefault();
                        if (existingSettings != null)
                        {
                            existingSettings.MacAddress = stringInfo.Gestalt.MacAddress;
                            existingSettings.IPAddress = stringInfo.ParentIPAddress;
                            existingSettings.Length = stringInfo.GetLedCount();
                            existingSettings.BytesPerLed = stringInfo.Gestalt.BytesPerLed;
                            existingSettings.ProductCode = stringInfo.Gestalt.ProductCode;
                            existingSettings.Layout = stringInfo.Layout.Source;

                            Program.SavedStringInfo = DBFunctions.SaveData(savedStringInfo: existingSettings);
                        }
                        else
                        {
                            Program.SavedStringInfo = DBFunctions.SaveData(7, (stringInfo?.Gestalt?.DeviceName ?? "UNKNOWN") + "::" + (stringInfo?.Gestalt?.Mac ?? "UNKNOWN"), 0, 1, true, ipAddress, 1, DBFunctions.SettingValues.TargetFPSDefault, 100, 100, true, false, 1, stringInfo.GetLedCount(), stringInfo.Gestalt.BytesPerLed, stringInfo.Gestalt.ProductCode, stringInfo.Layout.Source);
                        }                        
                    }
                    else
                    {
                        Program.SavedStringInfo = DBFunctions.SaveData(7, (stringInfo?.Gestalt?.DeviceName ?? "UNKNOWN") + "::" + (stringInfo?.Gestalt?.Mac ?? "UNKNOWN"), 0, 1, true, ipAddress, 1, DBFunctions.SettingValues.TargetFPSDefault, 100, 100, true, false, 1, stringInfo.GetLedCount(), stringInfo.Gestalt.BytesPerLed, stringInfo.Gestalt.ProductCode, stringInfo.Layout.Source);
                    }
                }

                this.treeTwinklys.Invoke(new MethodInvoker(() =>
                {
                    this.treeTwinklys.Nodes.Clear();
                }));
                await AddTwinklyNodes();

                DBFunctions.DeleteFromIpRetryList(ipAddress);

                return ipAddress;
            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }

            if (addToRetryList) DBFunctions.SaveToIpRetry(ipAddress);

            return null;
        }
#endif
    }
}
