using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Timers;
using System.Net;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using Artnet2Twinkly;
using Telerik.WinControls.UI;
using System.Reflection.Emit;
using Telerik.WinControls;
using System.Security.Policy;

namespace Artnet2Twinkly
{
	public partial class frmInterface : RadForm
    {
        private List<String> retryList = new List<String>();
        private String version;
        private String latestVersion;
        private bool _universeMode = DBFunctions.SettingValues.UniverseMode;

        private MyTreeNode _selectedNode = null;

        private System.Timers.Timer timer = new System.Timers.Timer(100);
        private Bitmap _frontBuffer;

        private frmEditLayout _frmEditLayout = null;

        private int _maxUniverseNeeded = 1;
        private int _minUniverseNeeded = 1;
        private Boolean _stealNextDevice = false;
        private bool _skipChangeEvent = false;
        private String _groupToAddTo = "";
        private bool _isRendering = false;
        int _degree = 0;
        private Random random = new Random();
        private Boolean addingString = false;
        private bool _streaming = false;
        private bool _inLayoutEdit = false;
        private DateTime lastRefresh = DateTime.Now;
        private bool inAutoSet = false;

        private Color storedTestButtonColor;
        private System.ComponentModel.IContainer components = null;
        private OpenFileDialog dlgLoadFile;
        private Telerik.WinControls.Themes.Office2007BlackTheme office2007BlackTheme1;
        private Telerik.WinControls.Themes.Windows8Theme windows8Theme1;
        private Telerik.WinControls.Themes.Office2019DarkTheme office2019DarkTheme1;
        private Telerik.WinControls.Themes.Windows7Theme windows7Theme1;
        private RadPanel radPanel1;
        private RadPanel radPanel2;
        private RadButton btnBulkControl;
        private RadButton btnNewVersion;
        private RadButton btnAppSettings;
        private RadButton btnRemove;
        private RadButton btnAddDevice;
        private RadButton btnStream;
        private RadPanel radPanel3;
        private RadTreeView tvStrings;
        private RadGroupBox groupBox1;
        private RadCheckBox chkEnableFrameLimiter;
        private RadSpinEditor numAspectRatioXZ;
        private RadLabel lblAspectAdjustXZ;
        private RadSpinEditor numAspectRatioXY;
        private RadCheckBox chkEnableStream;
        private RadButton btnSaveChannel;
        private RadLabel lblAspectAdjustXY;
        private RadTextBox txtEndChannel;
        private RadLabel lblEndChannel;
        private RootRadElement object_fc1c5708_dc72_4f8e_9c4f_d237dcb1e3fe;
        private RadButton btnStringTest;
        private RadGroupBox radGroupBox1;
        private RadLabel txtArtnetInfo;
        private RadThemeManager radThemeManager1;
        private RadPanel radPanel5;
        private PictureBox pbLayoutPreview;
        private Telerik.WinControls.Themes.CrystalTheme crystalTheme1;
        private Telerik.WinControls.Themes.MaterialTheme materialTheme1;
        private Telerik.WinControls.Themes.Office2007SilverTheme office2007SilverTheme1;
        private Telerik.WinControls.Themes.HighContrastBlackTheme highContrastBlackTheme1;
        private Telerik.WinControls.Themes.TelerikMetroTouchTheme telerikMetroTouchTheme1;
        private RadLabel lblStartChannel;
        private ImageList imageList;
        private RadSpinEditor numStartChannel;
        private RadHScrollBar sbRotation;
        private RadLabel lblLayoutType;
        private RadTextBox txtLayoutType;
        private RadSplitButton btnEditLayout;
        private RadButton btnAdmin;
        private RadCheckBox chkPreview;
        private RadContextMenu radContextMenu1;
        private RadMenuItem mnuSetLength;
        private RadMenuItem mnuAddToGroup;
        private RadMenuItem mnuBrightness;
        private RadMenuItem mnuSetProperties;
        private RadMenuButtonItem btnManualLayoutRange;
        public RadMenuButtonItem btnEditSelectedNode;
        private RadMenuItem mnuBackupLayout;
        private RadMenuItem mnuRestoreLayout;
        private RadLabel lblChannel;
        private RadLabel lblUniverse;
        private RadSpinEditor numStartUniverse;
        private RadTextBox txtEndUniverse;
        private RadLabel lblFPS;
        private RadSpinEditor numFPS;

        public int GetUniverseCount() { return this._maxUniverseNeeded;}

        public frmInterface()
        {
            this.InitializeComponent();
            System.Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            this.version = string.Format("{0}.{1}.{2}.{3}", ver.Major, ver.Minor, ver.Build, ver.Revision);
            Telerik.WinControls.ThemeResolutionService.ApplicationThemeName = DBFunctions.SettingValues?.ThemeName.Replace(" ", "") ?? "Office2007Black";
            btnAdmin.Visible = Program.GetIsElevated();
            if(Program.GetIsLoggedIn() && DBFunctions.SettingValues.InstallationsFilter.Length > 0)
            {
                this.Text = "Artnet 2 Twinkly - " + string.Join(", ", DBFunctions.SettingValues.InstallationsFilter);
            }

            btnStream.Text = "Receive " + ((PROTOCOL_TYPE)DBFunctions.SettingValues.Protocol).ToString();
            if(!DBFunctions.License.IsAValidKey && !DBFunctions.SettingValues.SkipLicenseWarning)
            {
                MessageBox.Show("The state of this program is currently unlicenced.\r\n" +
                    "This disables pro support.\r\n" +
                    "To get or renew a license: " + (string.IsNullOrEmpty(DBFunctions.License?.RenewalMessage) ? "https://shop.example" : DBFunctions.License?.RenewalMessage));
            }
            if(DBFunctions.SettingValues.AutoStartStreaming)
            {
                btnStream.PerformClick();
            }
        }

        public frmEditLayout GetFrmEditLayout()
        {
            return _frmEditLayout;
        }

        public void SetLatestVersion(String ver)
        {
            this.latestVersion = ver;
            if (this.version != DBFunctions.SettingValues.IgnoreVersion && version != latestVersion)
            {
                btnNewVersion.Visible = true;
            }
        }

        public void SetStreaming(Boolean streaming)
        {
            if(_streaming != streaming)
            {
                btnStream.Invoke(new Action(() => btnStream.PerformClick()));
            }
        }

        public Boolean GetStreaming()
        {
            return _streaming;
        }

        public MyTreeNode GetSelectedNode()
        {
            return _selectedNode;
        }

        public void SelectNodeByText(String text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    tvStrings.SelectedNode = tvStrings.FindNodes(text)?.FirstOrDefault();
                }));
            }
            else
            {
                tvStrings.SelectedNode = tvStrings.FindNodes(text)?.FirstOrDefault();
            }
        }

        public String[] GetTreeviewDevices()
        {
            return tvStrings.Nodes
                .Select(x => x as MyTreeNode)
                .Where(x => x.DeviceType == DeviceType.Group || (x.DeviceType == DeviceType.TwinklyString && x.IsFound))
                .Select(x => x.Text)
                .ToArray();
        }

        private async void Interface_Load(object sender, EventArgs e)
        {
            ToolTip ToolTip1 = new ToolTip
            {
                AutoPopDelay = 5000,
                InitialDelay = 1000,
                ReshowDelay = 500,
                ShowAlways = true
            };
            ToolTip1.SetToolTip(this.btnAddDevice, "Add New Twinkly or virtual grid");
            ToolTip1.SetToolTip(this.btnRemove, "Deleting Existing");
            ToolTip1.SetToolTip(this.btnNewVersion, "New version is available.");
            ToolTip1.SetToolTip(this.sbRotation, "Rotates 3d models");
            ToolTip1.SetToolTip(this.chkEnableFrameLimiter, "When checked, framerate is locked to target fps (default 33).\nWarning: Some devices have been shown to crash or studder when \nframes come too fast to them.  You can set this on a per-\ndevice basis.  Note:  Obviously the sequence needs to be\n> target fps for it to have any effect.");
            ToolTip1.SetToolTip(this.btnAdmin, "This app is granted Administrator Access");

            Boolean need2save = false;
            if (Program.GetIsLoggedIn())
            {
                foreach (var savedDevice in DBFunctions.SavedStringInfos)
                {
                    if (string.IsNullOrEmpty(savedDevice.MacAddress))
                    {
                        var foundDevice = TwinklyObject.GetMatchingDeviceByMacAddress(savedDevice.MacAddress);
                        if (foundDevice == null) foundDevice = TwinklyObject.GetMatchingDeviceByName(savedDevice.StringName);
                        if (foundDevice != null && !string.IsNullOrEmpty(foundDevice.device.mac))
                        {
                            if (savedDevice.MacAddress != foundDevice.device.mac)
                            {
                                savedDevice.MacAddress = foundDevice.device.mac;
                                need2save = true;
                            }
                            if (savedDevice.StringName != foundDevice.device.name)
                            {
                                savedDevice.StringName = foundDevice.device.name;
                                need2save = true;
                            }
                            if (savedDevice.IPAddress != foundDevice.device.ip)
                            {
                                savedDevice.IPAddress = foundDevice.device.ip;
                                need2save = true;
                            }
                        }
                    }
                }
                btnAppSettings.BackColor = Color.LightGreen;
                ToolTip1.SetToolTip(this.btnAppSettings, "You are logged in to Twinkly's servers.");
            }
            else
            {
                btnAppSettings.BackColor = SystemColors.ButtonFace;
            }
            if (need2save)
            {
                DBFunctions.SaveToDisk(DBFunctions.SavedStringInfos);
            }

            Task.Run(() => Program.HandleIncomingConnections());

            AddSavedStringsToTreeview();
            AddAllGridsToTreeview();

            timer.Elapsed += (x, f) => TimerFunc();
            this.timer.Start();
            await Task.Run(async () => await AsyncLogIntoSaved());

            if (!Program.GetIsLoggedIn())
            {
                DBFunctions.SaveToDisk(DBFunctions.SavedStringInfos);
            }
            this.PopulateArtnetTextbox();
        }

        public void PopulateArtnetTextbox()
        {
            var isArtnet = DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.Artnet;
            var isSACN = DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.E131;
            var isDDP = DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DDP;
            var isTwinklySACN = DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.E131;
            String output = "<html>";
            if (_streaming)
            {
                if (isArtnet)
                {
                    output += "Received Universes:" + Environment.NewLine;
                    output += ArtNetReceiver.GetMinUniverseReceived().ToString() + "-" + ArtNetReceiver.GetMaxUniverseReceived().ToString() + Environment.NewLine;
                    output += "Universes needed:" + Environment.NewLine;
                    output += _minUniverseNeeded.ToString() + "-" + _maxUniverseNeeded.ToString() + Environment.NewLine;
                }
                else if(isTwinklySACN)
                {
                    output += "Received Universes:" + Environment.NewLine;
                    output += E131Receiver.GetMinUniverseReceived().ToString() + "-" + E131Receiver.GetMaxUniverseReceived().ToString() + Environment.NewLine;
                    output += "Universes needed:" + Environment.NewLine;
                    output += _minUniverseNeeded.ToString() + "-" + _maxUniverseNeeded.ToString() + Environment.NewLine;
                }
                output += "Received channels:" + Environment.NewLine;

                if(isArtnet)
                {
                    output += ArtNetReceiver.GetMinChannelReceived().ToString() + "-" + ArtNetReceiver.GetMaxChannelReceived().ToString() + Environment.NewLine;
                }
                else if (isTwinklySACN)
                {
                    output += E131Receiver.GetMinChannelReceived().ToString() + "-" + E131Receiver.GetMaxChannelReceived().ToString() + Environment.NewLine;
                }
                else if (isDDP)
                {
                    output += DDPReceiver.GetMinChannelReceived().ToString() + "-" + DDPReceiver.GetMaxChannelReceived().ToString() + Environment.NewLine;
                }
                output += "Transmitting IP:" + Environment.NewLine;
                if (isArtnet)
                {
                    output += ArtNetReceiver.GetLastPollPacketLocation();
                    output += Environment.NewLine;
                    output += "Received poll packet:" + Environment.NewLine;
                    output += ArtNetReceiver.GetPollPacketReceived() ? "Yes" : "No";
                }
                else if (isDDP)
                {
                    output += DDPReceiver.GetLastPollPacketLocation();
                    output += Environment.NewLine;
                }
            }
            else
            {
                if (isArtnet || isTwinklySACN)
                {
                    if (isArtnet)
                    {
                        output += "Listening IP:  " + ArtNetReceiver.GetListeningIP() + Environment.NewLine + "Controller Protocol:  Artnet" + Environment.NewLine;
                    }
                    else
                    {
                        output += "Listening IP:  " + Connection.GetLocalIP(true) + Environment.NewLine + "Controller Protocol:  DDP" + Environment.NewLine;
                    }
                    output += "String Protocol:  ws2811" + Environment.NewLine + "Channels Per Universe: " + DBFunctions.SettingValues.UniverseLength.ToString() + Environment.NewLine + "Current App Version:" + version + Environment.NewLine;
                }
                else if(isDDP)
                {
                    output += "Listening IPs:  localhost and public." + Environment.NewLine + "Controller Protocol:  DDP" + Environment.NewLine + "String Protocol:  ignored" + Environment.NewLine + "Current App Version:" + version + Environment.NewLine;
                }

                
                var endChannel = DBFunctions.GetEndChannel();
                var beginChannel = DBFunctions.GetBeginChannel();
                if (DBFunctions.SavedStringInfos.Count > 0 || DBFunctions.SavedGridInfos.Count > 0)
                {
                    if (endChannel > 0)
                    {
                        if (isArtnet)
                        {
                            _maxUniverseNeeded = (int)Math.Ceiling((double)endChannel / DBFunctions.SettingValues.UniverseLength) - 1 + DBFunctions.SettingValues.StartingUniverse;
                            _minUniverseNeeded = (int)Math.Ceiling((double)beginChannel / DBFunctions.SettingValues.UniverseLength) - 1 + DBFunctions.SettingValues.StartingUniverse;
                            output += "Universes Needed:  " + _minUniverseNeeded.ToString() + "-" + this._maxUniverseNeeded.ToString() + Environment.NewLine;
                        }
                        output += "Next Available Channel:  " + (endChannel + 1).ToString() + Environment.NewLine;
                    }
                }

                if (DBFunctions.License?.IsExpired() ?? true)
                {
                    output += "<b>Key is expired.  To renew:  " + (string.IsNullOrEmpty(DBFunctions.License?.RenewalMessage) ? "https://shop.example" : DBFunctions.License.RenewalMessage) + "</b>" + Environment.NewLine;
                }
                else
                {
                    if (DBFunctions.License != null)
                    {
                        output += "Licensed to: " + Environment.NewLine + DBFunctions.License.LicensedTo + Environment.NewLine;
                        if (DBFunctions.License.ExpirationDate.HasValue)
                        {
                            output += "Renewal due: " + DBFunctions.License.ExpirationDate.Value.ToShortDateString();
                        }
                    }
                }
                if(!DBFunctions.License.DisableUpdateCheck)
                {
                    output += "<br><b>Check out our custom ip67 power supplies" + Environment.NewLine +
                        "and extensions at <a href='https://shop.example/extensions'>https://shop.example</a></b></html>";
                }
            }
            if(Thread.CurrentThread.IsBackground)
            {
                txtArtnetInfo.Invoke(new Action(() =>
                {
                    txtArtnetInfo.Text = output;
                }));
            }
            else
            {
                txtArtnetInfo.Text = output;
            }
        }

        private async Task<Boolean> AsyncLogIntoSaved()
        {
            var savedStringInfos = DBFunctions.SavedStringInfos.ToList();
            List<String> loginList = new List<String>();
            List<Task<String>> tasks = new List<Task<String>>();
            if (Program.GetIsLoggedIn())
            {
                List<String> twinklyObjectIpAddresses = TwinklyObject.GetFilteredIpAddresses();
                foreach (String ip in twinklyObjectIpAddresses)
                {
                    retryList.Add(ip);
                    tasks.Add(SingleStringLogin(ip));
                }
            }
            else
            {
                foreach (SavedStringInfo savedStringInfo in savedStringInfos)
                {
                    if(savedStringInfo.IPAddress != null)
                    {
                        tasks.Add(SingleStringLogin(savedStringInfo.IPAddress));
                        retryList.Add(savedStringInfo.IPAddress);
                    }
                }
            }

            await Task.WhenAll(tasks);
            AutoUpdateSavedIPAndMacAddresses();

            return true;
        }

        private async Task<Boolean> AsyncFindNewStringsAuto()
        {
            var foundDevices = await TwinklyDetector.LocateAsync();
            List<String> ipAddresses = foundDevices.Select(x => x.Item2).ToList();
            List<SavedStringInfo> savedStringInfos = DBFunctions.SavedStringInfos.ToList();
            String localIP = Connection.GetLocalIP(true);
            String[] splitIP = localIP.Split('.');
            List<Task<String>> tasks = new List<Task<String>>();
            foreach (String ipAddress in AllStrings.stringInfo.Select(x => x.Value?.OAuth.IPAddress))
            {
                ipAddresses.Remove(ipAddress);
            }
            ipAddresses.Remove(localIP);
            tasks = new List<Task<String>>();
            foreach (String ipAddress in ipAddresses)
            {
                tasks.Add(Connection.DiscoverString(ipAddress));
            }
            while (tasks.Any())
            {
                Task<String> finishedTask = await Task.WhenAny(tasks);
                tasks.Remove(finishedTask);
                if (finishedTask.Result != "")
                {
                    await SingleStringLogin(finishedTask.Result);
                }
            }
            AutoUpdateSavedIPAndMacAddresses();
            return true;
        }

        private void AutoUpdateSavedIPAndMacAddresses()
        {
            foreach (var kvp in AllStrings.stringInfo)
            {
                if (kvp.Value != null)
                {
                    for (int i = 0; i < DBFunctions.SavedStringInfos.Count; ++i)
                    {
                        if (DBFunctions.SavedStringInfos[i].MacAddress == kvp.Value.Gestalt.MacAddress && !string.IsNullOrEmpty(kvp.Value.Gestalt.MacAddress) && DBFunctions.SavedStringInfos[i].IPAddress != kvp.Value.OAuth.IPAddress)
                        {
                            DBFunctions.SavedStringInfos[i].IPAddress = kvp.Value.OAuth.IPAddress;
                            DBFunctions.AddOrUpdate(DBFunctions.SavedStringInfos[i]);
                        }
                    }
                }
            }
        }

        public void AddSavedStringsToTreeview()
        {
            //This copies the stringinfos from the db and uses the info to create a tree structure.

            if(Program.GetIsLoggedIn())
            {
                foreach(var installation in TwinklyObject.GetMainObject().objects)
                {
                    var filter = DBFunctions.SettingValues.InstallationsFilter.ToList();

                    if (filter.Contains(installation.installation?.id.ToString()) || DBFunctions.SettingValues.InstallationsFilter.Length == 0)
                    {
                        if (installation.devices.Length > 1)
                        {
                            MyTreeNode groupNode = new MyTreeNode(installation.name, installation.name, null, Color.DarkGreen, false, false, DeviceType.Group);
                            foreach (var device in installation.devices)
                            {
                                AddNode(new MyTreeNode(device.device.name, device.device.name, device.device.mac, Color.Gray, true, false, DeviceType.TwinklyString), groupNode);
                            }
                            AddNode(groupNode, null);
                        }
                        else if (installation.devices.Length == 1)
                        {
                            AddNode(new MyTreeNode(installation.name, installation.name, installation.devices[0].device.mac, Color.Gray, false, false, DeviceType.TwinklyString), null);
                        }
                    }
                }
            }
            else
            {
                List<SavedStringInfo> savedStringInfos = DBFunctions.SavedStringInfos;
                foreach (SavedStringInfo savedStringInfo in savedStringInfos)
                {
                    AddNode(new MyTreeNode(savedStringInfo.StringName, savedStringInfo.StringName, savedStringInfo.MacAddress, Color.Gray, false, false, DeviceType.TwinklyString), null);
                }
            }
        }

        public async Task<String> SingleStringLogin(String ipAddress, Boolean addToRetryList = true)
        {
#if OTHER_VERSION // written against another version's StringInfo; this version's login is singleStringLogin
            if (ipAddress != null && !AllStrings.stringInfo.ContainsKey(AllStrings.GetStringCount() + 1))
            {
                Int32 mapKey = AllStrings.GetStringCount() + 1;
                AllStrings.stringInfo[mapKey] = new StringInfo();
                var oauthResult = await AllStrings.stringInfo[mapKey].LoginAsync(ipAddress);
                if (oauthResult)
                {
                    String macAddress = await AllStrings.stringInfo[mapKey].AuthCheckAsync();
                    if (macAddress == "")
                    {
                        if(addToRetryList) AddToRetryList(ipAddress);
                        return "";
                    }

                    var filteredInfos = DBFunctions.SavedStringInfos.Where(x => x.MacAddress == macAddress).ToList();
                    filteredInfos.AddRange(DBFunctions.SavedGridInfos.Where(x => x.MacAddress == macAddress).ToList());

                    if (filteredInfos.Count > 0)
                    {
                        Boolean tagExists = await AllStrings.stringInfo[mapKey].verifyTag(filteredInfos[0].IPAddress);
                        if (!tagExists)
                        {
                            await AllStrings.stringInfo[mapKey].ConfigSocket();
                            await AllStrings.stringInfo[mapKey].SetDeviceSocketTag();
                            await AllStrings.stringInfo[mapKey].MakeDeviceSocketLive();
                        }

                        foreach (var savedStringInfo in filteredInfos)
                        {
                            await this.SetString(savedStringInfo, AllStrings.stringInfo[mapKey]);
                        }
                    }
                    else
                    {
                        if(this.addingString)
                        {
                            await AllStrings.stringInfo[mapKey].InfoCheck();
                            await AllStrings.stringInfo[mapKey].GestaltCheckAsync();

                            await AllStrings.stringInfo[mapKey].ConfigSocket();

                            var tagExists = await AllStrings.stringInfo[mapKey].verifyTag(ipAddress);
                            if (!tagExists)
                            {
                                await AllStrings.stringInfo[mapKey].SetDeviceSocketTag();
                                await AllStrings.stringInfo[mapKey].MakeDeviceSocketLive();
                            }

                            SavedStringInfo ssi = new SavedStringInfo()
                            {
                                IPAddress = ipAddress,
                                MacAddress = await AllStrings.stringInfo[mapKey].gestaltCheck.GetMacAddressByInst(this.version),
                                StringName = await AllStrings.stringInfo[mapKey].gestaltCheck.GetGestaltByInst(this.version, "device_name")
                            };
                            DBFunctions.AddOrUpdate(ssi);
                            AddNode(new MyTreeNode(ssi.StringName, ssi.StringName, ssi.MacAddress, Color.Gray, false, false, DeviceType.TwinklyString));
                            this.addingString = false;
                            await this.SetString(ssi, AllStrings.stringInfo[mapKey]);
                        }
                    }

                    await AllStrings.stringInfo[mapKey].SetFriendlyName();
                    var colorData = new ColorData(this, AllStrings.stringInfo[mapKey].gestaltCheck, macAddress);

                    AllStrings.stringInfo[mapKey].sendData = () => colorData.GetStreamingData();

                    AllStrings.stringInfo[mapKey].sendDataGrid = (a, b, c) => colorData.GetStreamingDataGrid(a);
                    AllStrings.stringInfo[mapKey].IsMyData = (a) => { if (!_streaming || colorData.IsGridDevice) { return false; } return colorData.IsMyData(a._universe); };
                    AllStrings.stringInfo[mapKey].renderingPasswordChallenge = async () => await colorData.GeneratePasswordChallengeResponseAsync(AllStrings.stringInfo[mapKey]);
                    AllStrings.stringInfo[mapKey].getDesiredFPS = () => colorData.GetDesiredFPS();

                    switch (AllStrings.stringInfo[mapKey].StringLayout)
                    {
                        case LAYOUT_TYPE_FROM_TWINKLY.STRIP:

                            byte[] data = new byte[600];
                            SetGridStream(AllStrings.stringInfo[mapKey], data);

                            break;
                        case LAYOUT_TYPE_FROM_TWINKLY.ELEMENTS:
                        case LAYOUT_TYPE_FROM_TWINKLY.PLANAR:
                        case LAYOUT_TYPE_FROM_TWINKLY.CUBE:
                            break;
                        default:
                            throw new Exception("Unknown stringlayout setting");
                    }

                    if (addToRetryList && retryList.Contains(ipAddress))
                    {
                        retryList.Remove(ipAddress);
                    }

                    return AllStrings.stringInfo[mapKey].device_name;
                }
            }

            return "";
#else
            return await singleStringLogin(ipAddress, addToRetryList);
#endif
        }

        private void AddToRetryList(String ipAddress)
        {
            if (!this.retryList.Contains(ipAddress))
            {
                this.retryList.Add(ipAddress);
            }
        }

        private void pbLayoutPreviewPaint(object sender, PaintEventArgs e)
        {
            if(_frontBuffer != null)
            {
                e.Graphics.DrawImage(_frontBuffer, 0, 0);
            }
        }

        internal void AddAllGridsToTreeview()
        {
            var theme = Telerik.WinControls.ThemeResolutionService.ApplicationThemeName;
            Color textColor = ((theme == "HighContrastBlack" || theme == "Office2019Dark")) ? Color.White : Color.Black;

            MyTreeNode virtualNode = tvStrings.Nodes.Cast<MyTreeNode>().Where(x => x.Name == "Virtual").FirstOrDefault();
            if(virtualNode != null)
            {
                tvStrings.Nodes.Remove(virtualNode);
            }
            virtualNode = new MyTreeNode()
            {
                Name = "Virtual",
                Text = "Virtual",
                DeviceType = DeviceType.Category
            };

            foreach(SavedGridInfo savedGridInfo in DBFunctions.SavedGridInfos)
            {
                virtualNode.Nodes.Add(new MyTreeNode(savedGridInfo.GridName, savedGridInfo.GridName, null, textColor, false, true, DeviceType.Grid));
            }
            if(virtualNode.Nodes.Count > 0)
            {
                AddNode(virtualNode, null);
            }
        }

        private void RemoveNode(MyTreeNode node)
        {
            if (Thread.CurrentThread.IsBackground)
            {
                tvStrings.Invoke(new Action(() =>
                {
                    tvStrings.Nodes.Remove(node);
                }));
            }
            else
            {
                tvStrings.Nodes.Remove(node);
            }
        }

        private void SetEnabled(RadControl control, Boolean enabled)
        {
            try
            {
                if (Thread.CurrentThread.IsBackground)
                {
                    control.Invoke(new Action(() =>
                    {
                        control.Enabled = enabled;
                    }));
            }
            else
            {
                    control.Enabled = enabled;
            }
            }
            catch (Exception) { };
        }

        private void SetVisibility(Object control, Boolean visible)
        {
            if(control is RadControl)
            {
                try
                {
                    if (Thread.CurrentThread.IsBackground)
                    {
                        ((RadControl)control).Invoke(new Action(() =>
                        {
                            ((RadControl)control).Visible = visible;
                        }));
                    }
                    else
                    {
                        ((RadControl)control).Visible = visible;
                     }
                }
                catch (Exception) { };
            }
        }
    }
}
