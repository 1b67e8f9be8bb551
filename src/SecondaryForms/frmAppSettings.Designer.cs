namespace Artnet2Twinkly
{
    partial class frmAppSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAppSettings));
            numBytesPerUniverse = new System.Windows.Forms.NumericUpDown();
            lblBytesPerUniverse = new Telerik.WinControls.UI.RadLabel();
            btnSaveSettings = new Telerik.WinControls.UI.RadButton();
            groupBox1 = new Telerik.WinControls.UI.RadGroupBox();
            radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
            lblOffTime = new Telerik.WinControls.UI.RadLabel();
            lblOnTime = new Telerik.WinControls.UI.RadLabel();
            dtOffTime = new Telerik.WinControls.UI.RadDateTimePicker();
            dtOnTime = new Telerik.WinControls.UI.RadDateTimePicker();
            chkAutoTurnOff = new Telerik.WinControls.UI.RadCheckBox();
            btnLoginToTwinkly = new Telerik.WinControls.UI.RadButton();
            btnExportLogFile = new Telerik.WinControls.UI.RadButton();
            saveFileDialog = new Telerik.WinControls.UI.RadSaveFileDialog();
            label1 = new Telerik.WinControls.UI.RadLabel();
            chkDisableAutoLoginPrompt = new Telerik.WinControls.UI.RadCheckBox();
            rddbThemePicker = new Telerik.WinControls.UI.RadDropDownButton();
            radMenuButtonItem1 = new Telerik.WinControls.UI.RadMenuButtonItem();
            radMenuButtonItem2 = new Telerik.WinControls.UI.RadMenuButtonItem();
            radMenuButtonItem3 = new Telerik.WinControls.UI.RadMenuButtonItem();
            radMenuButtonItem4 = new Telerik.WinControls.UI.RadMenuButtonItem();
            radMenuButtonItem5 = new Telerik.WinControls.UI.RadMenuButtonItem();
            radMenuButtonItem6 = new Telerik.WinControls.UI.RadMenuButtonItem();
            radMenuButtonItem7 = new Telerik.WinControls.UI.RadMenuButtonItem();
            radMenuButtonItem8 = new Telerik.WinControls.UI.RadMenuButtonItem();
            radMenuButtonItem9 = new Telerik.WinControls.UI.RadMenuButtonItem();
            radMenuButtonItem10 = new Telerik.WinControls.UI.RadMenuButtonItem();
            ddlDefaultMode = new Telerik.WinControls.UI.RadDropDownList();
            chkSortTwinklySquare = new Telerik.WinControls.UI.RadCheckBox();
            btnEnableWebServer = new Telerik.WinControls.UI.RadButton();
            lblWebServerEnabled = new Telerik.WinControls.UI.RadLabel();
            chkLocalArtnet = new Telerik.WinControls.UI.RadCheckBox();
            txtLicenseKey = new Telerik.WinControls.UI.RadTextBox();
            lblLicenseKey = new Telerik.WinControls.UI.RadLabel();
            chkStreamOnLaunch = new Telerik.WinControls.UI.RadCheckBox();
            chkLicenseExpiredNag = new Telerik.WinControls.UI.RadCheckBox();
            btnBackupSettings = new Telerik.WinControls.UI.RadButton();
            btnRestoreSettings = new Telerik.WinControls.UI.RadButton();
            loadFileDialog = new System.Windows.Forms.OpenFileDialog();
            chkSetGroupChannelsAlphabetically = new Telerik.WinControls.UI.RadCheckBox();
            lvInstallations = new Telerik.WinControls.UI.RadCheckedListBox();
            radLabel1 = new Telerik.WinControls.UI.RadLabel();
            radGroupBox4 = new Telerik.WinControls.UI.RadGroupBox();
            numStartingIndex = new System.Windows.Forms.NumericUpDown();
            radLabel2 = new Telerik.WinControls.UI.RadLabel();
            numInterval = new System.Windows.Forms.NumericUpDown();
            chkIndexAdvance = new System.Windows.Forms.CheckBox();
            chkTestAdvanced = new System.Windows.Forms.CheckBox();
            radGroupBox5 = new Telerik.WinControls.UI.RadGroupBox();
            btnOpenFolder = new System.Windows.Forms.Button();
            lblStartingUniverse = new Telerik.WinControls.UI.RadLabel();
            numStartingUniverse = new System.Windows.Forms.NumericUpDown();
            ddlProtocol = new Telerik.WinControls.UI.RadDropDownList();
            radLabel3 = new Telerik.WinControls.UI.RadLabel();
            ddlDefaultExport = new Telerik.WinControls.UI.RadDropDownList();
            radLabel4 = new Telerik.WinControls.UI.RadLabel();
            chkUniverseMode = new Telerik.WinControls.UI.RadCheckBox();
            ((System.ComponentModel.ISupportInitialize)numBytesPerUniverse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblBytesPerUniverse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnSaveSettings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupBox1).BeginInit();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)radGroupBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblOffTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblOnTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dtOffTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dtOnTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkAutoTurnOff).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnLoginToTwinkly).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnExportLogFile).BeginInit();
            ((System.ComponentModel.ISupportInitialize)label1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkDisableAutoLoginPrompt).BeginInit();
            ((System.ComponentModel.ISupportInitialize)rddbThemePicker).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ddlDefaultMode).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkSortTwinklySquare).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnEnableWebServer).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblWebServerEnabled).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkLocalArtnet).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtLicenseKey).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblLicenseKey).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkStreamOnLaunch).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkLicenseExpiredNag).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnBackupSettings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnRestoreSettings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkSetGroupChannelsAlphabetically).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lvInstallations).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radLabel1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radGroupBox4).BeginInit();
            radGroupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numStartingIndex).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radLabel2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numInterval).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radGroupBox5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStartingUniverse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numStartingUniverse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ddlProtocol).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radLabel3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ddlDefaultExport).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radLabel4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkUniverseMode).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // numBytesPerUniverse
            // 
            numBytesPerUniverse.Location = new System.Drawing.Point(139, 80);
            numBytesPerUniverse.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            numBytesPerUniverse.Maximum = new decimal(new int[] { 512, 0, 0, 0 });
            numBytesPerUniverse.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numBytesPerUniverse.Name = "numBytesPerUniverse";
            numBytesPerUniverse.Size = new System.Drawing.Size(100, 20);
            numBytesPerUniverse.TabIndex = 33;
            numBytesPerUniverse.Value = new decimal(new int[] { 510, 0, 0, 0 });
            // 
            // lblBytesPerUniverse
            // 
            lblBytesPerUniverse.AutoSize = false;
            lblBytesPerUniverse.Location = new System.Drawing.Point(15, 78);
            lblBytesPerUniverse.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblBytesPerUniverse.Name = "lblBytesPerUniverse";
            lblBytesPerUniverse.Size = new System.Drawing.Size(115, 32);
            lblBytesPerUniverse.TabIndex = 32;
            lblBytesPerUniverse.Text = "Bytes per Universe";
            // 
            // btnSaveSettings
            // 
            btnSaveSettings.Location = new System.Drawing.Point(616, 533);
            btnSaveSettings.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btnSaveSettings.Name = "btnSaveSettings";
            btnSaveSettings.Size = new System.Drawing.Size(157, 23);
            btnSaveSettings.TabIndex = 34;
            btnSaveSettings.Text = "Save";
            btnSaveSettings.Click += btnSaveSettings_Click;
            // 
            // groupBox1
            // 
            groupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            groupBox1.Controls.Add(radGroupBox1);
            groupBox1.Controls.Add(lblOffTime);
            groupBox1.Controls.Add(lblOnTime);
            groupBox1.Controls.Add(dtOffTime);
            groupBox1.Controls.Add(dtOnTime);
            groupBox1.HeaderText = "Streaming Scheduler";
            groupBox1.Location = new System.Drawing.Point(345, 15);
            groupBox1.Margin = new System.Windows.Forms.Padding(4);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new System.Windows.Forms.Padding(4);
            groupBox1.Size = new System.Drawing.Size(245, 109);
            groupBox1.TabIndex = 39;
            groupBox1.TabStop = false;
            groupBox1.Text = "Streaming Scheduler";
            // 
            // radGroupBox1
            // 
            radGroupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            radGroupBox1.HeaderText = "Streaming Scheduler";
            radGroupBox1.Location = new System.Drawing.Point(8, 261);
            radGroupBox1.Margin = new System.Windows.Forms.Padding(4);
            radGroupBox1.Name = "radGroupBox1";
            radGroupBox1.Padding = new System.Windows.Forms.Padding(4);
            radGroupBox1.Size = new System.Drawing.Size(245, 109);
            radGroupBox1.TabIndex = 44;
            radGroupBox1.TabStop = false;
            radGroupBox1.Text = "Streaming Scheduler";
            // 
            // lblOffTime
            // 
            lblOffTime.Location = new System.Drawing.Point(21, 62);
            lblOffTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblOffTime.Name = "lblOffTime";
            lblOffTime.Size = new System.Drawing.Size(49, 18);
            lblOffTime.TabIndex = 43;
            lblOffTime.Text = "Off Time";
            // 
            // lblOnTime
            // 
            lblOnTime.Location = new System.Drawing.Point(21, 31);
            lblOnTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblOnTime.Name = "lblOnTime";
            lblOnTime.Size = new System.Drawing.Size(49, 18);
            lblOnTime.TabIndex = 42;
            lblOnTime.Text = "On Time";
            //
            // dtOffTime
            //
            dtOffTime.CustomFormat = "hh:mm";
            dtOffTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            dtOffTime.Location = new System.Drawing.Point(80, 57);
            dtOffTime.Margin = new System.Windows.Forms.Padding(4);
            dtOffTime.Name = "dtOffTime";
            dtOffTime.ShowCheckBox = true;
            dtOffTime.ShowUpDown = true;
            dtOffTime.Size = new System.Drawing.Size(156, 20);
            dtOffTime.TabIndex = 39;
            dtOffTime.TabStop = false;
            dtOffTime.Text = "10:16:59 PM";
            dtOffTime.Value = new System.DateTime(2022, 12, 7, 22, 16, 59, 555);
            // 
            // dtOnTime
            // 
            dtOnTime.CustomFormat = "hh:mm";
            dtOnTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            dtOnTime.Location = new System.Drawing.Point(80, 25);
            dtOnTime.Margin = new System.Windows.Forms.Padding(4);
            dtOnTime.Name = "dtOnTime";
            dtOnTime.ShowCheckBox = true;
            dtOnTime.ShowUpDown = true;
            dtOnTime.Size = new System.Drawing.Size(156, 20);
            dtOnTime.TabIndex = 38;
            dtOnTime.TabStop = false;
            dtOnTime.Text = "10:16:59 PM";
            dtOnTime.Value = new System.DateTime(2022, 12, 7, 22, 16, 59, 606);
            // 
            // chkAutoTurnOff
            // 
            chkAutoTurnOff.AutoSize = false;
            chkAutoTurnOff.Location = new System.Drawing.Point(12, 195);
            chkAutoTurnOff.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            chkAutoTurnOff.Name = "chkAutoTurnOff";
            chkAutoTurnOff.Size = new System.Drawing.Size(290, 130);
            chkAutoTurnOff.TabIndex = 40;
            chkAutoTurnOff.Text = resources.GetString("chkAutoTurnOff.Text");
            chkAutoTurnOff.TextWrap = true;
            // 
            // btnLoginToTwinkly
            // 
            btnLoginToTwinkly.Location = new System.Drawing.Point(345, 151);
            btnLoginToTwinkly.Margin = new System.Windows.Forms.Padding(4);
            btnLoginToTwinkly.Name = "btnLoginToTwinkly";
            btnLoginToTwinkly.Size = new System.Drawing.Size(236, 28);
            btnLoginToTwinkly.TabIndex = 41;
            btnLoginToTwinkly.Text = "Login to Twinkly Servers";
            btnLoginToTwinkly.Click += btnLoginToTwinkly_Click;
            // 
            // btnExportLogFile
            // 
            btnExportLogFile.Location = new System.Drawing.Point(614, 141);
            btnExportLogFile.Margin = new System.Windows.Forms.Padding(4);
            btnExportLogFile.Name = "btnExportLogFile";
            btnExportLogFile.Size = new System.Drawing.Size(157, 28);
            btnExportLogFile.TabIndex = 42;
            btnExportLogFile.Text = "Export initialization log";
            btnExportLogFile.Click += btnExportLogFile_Click;
            // 
            // saveFileDialog
            //
            saveFileDialog.FileName = "Initialization_log";
            saveFileDialog.Filter = "Text|*.txt";
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(-17, 241);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(2, 2);
            label1.TabIndex = 43;
            // 
            // chkDisableAutoLoginPrompt
            // 
            chkDisableAutoLoginPrompt.Location = new System.Drawing.Point(25, 386);
            chkDisableAutoLoginPrompt.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            chkDisableAutoLoginPrompt.Name = "chkDisableAutoLoginPrompt";
            chkDisableAutoLoginPrompt.Size = new System.Drawing.Size(179, 18);
            chkDisableAutoLoginPrompt.TabIndex = 44;
            chkDisableAutoLoginPrompt.Text = "Disable automatic login prompt";
            // 
            // rddbThemePicker
            //
            rddbThemePicker.Items.AddRange(new Telerik.WinControls.RadItem[] { radMenuButtonItem1, radMenuButtonItem2, radMenuButtonItem3, radMenuButtonItem4, radMenuButtonItem5, radMenuButtonItem6, radMenuButtonItem7, radMenuButtonItem8, radMenuButtonItem9, radMenuButtonItem10 });
            rddbThemePicker.Location = new System.Drawing.Point(614, 185);
            rddbThemePicker.Name = "rddbThemePicker";
            rddbThemePicker.Size = new System.Drawing.Size(157, 33);
            rddbThemePicker.TabIndex = 48;
            rddbThemePicker.Text = "Theme";
            // 
            // radMenuButtonItem1
            // 
            radMenuButtonItem1.Name = "radMenuButtonItem1";
            radMenuButtonItem1.Text = "Office 2007 Black";
            radMenuButtonItem1.Click += Theme_Click;

            // 
            // radMenuButtonItem2
            // 
            radMenuButtonItem2.Name = "radMenuButtonItem2";
            radMenuButtonItem2.Text = "Fluent";
            radMenuButtonItem2.Click += Theme_Click;

            // 
            // radMenuButtonItem3
            // 
            radMenuButtonItem3.Name = "radMenuButtonItem3";
            radMenuButtonItem3.Text = "Windows 8";
            radMenuButtonItem3.Click += Theme_Click;
            // 
            // radMenuButtonItem4
            // 
            radMenuButtonItem4.Name = "radMenuButtonItem4";
            radMenuButtonItem4.Text = "Windows 7";
            radMenuButtonItem4.Click += Theme_Click;
            // 
            // radMenuButtonItem5
            // 
            radMenuButtonItem5.Name = "radMenuButtonItem5";
            radMenuButtonItem5.Text = "High Contrast Black";
            radMenuButtonItem5.Click += Theme_Click;
            // 
            // radMenuButtonItem6
            // 
            radMenuButtonItem6.Name = "radMenuButtonItem6";
            radMenuButtonItem6.Text = "Crystal";
            radMenuButtonItem6.Click += Theme_Click;
            // 
            // radMenuButtonItem7
            // 
            radMenuButtonItem7.Name = "radMenuButtonItem7";
            radMenuButtonItem7.Text = "Material";
            radMenuButtonItem7.Click += Theme_Click;
            // 
            // radMenuButtonItem8
            // 
            radMenuButtonItem8.Name = "radMenuButtonItem8";
            radMenuButtonItem8.Text = "Office 2007 Silver";
            radMenuButtonItem8.Click += Theme_Click;
            // 
            // radMenuButtonItem9
            // 
            radMenuButtonItem9.Name = "radMenuButtonItem9";
            radMenuButtonItem9.Text = "Office 2019 Dark";
            radMenuButtonItem9.Click += Theme_Click;
            // 
            // radMenuButtonItem10
            // 
            radMenuButtonItem10.Name = "radMenuButtonItem10";
            radMenuButtonItem10.Text = "Telerik Metro Touch";
            radMenuButtonItem10.Click += Theme_Click;
            // 
            // ddlDefaultMode
            // 
            ddlDefaultMode.DropDownAnimationEnabled = true;
            ddlDefaultMode.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            ddlDefaultMode.Location = new System.Drawing.Point(25, 346);
            ddlDefaultMode.Name = "ddlDefaultMode";
            ddlDefaultMode.Size = new System.Drawing.Size(125, 20);
            ddlDefaultMode.TabIndex = 0;
            // 
            // chkSortTwinklySquare
            // 
            chkSortTwinklySquare.Location = new System.Drawing.Point(368, 308);
            chkSortTwinklySquare.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            chkSortTwinklySquare.Name = "chkSortTwinklySquare";
            chkSortTwinklySquare.Size = new System.Drawing.Size(160, 32);
            chkSortTwinklySquare.TabIndex = 51;
            chkSortTwinklySquare.Text = "<html>Sort Twinkly Square mapping<br />(must be a rectangle)</html>";
            // 
            // btnEnableWebServer
            // 
            btnEnableWebServer.Location = new System.Drawing.Point(345, 193);
            btnEnableWebServer.Margin = new System.Windows.Forms.Padding(4);
            btnEnableWebServer.Name = "btnEnableWebServer";
            btnEnableWebServer.Size = new System.Drawing.Size(236, 28);
            btnEnableWebServer.TabIndex = 42;
            btnEnableWebServer.Text = "Enable Public Web Server (Admin)";
            btnEnableWebServer.Click += btnEnableWebServer_Click;
            // 
            // lblWebServerEnabled
            // 
            lblWebServerEnabled.AutoSize = false;
            lblWebServerEnabled.Location = new System.Drawing.Point(366, 228);
            lblWebServerEnabled.Name = "lblWebServerEnabled";
            lblWebServerEnabled.Size = new System.Drawing.Size(189, 34);
            lblWebServerEnabled.TabIndex = 52;
            lblWebServerEnabled.Text = "<html>Web Server is <span style=\"color: #ff0000\">Disabled</span> on public ip.</html>";
            lblWebServerEnabled.TextAlignment = System.Drawing.ContentAlignment.TopCenter;
            // 
            // chkLocalArtnet
            // 
            chkLocalArtnet.Location = new System.Drawing.Point(44, 45);
            chkLocalArtnet.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            chkLocalArtnet.Name = "chkLocalArtnet";
            chkLocalArtnet.Size = new System.Drawing.Size(163, 18);
            chkLocalArtnet.TabIndex = 53;
            chkLocalArtnet.Text = "Listen for artnet on localhost";
            // 
            // txtLicenseKey
            // 
            txtLicenseKey.Location = new System.Drawing.Point(615, 420);
            txtLicenseKey.Multiline = true;
            txtLicenseKey.Name = "txtLicenseKey";
            txtLicenseKey.RootElement.StretchVertically = true;
            txtLicenseKey.Size = new System.Drawing.Size(158, 68);
            txtLicenseKey.TabIndex = 54;
            // 
            // lblLicenseKey
            // 
            lblLicenseKey.Location = new System.Drawing.Point(615, 399);
            lblLicenseKey.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblLicenseKey.Name = "lblLicenseKey";
            lblLicenseKey.Size = new System.Drawing.Size(89, 18);
            lblLicenseKey.TabIndex = 55;
            lblLicenseKey.Text = "New License Key";
            // 
            // chkStreamOnLaunch
            // 
            chkStreamOnLaunch.Location = new System.Drawing.Point(25, 422);
            chkStreamOnLaunch.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            chkStreamOnLaunch.Name = "chkStreamOnLaunch";
            chkStreamOnLaunch.Size = new System.Drawing.Size(185, 18);
            chkStreamOnLaunch.TabIndex = 56;
            chkStreamOnLaunch.Text = "Enable streaming when launched";
            // 
            // chkLicenseExpiredNag
            // 
            chkLicenseExpiredNag.Location = new System.Drawing.Point(25, 456);
            chkLicenseExpiredNag.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            chkLicenseExpiredNag.Name = "chkLicenseExpiredNag";
            chkLicenseExpiredNag.Size = new System.Drawing.Size(154, 18);
            chkLicenseExpiredNag.TabIndex = 58;
            chkLicenseExpiredNag.Text = "Skip license expired popup";
            // 
            // btnBackupSettings
            // 
            btnBackupSettings.Location = new System.Drawing.Point(614, 25);
            btnBackupSettings.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btnBackupSettings.Name = "btnBackupSettings";
            btnBackupSettings.Size = new System.Drawing.Size(157, 23);
            btnBackupSettings.TabIndex = 59;
            btnBackupSettings.Text = "Backup Settings";
            btnBackupSettings.Click += btnBackupSettings_Click;
            // 
            // btnRestoreSettings
            // 
            btnRestoreSettings.Location = new System.Drawing.Point(614, 69);
            btnRestoreSettings.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btnRestoreSettings.Name = "btnRestoreSettings";
            btnRestoreSettings.Size = new System.Drawing.Size(157, 49);
            btnRestoreSettings.TabIndex = 60;
            btnRestoreSettings.Text = "Restore Settings";
            btnRestoreSettings.Click += btnRestoreSettings_Click;
            // 
            // loadFileDialog
            // 
            loadFileDialog.FileName = "openFileDialog1";
            // 
            // chkSetGroupChannelsAlphabetically
            // 
            chkSetGroupChannelsAlphabetically.Location = new System.Drawing.Point(25, 494);
            chkSetGroupChannelsAlphabetically.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            chkSetGroupChannelsAlphabetically.Name = "chkSetGroupChannelsAlphabetically";
            chkSetGroupChannelsAlphabetically.Size = new System.Drawing.Size(188, 18);
            chkSetGroupChannelsAlphabetically.TabIndex = 63;
            chkSetGroupChannelsAlphabetically.Text = "Set group channels alphabetically";
            // 
            // lvInstallations
            // 
            lvInstallations.Location = new System.Drawing.Point(614, 281);
            lvInstallations.MultiSelect = true;
            lvInstallations.Name = "lvInstallations";
            lvInstallations.Size = new System.Drawing.Size(157, 95);
            lvInstallations.TabIndex = 65;
            // 
            // radLabel1
            // 
            radLabel1.Location = new System.Drawing.Point(614, 262);
            radLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            radLabel1.Name = "radLabel1";
            radLabel1.Size = new System.Drawing.Size(143, 18);
            radLabel1.TabIndex = 66;
            radLabel1.Text = "Installation (logged in only)";
            // 
            // radGroupBox4
            // 
            radGroupBox4.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            radGroupBox4.Controls.Add(numStartingIndex);
            radGroupBox4.Controls.Add(radLabel2);
            radGroupBox4.Controls.Add(numInterval);
            radGroupBox4.Controls.Add(chkIndexAdvance);
            radGroupBox4.Controls.Add(chkTestAdvanced);
            radGroupBox4.Controls.Add(radGroupBox5);
            radGroupBox4.HeaderText = "Test Mode option";
            radGroupBox4.Location = new System.Drawing.Point(336, 353);
            radGroupBox4.Margin = new System.Windows.Forms.Padding(4);
            radGroupBox4.Name = "radGroupBox4";
            radGroupBox4.Padding = new System.Windows.Forms.Padding(4);
            radGroupBox4.Size = new System.Drawing.Size(245, 149);
            radGroupBox4.TabIndex = 67;
            radGroupBox4.TabStop = false;
            radGroupBox4.Text = "Test Mode option";
            // 
            // numStartingIndex
            // 
            numStartingIndex.Location = new System.Drawing.Point(122, 90);
            numStartingIndex.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            numStartingIndex.Maximum = new decimal(new int[] { 8000, 0, 0, 0 });
            numStartingIndex.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numStartingIndex.Name = "numStartingIndex";
            numStartingIndex.Size = new System.Drawing.Size(100, 20);
            numStartingIndex.TabIndex = 66;
            numStartingIndex.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // radLabel2
            // 
            radLabel2.Location = new System.Drawing.Point(36, 90);
            radLabel2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            radLabel2.Name = "radLabel2";
            radLabel2.Size = new System.Drawing.Size(75, 18);
            radLabel2.TabIndex = 65;
            radLabel2.Text = "Starting index";
            // 
            // numInterval
            // 
            numInterval.Location = new System.Drawing.Point(124, 62);
            numInterval.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            numInterval.Maximum = new decimal(new int[] { 512, 0, 0, 0 });
            numInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numInterval.Name = "numInterval";
            numInterval.Size = new System.Drawing.Size(100, 20);
            numInterval.TabIndex = 64;
            numInterval.Value = new decimal(new int[] { 510, 0, 0, 0 });
            // 
            // chkIndexAdvance
            // 
            chkIndexAdvance.AutoSize = true;
            chkIndexAdvance.Location = new System.Drawing.Point(33, 114);
            chkIndexAdvance.Name = "chkIndexAdvance";
            chkIndexAdvance.Size = new System.Drawing.Size(183, 17);
            chkIndexAdvance.TabIndex = 63;
            chkIndexAdvance.Text = "Advance index one per second";
            chkIndexAdvance.UseVisualStyleBackColor = true;
            // 
            // chkTestAdvanced
            // 
            chkTestAdvanced.AutoSize = true;
            chkTestAdvanced.Location = new System.Drawing.Point(33, 18);
            chkTestAdvanced.Name = "chkTestAdvanced";
            chkTestAdvanced.Size = new System.Drawing.Size(174, 43);
            chkTestAdvanced.TabIndex = 62;
            chkTestAdvanced.Text = "When checked, light up only\r\nthe lights evenly divisible by\r\n the below number.";
            chkTestAdvanced.UseVisualStyleBackColor = true;
            // 
            // radGroupBox5
            // 
            radGroupBox5.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            radGroupBox5.HeaderText = "Streaming Scheduler";
            radGroupBox5.Location = new System.Drawing.Point(8, 261);
            radGroupBox5.Margin = new System.Windows.Forms.Padding(4);
            radGroupBox5.Name = "radGroupBox5";
            radGroupBox5.Padding = new System.Windows.Forms.Padding(4);
            radGroupBox5.Size = new System.Drawing.Size(245, 109);
            radGroupBox5.TabIndex = 44;
            radGroupBox5.TabStop = false;
            radGroupBox5.Text = "Streaming Scheduler";
            // 
            // btnOpenFolder
            // 
            btnOpenFolder.Location = new System.Drawing.Point(25, 533);
            btnOpenFolder.Name = "btnOpenFolder";
            btnOpenFolder.Size = new System.Drawing.Size(125, 23);
            btnOpenFolder.TabIndex = 68;
            btnOpenFolder.Text = "Open settings folder";
            btnOpenFolder.UseVisualStyleBackColor = true;
            btnOpenFolder.Click += btnOpenFolder_Click;
            // 
            // lblStartingUniverse
            // 
            lblStartingUniverse.Location = new System.Drawing.Point(14, 110);
            lblStartingUniverse.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblStartingUniverse.Name = "lblStartingUniverse";
            lblStartingUniverse.Size = new System.Drawing.Size(91, 18);
            lblStartingUniverse.TabIndex = 69;
            lblStartingUniverse.Text = "Starting Universe";
            // 
            // numStartingUniverse
            // 
            numStartingUniverse.Location = new System.Drawing.Point(138, 109);
            numStartingUniverse.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            numStartingUniverse.Maximum = new decimal(new int[] { 512, 0, 0, 0 });
            numStartingUniverse.Name = "numStartingUniverse";
            numStartingUniverse.Size = new System.Drawing.Size(100, 20);
            numStartingUniverse.TabIndex = 70;
            numStartingUniverse.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // ddlProtocol
            //
            ddlProtocol.DropDownAnimationEnabled = true;
            ddlProtocol.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            ddlProtocol.Location = new System.Drawing.Point(109, 18);
            ddlProtocol.Name = "ddlProtocol";
            ddlProtocol.Size = new System.Drawing.Size(125, 20);
            ddlProtocol.TabIndex = 71;

            this.ddlProtocol.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.ddlProtocol_SelectedIndexChanged);
            // 
            // radLabel3
            // 
            radLabel3.Location = new System.Drawing.Point(46, 20);
            radLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            radLabel3.Name = "radLabel3";
            radLabel3.Size = new System.Drawing.Size(48, 18);
            radLabel3.TabIndex = 72;
            radLabel3.Text = "Protocol";
            // 
            // ddlDefaultExport
            // 
            ddlDefaultExport.DropDownAnimationEnabled = true;
            ddlDefaultExport.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            ddlDefaultExport.Location = new System.Drawing.Point(456, 273);
            ddlDefaultExport.Name = "ddlDefaultExport";
            ddlDefaultExport.Size = new System.Drawing.Size(125, 20);
            ddlDefaultExport.TabIndex = 73;
            // 
            // radLabel4
            // 
            radLabel4.Location = new System.Drawing.Point(336, 272);
            radLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            radLabel4.Name = "radLabel4";
            radLabel4.Size = new System.Drawing.Size(105, 18);
            radLabel4.TabIndex = 74;
            radLabel4.Text = "Default Export Type";
            //
            // chkUniverseMode
            // 
            chkUniverseMode.Location = new System.Drawing.Point(12, 150);
            chkUniverseMode.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            chkUniverseMode.Name = "chkUniverseMode";
            chkUniverseMode.Size = new System.Drawing.Size(233, 18);
            chkUniverseMode.TabIndex = 75;
            chkUniverseMode.Text = "Show Universe/Channel instead of channel";
            // 
            // frmAppSettings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(805, 597);
            Controls.Add(chkUniverseMode);
            Controls.Add(radLabel4);
            Controls.Add(ddlDefaultExport);
            Controls.Add(radLabel3);
            Controls.Add(ddlProtocol);
            Controls.Add(numStartingUniverse);
            Controls.Add(lblStartingUniverse);
            Controls.Add(btnOpenFolder);
            Controls.Add(radGroupBox4);
            Controls.Add(radLabel1);
            Controls.Add(lvInstallations);
            Controls.Add(chkSetGroupChannelsAlphabetically);
            Controls.Add(btnRestoreSettings);
            Controls.Add(btnBackupSettings);
            Controls.Add(chkLicenseExpiredNag);
            Controls.Add(chkStreamOnLaunch);
            Controls.Add(lblLicenseKey);
            Controls.Add(txtLicenseKey);
            Controls.Add(chkLocalArtnet);
            Controls.Add(lblWebServerEnabled);
            Controls.Add(btnEnableWebServer);
            Controls.Add(chkSortTwinklySquare);
            Controls.Add(ddlDefaultMode);
            Controls.Add(rddbThemePicker);
            Controls.Add(chkDisableAutoLoginPrompt);
            Controls.Add(label1);
            Controls.Add(btnExportLogFile);
            Controls.Add(btnLoginToTwinkly);
            Controls.Add(chkAutoTurnOff);
            Controls.Add(groupBox1);
            Controls.Add(btnSaveSettings);
            Controls.Add(numBytesPerUniverse);
            Controls.Add(lblBytesPerUniverse);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            MinimizeBox = false;
            Name = "frmAppSettings";
            Text = "Settings";
            Load += frmAppSettings_Load;
            ((System.ComponentModel.ISupportInitialize)numBytesPerUniverse).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblBytesPerUniverse).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnSaveSettings).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupBox1).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)radGroupBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblOffTime).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblOnTime).EndInit();
            ((System.ComponentModel.ISupportInitialize)dtOffTime).EndInit();
            ((System.ComponentModel.ISupportInitialize)dtOnTime).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkAutoTurnOff).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnLoginToTwinkly).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnExportLogFile).EndInit();
            ((System.ComponentModel.ISupportInitialize)label1).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkDisableAutoLoginPrompt).EndInit();
            ((System.ComponentModel.ISupportInitialize)rddbThemePicker).EndInit();
            ((System.ComponentModel.ISupportInitialize)ddlDefaultMode).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkSortTwinklySquare).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnEnableWebServer).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblWebServerEnabled).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkLocalArtnet).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtLicenseKey).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblLicenseKey).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkStreamOnLaunch).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkLicenseExpiredNag).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnBackupSettings).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnRestoreSettings).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkSetGroupChannelsAlphabetically).EndInit();
            ((System.ComponentModel.ISupportInitialize)lvInstallations).EndInit();
            ((System.ComponentModel.ISupportInitialize)radLabel1).EndInit();
            ((System.ComponentModel.ISupportInitialize)radGroupBox4).EndInit();
            radGroupBox4.ResumeLayout(false);
            radGroupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numStartingIndex).EndInit();
            ((System.ComponentModel.ISupportInitialize)radLabel2).EndInit();
            ((System.ComponentModel.ISupportInitialize)numInterval).EndInit();
            ((System.ComponentModel.ISupportInitialize)radGroupBox5).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStartingUniverse).EndInit();
            ((System.ComponentModel.ISupportInitialize)numStartingUniverse).EndInit();
            ((System.ComponentModel.ISupportInitialize)ddlProtocol).EndInit();
            ((System.ComponentModel.ISupportInitialize)radLabel3).EndInit();
            ((System.ComponentModel.ISupportInitialize)ddlDefaultExport).EndInit();
            ((System.ComponentModel.ISupportInitialize)radLabel4).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkUniverseMode).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.NumericUpDown numBytesPerUniverse;
        private Telerik.WinControls.UI.RadLabel lblBytesPerUniverse;
        private Telerik.WinControls.UI.RadButton btnSaveSettings;
        private Telerik.WinControls.UI.RadGroupBox groupBox1;
        private Telerik.WinControls.UI.RadLabel lblOffTime;
        private Telerik.WinControls.UI.RadLabel lblOnTime;
        private Telerik.WinControls.UI.RadDateTimePicker dtOffTime;
        private Telerik.WinControls.UI.RadDateTimePicker dtOnTime;
        private Telerik.WinControls.UI.RadCheckBox chkAutoTurnOff;
        private Telerik.WinControls.UI.RadButton btnLoginToTwinkly;
        private Telerik.WinControls.UI.RadButton btnExportLogFile;
        private Telerik.WinControls.UI.RadSaveFileDialog saveFileDialog;
        private Telerik.WinControls.UI.RadLabel label1;
        private Telerik.WinControls.UI.RadCheckBox chkDisableAutoLoginPrompt;


        private Telerik.WinControls.UI.RadDropDownButton rddbThemePicker;
             private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem1;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem2;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem3;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem4;
        private Telerik.WinControls.UI.RadDropDownList ddlDefaultMode;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem5;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem6;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem7;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem8;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem9;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem10;
        private Telerik.WinControls.UI.RadCheckBox chkSortTwinklySquare;
        private Telerik.WinControls.UI.RadButton btnEnableWebServer;
        private Telerik.WinControls.UI.RadLabel lblWebServerEnabled;
        private Telerik.WinControls.UI.RadCheckBox chkLocalArtnet;

        private Telerik.WinControls.UI.RadTextBox txtLicenseKey;
        private Telerik.WinControls.UI.RadLabel lblLicenseKey;
        private Telerik.WinControls.UI.RadCheckBox chkStreamOnLaunch;
        private Telerik.WinControls.UI.RadCheckBox chkLicenseExpiredNag;
        private Telerik.WinControls.UI.RadButton btnBackupSettings;
        private Telerik.WinControls.UI.RadButton btnRestoreSettings;
        private System.Windows.Forms.OpenFileDialog loadFileDialog;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox1;
        private Telerik.WinControls.UI.RadCheckBox chkSetGroupChannelsAlphabetically;
        private Telerik.WinControls.UI.RadCheckedListBox lvInstallations;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox4;
        private System.Windows.Forms.CheckBox chkTestAdvanced;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox5;
        private System.Windows.Forms.NumericUpDown numInterval;
        private System.Windows.Forms.CheckBox chkIndexAdvance;
        private System.Windows.Forms.NumericUpDown numStartingIndex;
        private Telerik.WinControls.UI.RadLabel radLabel2;
        private System.Windows.Forms.Button btnOpenFolder;
        private Telerik.WinControls.UI.RadLabel lblStartingUniverse;
        private System.Windows.Forms.NumericUpDown numStartingUniverse;
        private Telerik.WinControls.UI.RadDropDownList ddlProtocol;
        private Telerik.WinControls.UI.RadLabel radLabel3;
        private Telerik.WinControls.UI.RadDropDownList ddlDefaultExport;
        private Telerik.WinControls.UI.RadLabel radLabel4;

        private Telerik.WinControls.UI.RadCheckBox chkUniverseMode;
    }
}
