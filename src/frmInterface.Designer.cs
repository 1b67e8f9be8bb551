namespace Artnet2Twinkly

{
    public partial class frmInterface : Telerik.WinControls.UI.RadForm
    {

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInterface));
            btnStream = new Telerik.WinControls.UI.RadButton();
            pbLayoutPreview = new System.Windows.Forms.PictureBox();
            dlgLoadFile = new System.Windows.Forms.OpenFileDialog();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            groupBox1 = new Telerik.WinControls.UI.RadGroupBox();
            lblFPS = new Telerik.WinControls.UI.RadLabel();
            numFPS = new Telerik.WinControls.UI.RadSpinEditor();
            lblChannel = new Telerik.WinControls.UI.RadLabel();
            lblUniverse = new Telerik.WinControls.UI.RadLabel();
            lblStartChannel = new Telerik.WinControls.UI.RadLabel();
            numStartUniverse = new Telerik.WinControls.UI.RadSpinEditor();
            numStartChannel = new Telerik.WinControls.UI.RadSpinEditor();
            chkEnableFrameLimiter = new Telerik.WinControls.UI.RadCheckBox();
            lblAspectAdjustXZ = new Telerik.WinControls.UI.RadLabel();
            numAspectRatioXZ = new Telerik.WinControls.UI.RadSpinEditor();
            chkEnableStream = new Telerik.WinControls.UI.RadCheckBox();
            btnSaveChannel = new Telerik.WinControls.UI.RadButton();
            lblAspectAdjustXY = new Telerik.WinControls.UI.RadLabel();
            numAspectRatioXY = new Telerik.WinControls.UI.RadSpinEditor();
            lblEndChannel = new Telerik.WinControls.UI.RadLabel();
            txtEndUniverse = new Telerik.WinControls.UI.RadTextBox();
            txtEndChannel = new Telerik.WinControls.UI.RadTextBox();
            radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
            lblLayoutType = new Telerik.WinControls.UI.RadLabel();
            txtLayoutType = new Telerik.WinControls.UI.RadTextBox();
            txtArtnetInfo = new Telerik.WinControls.UI.RadLabel();
            btnAddDevice = new Telerik.WinControls.UI.RadButton();
            btnStringTest = new Telerik.WinControls.UI.RadButton();
            btnRemove = new Telerik.WinControls.UI.RadButton();
            btnAppSettings = new Telerik.WinControls.UI.RadButton();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            chkPreview = new Telerik.WinControls.UI.RadCheckBox();
            btnAdmin = new Telerik.WinControls.UI.RadButton();
            btnEditLayout = new Telerik.WinControls.UI.RadSplitButton();
            btnEditSelectedNode = new Telerik.WinControls.UI.RadMenuButtonItem();
            btnManualLayoutRange = new Telerik.WinControls.UI.RadMenuButtonItem();
            btnBulkControl = new Telerik.WinControls.UI.RadButton();
            btnNewVersion = new Telerik.WinControls.UI.RadButton();
            radPanel3 = new Telerik.WinControls.UI.RadPanel();
            tvStrings = new Telerik.WinControls.UI.RadTreeView();
            radContextMenu1 = new Telerik.WinControls.UI.RadContextMenu(components);
            mnuSetLength = new Telerik.WinControls.UI.RadMenuItem();
            mnuAddToGroup = new Telerik.WinControls.UI.RadMenuItem();
            mnuBrightness = new Telerik.WinControls.UI.RadMenuItem();
            mnuSetProperties = new Telerik.WinControls.UI.RadMenuItem();
            mnuBackupLayout = new Telerik.WinControls.UI.RadMenuItem();
            mnuRestoreLayout = new Telerik.WinControls.UI.RadMenuItem();
            object_fc1c5708_dc72_4f8e_9c4f_d237dcb1e3fe = new Telerik.WinControls.RootRadElement();
            radThemeManager1 = new Telerik.WinControls.RadThemeManager();
            radPanel5 = new Telerik.WinControls.UI.RadPanel();
            sbRotation = new Telerik.WinControls.UI.RadHScrollBar();
            office2007BlackTheme1 = new Telerik.WinControls.Themes.Office2007BlackTheme();
            windows8Theme1 = new Telerik.WinControls.Themes.Windows8Theme();
            office2019DarkTheme1 = new Telerik.WinControls.Themes.Office2019DarkTheme();
            windows7Theme1 = new Telerik.WinControls.Themes.Windows7Theme();
            crystalTheme1 = new Telerik.WinControls.Themes.CrystalTheme();
            materialTheme1 = new Telerik.WinControls.Themes.MaterialTheme();
            office2007SilverTheme1 = new Telerik.WinControls.Themes.Office2007SilverTheme();
            highContrastBlackTheme1 = new Telerik.WinControls.Themes.HighContrastBlackTheme();
            telerikMetroTouchTheme1 = new Telerik.WinControls.Themes.TelerikMetroTouchTheme();
            imageList = new System.Windows.Forms.ImageList(components);
            ((System.ComponentModel.ISupportInitialize)btnStream).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbLayoutPreview).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radPanel1).BeginInit();
            radPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupBox1).BeginInit();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)lblFPS).BeginInit();
            lblFPS.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numFPS).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblChannel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblUniverse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStartChannel).BeginInit();
            lblStartChannel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numStartUniverse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numStartChannel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkEnableFrameLimiter).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblAspectAdjustXZ).BeginInit();
            lblAspectAdjustXZ.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numAspectRatioXZ).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkEnableStream).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnSaveChannel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblAspectAdjustXY).BeginInit();
            lblAspectAdjustXY.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numAspectRatioXY).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblEndChannel).BeginInit();
            lblEndChannel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)txtEndUniverse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtEndChannel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radGroupBox1).BeginInit();
            radGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)lblLayoutType).BeginInit();
            lblLayoutType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)txtLayoutType).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtArtnetInfo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnAddDevice).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnStringTest).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnRemove).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnAppSettings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radPanel2).BeginInit();
            radPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)chkPreview).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnAdmin).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnEditLayout).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnBulkControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnNewVersion).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radPanel3).BeginInit();
            radPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tvStrings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radPanel5).BeginInit();
            radPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)sbRotation).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // btnStream
            // 
            btnStream.Dock = System.Windows.Forms.DockStyle.Left;
            btnStream.Location = new System.Drawing.Point(88, 0);
            btnStream.Margin = new System.Windows.Forms.Padding(12);
            btnStream.Name = "btnStream";
            btnStream.Size = new System.Drawing.Size(118, 40);
            btnStream.TabIndex = 40;
            btnStream.Text = "Receive";
            btnStream.ThemeName = "Office2007Black";
            btnStream.Click += btnStream_Click;
            // 
            // pbLayoutPreview
            // 
            pbLayoutPreview.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pbLayoutPreview.BackColor = System.Drawing.Color.DimGray;
            pbLayoutPreview.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            pbLayoutPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            pbLayoutPreview.Location = new System.Drawing.Point(0, 0);
            pbLayoutPreview.Margin = new System.Windows.Forms.Padding(0, 0, 38, 0);
            pbLayoutPreview.Name = "pbLayoutPreview";
            pbLayoutPreview.Size = new System.Drawing.Size(665, 321);
            pbLayoutPreview.TabIndex = 40;
            pbLayoutPreview.TabStop = false;
            pbLayoutPreview.Click += pbLayoutPreview_Click;
            pbLayoutPreview.Paint += pbLayoutPreviewPaint;
            // 
            // radPanel1
            // 
            radPanel1.Controls.Add(groupBox1);
            radPanel1.Controls.Add(radGroupBox1);
            radPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            radPanel1.Location = new System.Drawing.Point(395, 399);
            radPanel1.Margin = new System.Windows.Forms.Padding(12);
            radPanel1.Name = "radPanel1";
            radPanel1.Size = new System.Drawing.Size(665, 304);
            radPanel1.TabIndex = 41;
            radPanel1.ThemeName = "Office2007Black";
            // 
            // groupBox1
            // 
            groupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            groupBox1.Controls.Add(lblFPS);
            groupBox1.Controls.Add(lblChannel);
            groupBox1.Controls.Add(lblUniverse);
            groupBox1.Controls.Add(lblStartChannel);
            groupBox1.Controls.Add(chkEnableFrameLimiter);
            groupBox1.Controls.Add(lblAspectAdjustXZ);
            groupBox1.Controls.Add(chkEnableStream);
            groupBox1.Controls.Add(btnSaveChannel);
            groupBox1.Controls.Add(lblAspectAdjustXY);
            groupBox1.Controls.Add(lblEndChannel);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.HeaderText = "";
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Margin = new System.Windows.Forms.Padding(12);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new System.Windows.Forms.Padding(8, 68, 8, 8);
            groupBox1.Size = new System.Drawing.Size(363, 304);
            groupBox1.TabIndex = 43;
            groupBox1.TabStop = false;
            groupBox1.ThemeName = "Office2007Black";
            // 
            // lblFPS
            // 
            lblFPS.AutoSize = false;
            lblFPS.Controls.Add(numFPS);
            lblFPS.Location = new System.Drawing.Point(158, 201);
            lblFPS.Name = "lblFPS";
            lblFPS.Size = new System.Drawing.Size(84, 60);
            lblFPS.TabIndex = 40;
            lblFPS.Text = "FPS Target";
            lblFPS.TextAlignment = System.Drawing.ContentAlignment.TopCenter;
            lblFPS.Visible = false;
            // 
            // numFPS
            // 
            numFPS.EnableKeyMap = true;
            numFPS.EnableNullValueInput = true;
            numFPS.Location = new System.Drawing.Point(5, 20);
            numFPS.Margin = new System.Windows.Forms.Padding(8);
            numFPS.Minimum = new decimal(new int[] { 9, 0, 0, 0 });
            numFPS.Name = "numFPS";
            numFPS.NullableValue = new decimal(new int[] { 9, 0, 0, 0 });
            numFPS.Size = new System.Drawing.Size(77, 20);
            numFPS.TabIndex = 40;
            numFPS.ThemeName = "Office2007Black";
            numFPS.Value = new decimal(new int[] { 9, 0, 0, 0 });
            // 
            // lblChannel
            // 
            lblChannel.Location = new System.Drawing.Point(229, 22);
            lblChannel.Name = "lblChannel";
            lblChannel.Size = new System.Drawing.Size(47, 18);
            lblChannel.TabIndex = 38;
            lblChannel.Text = "Channel";
            lblChannel.Visible = false;
            // 
            // lblUniverse
            // 
            lblUniverse.Location = new System.Drawing.Point(146, 22);
            lblUniverse.Name = "lblUniverse";
            lblUniverse.Size = new System.Drawing.Size(49, 18);
            lblUniverse.TabIndex = 37;
            lblUniverse.Text = "Universe";
            lblUniverse.Visible = false;
            // 
            // lblStartChannel
            // 
            lblStartChannel.AutoSize = false;
            lblStartChannel.Controls.Add(numStartUniverse);
            lblStartChannel.Controls.Add(numStartChannel);
            lblStartChannel.Location = new System.Drawing.Point(86, 33);
            lblStartChannel.Margin = new System.Windows.Forms.Padding(12);
            lblStartChannel.Name = "lblStartChannel";
            lblStartChannel.Size = new System.Drawing.Size(246, 40);
            lblStartChannel.TabIndex = 35;
            lblStartChannel.Text = "Start";
            lblStartChannel.ThemeName = "Office2007Black";
            lblStartChannel.Visible = false;
            // 
            // numStartUniverse
            // 
            numStartUniverse.EnableNullValueInput = true;
            numStartUniverse.Location = new System.Drawing.Point(60, 10);
            numStartUniverse.Margin = new System.Windows.Forms.Padding(8);
            numStartUniverse.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
            numStartUniverse.Name = "numStartUniverse";
            numStartUniverse.NullableValue = null;
            numStartUniverse.Size = new System.Drawing.Size(83, 20);
            numStartUniverse.TabIndex = 33;
            numStartUniverse.ThemeName = "Office2007Black";
            // 
            // numStartChannel
            // 
            numStartChannel.EnableNullValueInput = true;
            numStartChannel.Location = new System.Drawing.Point(146, 10);
            numStartChannel.Margin = new System.Windows.Forms.Padding(8);
            numStartChannel.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
            numStartChannel.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numStartChannel.Name = "numStartChannel";
            numStartChannel.NullableValue = new decimal(new int[] { 1, 0, 0, 0 });
            numStartChannel.Size = new System.Drawing.Size(83, 20);
            numStartChannel.TabIndex = 32;
            numStartChannel.ThemeName = "Office2007Black";
            numStartChannel.Value = new decimal(new int[] { 1, 0, 0, 0 });
            numStartChannel.NullableValueChanged += numStartChannel_ValueChanged;
            // 
            // chkEnableFrameLimiter
            // 
            chkEnableFrameLimiter.IsThreeState = true;
            chkEnableFrameLimiter.Location = new System.Drawing.Point(34, 222);
            chkEnableFrameLimiter.Margin = new System.Windows.Forms.Padding(12);
            chkEnableFrameLimiter.Name = "chkEnableFrameLimiter";
            chkEnableFrameLimiter.Size = new System.Drawing.Size(119, 18);
            chkEnableFrameLimiter.TabIndex = 34;
            chkEnableFrameLimiter.Text = "FPS Limiter enabled";
            chkEnableFrameLimiter.ThemeName = "Office2007Black";
            chkEnableFrameLimiter.Visible = false;
            chkEnableFrameLimiter.ToggleStateChanged += chkEnableFrameLimiter_ToggleStateChanged;
            // 
            // lblAspectAdjustXZ
            // 
            lblAspectAdjustXZ.AutoSize = false;
            lblAspectAdjustXZ.Controls.Add(numAspectRatioXZ);
            lblAspectAdjustXZ.Location = new System.Drawing.Point(42, 138);
            lblAspectAdjustXZ.Margin = new System.Windows.Forms.Padding(12);
            lblAspectAdjustXZ.Name = "lblAspectAdjustXZ";
            lblAspectAdjustXZ.Size = new System.Drawing.Size(290, 40);
            lblAspectAdjustXZ.TabIndex = 32;
            lblAspectAdjustXZ.Text = "Aspect Ratio ZY";
            lblAspectAdjustXZ.ThemeName = "Office2007Black";
            lblAspectAdjustXZ.Visible = false;
            // 
            // numAspectRatioXZ
            // 
            numAspectRatioXZ.DecimalPlaces = 5;
            numAspectRatioXZ.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            numAspectRatioXZ.Location = new System.Drawing.Point(118, 10);
            numAspectRatioXZ.Margin = new System.Windows.Forms.Padding(8);
            numAspectRatioXZ.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numAspectRatioXZ.Name = "numAspectRatioXZ";
            numAspectRatioXZ.Size = new System.Drawing.Size(155, 20);
            numAspectRatioXZ.TabIndex = 33;
            numAspectRatioXZ.ThemeName = "Office2007Black";
            numAspectRatioXZ.ValueChanged += numAspectRatioXZ_ValueChanged;
            // 
            // chkEnableStream
            // 
            chkEnableStream.CheckState = System.Windows.Forms.CheckState.Checked;
            chkEnableStream.IsThreeState = true;
            chkEnableStream.Location = new System.Drawing.Point(34, 183);
            chkEnableStream.Margin = new System.Windows.Forms.Padding(12);
            chkEnableStream.Name = "chkEnableStream";
            chkEnableStream.Size = new System.Drawing.Size(121, 18);
            chkEnableStream.TabIndex = 28;
            chkEnableStream.Text = "Stream to this string";
            chkEnableStream.ThemeName = "Office2007Black";
            chkEnableStream.ToggleState = Telerik.WinControls.Enumerations.ToggleState.On;
            chkEnableStream.Visible = false;
            chkEnableStream.ToggleStateChanged += chkEnableStream_ToggleStateChanged;
            // 
            // btnSaveChannel
            // 
            btnSaveChannel.Location = new System.Drawing.Point(257, 214);
            btnSaveChannel.Margin = new System.Windows.Forms.Padding(12);
            btnSaveChannel.Name = "btnSaveChannel";
            btnSaveChannel.Size = new System.Drawing.Size(56, 51);
            btnSaveChannel.TabIndex = 27;
            btnSaveChannel.Text = "Save";
            btnSaveChannel.ThemeName = "Office2007Black";
            btnSaveChannel.Visible = false;
            btnSaveChannel.Click += btnSaveChannel_Click;
            // 
            // lblAspectAdjustXY
            // 
            lblAspectAdjustXY.AutoSize = false;
            lblAspectAdjustXY.Controls.Add(numAspectRatioXY);
            lblAspectAdjustXY.Location = new System.Drawing.Point(42, 109);
            lblAspectAdjustXY.Margin = new System.Windows.Forms.Padding(12);
            lblAspectAdjustXY.Name = "lblAspectAdjustXY";
            lblAspectAdjustXY.Size = new System.Drawing.Size(278, 35);
            lblAspectAdjustXY.TabIndex = 25;
            lblAspectAdjustXY.Text = "Aspect Ratio XY";
            lblAspectAdjustXY.ThemeName = "Office2007Black";
            lblAspectAdjustXY.Visible = false;
            // 
            // numAspectRatioXY
            // 
            numAspectRatioXY.DecimalPlaces = 5;
            numAspectRatioXY.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            numAspectRatioXY.Location = new System.Drawing.Point(118, 8);
            numAspectRatioXY.Margin = new System.Windows.Forms.Padding(8);
            numAspectRatioXY.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numAspectRatioXY.Name = "numAspectRatioXY";
            numAspectRatioXY.Size = new System.Drawing.Size(155, 20);
            numAspectRatioXY.TabIndex = 30;
            numAspectRatioXY.ThemeName = "Office2007Black";
            numAspectRatioXY.ValueChanged += numAspectRatioXY_ValueChanged;
            // 
            // lblEndChannel
            // 
            lblEndChannel.AutoSize = false;
            lblEndChannel.Controls.Add(txtEndUniverse);
            lblEndChannel.Controls.Add(txtEndChannel);
            lblEndChannel.Location = new System.Drawing.Point(86, 64);
            lblEndChannel.Margin = new System.Windows.Forms.Padding(12);
            lblEndChannel.Name = "lblEndChannel";
            lblEndChannel.Size = new System.Drawing.Size(246, 45);
            lblEndChannel.TabIndex = 25;
            lblEndChannel.Text = "End";
            lblEndChannel.ThemeName = "Office2007Black";
            lblEndChannel.Visible = false;
            // 
            // txtEndUniverse
            // 
            txtEndUniverse.Location = new System.Drawing.Point(59, 12);
            txtEndUniverse.Margin = new System.Windows.Forms.Padding(12);
            txtEndUniverse.Name = "txtEndUniverse";
            txtEndUniverse.ReadOnly = true;
            txtEndUniverse.Size = new System.Drawing.Size(83, 20);
            txtEndUniverse.TabIndex = 27;
            txtEndUniverse.ThemeName = "Office2007Black";
            // 
            // txtEndChannel
            // 
            txtEndChannel.Location = new System.Drawing.Point(145, 12);
            txtEndChannel.Margin = new System.Windows.Forms.Padding(12);
            txtEndChannel.Name = "txtEndChannel";
            txtEndChannel.ReadOnly = true;
            txtEndChannel.Size = new System.Drawing.Size(83, 20);
            txtEndChannel.TabIndex = 26;
            txtEndChannel.ThemeName = "Office2007Black";
            // 
            // radGroupBox1
            // 
            radGroupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            radGroupBox1.Controls.Add(lblLayoutType);
            radGroupBox1.Controls.Add(txtArtnetInfo);
            radGroupBox1.Dock = System.Windows.Forms.DockStyle.Right;
            radGroupBox1.HeaderText = "";
            radGroupBox1.Location = new System.Drawing.Point(363, 0);
            radGroupBox1.Margin = new System.Windows.Forms.Padding(12);
            radGroupBox1.Name = "radGroupBox1";
            radGroupBox1.Padding = new System.Windows.Forms.Padding(8, 68, 8, 8);
            radGroupBox1.Size = new System.Drawing.Size(302, 304);
            radGroupBox1.TabIndex = 45;
            // 
            // lblLayoutType
            // 
            lblLayoutType.AutoSize = false;
            lblLayoutType.Controls.Add(txtLayoutType);
            lblLayoutType.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblLayoutType.Location = new System.Drawing.Point(8, 256);
            lblLayoutType.Margin = new System.Windows.Forms.Padding(12);
            lblLayoutType.Name = "lblLayoutType";
            lblLayoutType.Size = new System.Drawing.Size(286, 38);
            lblLayoutType.TabIndex = 51;
            lblLayoutType.Text = "Layout Type";
            lblLayoutType.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            lblLayoutType.ThemeName = "Office2007Black";
            // 
            // txtLayoutType
            // 
            txtLayoutType.Enabled = false;
            txtLayoutType.Location = new System.Drawing.Point(100, 0);
            txtLayoutType.Margin = new System.Windows.Forms.Padding(12);
            txtLayoutType.Name = "txtLayoutType";
            txtLayoutType.ReadOnly = true;
            txtLayoutType.Size = new System.Drawing.Size(84, 20);
            txtLayoutType.TabIndex = 49;
            txtLayoutType.ThemeName = "Office2007Black";
            // 
            // txtArtnetInfo
            // 
            txtArtnetInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            txtArtnetInfo.Enabled = false;
            txtArtnetInfo.Location = new System.Drawing.Point(8, 294);
            txtArtnetInfo.Margin = new System.Windows.Forms.Padding(12);
            txtArtnetInfo.Name = "txtArtnetInfo";
            txtArtnetInfo.Size = new System.Drawing.Size(286, 2);
            txtArtnetInfo.TabIndex = 17;
            txtArtnetInfo.ThemeName = "Office2007Black";
            // 
            // btnAddDevice
            // 
            btnAddDevice.Dock = System.Windows.Forms.DockStyle.Left;
            btnAddDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnAddDevice.Location = new System.Drawing.Point(0, 0);
            btnAddDevice.Margin = new System.Windows.Forms.Padding(12);
            btnAddDevice.Name = "btnAddDevice";
            btnAddDevice.Size = new System.Drawing.Size(44, 40);
            btnAddDevice.TabIndex = 40;
            btnAddDevice.Text = "+";
            btnAddDevice.ThemeName = "Office2007Black";
            btnAddDevice.Click += btnAddDevice_Click;
            // 
            // btnStringTest
            // 
            btnStringTest.Dock = System.Windows.Forms.DockStyle.Left;
            btnStringTest.Location = new System.Drawing.Point(360, 0);
            btnStringTest.Margin = new System.Windows.Forms.Padding(12);
            btnStringTest.Name = "btnStringTest";
            btnStringTest.Size = new System.Drawing.Size(72, 40);
            btnStringTest.TabIndex = 45;
            btnStringTest.Text = "TEST";
            btnStringTest.ThemeName = "Office2007Black";
            btnStringTest.Click += btnTest_Click;
            // 
            // btnRemove
            // 
            btnRemove.Dock = System.Windows.Forms.DockStyle.Left;
            btnRemove.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnRemove.Location = new System.Drawing.Point(44, 0);
            btnRemove.Margin = new System.Windows.Forms.Padding(12);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new System.Drawing.Size(44, 40);
            btnRemove.TabIndex = 41;
            btnRemove.Text = "X";
            btnRemove.ThemeName = "Office2007Black";
            btnRemove.Click += btnRemove_Click;
            // 
            // btnAppSettings
            // 
            btnAppSettings.Dock = System.Windows.Forms.DockStyle.Right;
            btnAppSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnAppSettings.Image = ((System.Drawing.Image)resources.GetObject("btnAppSettings.Image"));
            btnAppSettings.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            btnAppSettings.Location = new System.Drawing.Point(1011, 0);
            btnAppSettings.Margin = new System.Windows.Forms.Padding(12);
            btnAppSettings.Name = "btnAppSettings";
            btnAppSettings.Size = new System.Drawing.Size(44, 40);
            btnAppSettings.TabIndex = 42;
            btnAppSettings.ThemeName = "Office2007Black";
            btnAppSettings.Click += btnAppSettings_Click;
            // 
            // radPanel2
            // 
            radPanel2.Controls.Add(chkPreview);
            radPanel2.Controls.Add(btnAdmin);
            radPanel2.Controls.Add(btnEditLayout);
            radPanel2.Controls.Add(btnStringTest);
            radPanel2.Controls.Add(btnBulkControl);
            radPanel2.Controls.Add(btnNewVersion);
            radPanel2.Controls.Add(btnStream);
            radPanel2.Controls.Add(btnAppSettings);
            radPanel2.Controls.Add(btnRemove);
            radPanel2.Controls.Add(btnAddDevice);
            radPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            radPanel2.Location = new System.Drawing.Point(5, 5);
            radPanel2.Margin = new System.Windows.Forms.Padding(12);
            radPanel2.Name = "radPanel2";
            radPanel2.Size = new System.Drawing.Size(1055, 40);
            radPanel2.TabIndex = 43;
            radPanel2.ThemeName = "Office2007Black";
            // 
            // chkPreview
            // 
            chkPreview.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            chkPreview.AutoSize = false;
            chkPreview.CheckState = System.Windows.Forms.CheckState.Checked;
            chkPreview.EnableGestures = false;
            chkPreview.Location = new System.Drawing.Point(594, 6);
            chkPreview.Margin = new System.Windows.Forms.Padding(12);
            chkPreview.Name = "chkPreview";
            chkPreview.Padding = new System.Windows.Forms.Padding(15, 4, 0, 0);
            chkPreview.Size = new System.Drawing.Size(159, 28);
            chkPreview.TabIndex = 53;
            chkPreview.Text = "Live Preview";
            chkPreview.ThemeName = "Office2007Black";
            chkPreview.ToggleState = Telerik.WinControls.Enumerations.ToggleState.On;
            // 
            // btnAdmin
            // 
            btnAdmin.BackColor = System.Drawing.Color.Crimson;
            btnAdmin.Dock = System.Windows.Forms.DockStyle.Right;
            btnAdmin.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnAdmin.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            btnAdmin.Location = new System.Drawing.Point(923, 0);
            btnAdmin.Margin = new System.Windows.Forms.Padding(12);
            btnAdmin.Name = "btnAdmin";
            btnAdmin.Size = new System.Drawing.Size(44, 40);
            btnAdmin.TabIndex = 48;
            btnAdmin.Text = "A";
            btnAdmin.ThemeName = "Office2007Black";
            btnAdmin.Visible = false;
            // 
            // btnEditLayout
            // 
            btnEditLayout.Dock = System.Windows.Forms.DockStyle.Left;
            btnEditLayout.Image = ((System.Drawing.Image)resources.GetObject("btnEditLayout.Image"));
            btnEditLayout.ImageAlignment = System.Drawing.ContentAlignment.TopLeft;
            btnEditLayout.Items.AddRange(new Telerik.WinControls.RadItem[] { btnEditSelectedNode, btnManualLayoutRange });
            btnEditLayout.Location = new System.Drawing.Point(432, 0);
            btnEditLayout.Margin = new System.Windows.Forms.Padding(12);
            btnEditLayout.Name = "btnEditLayout";
            btnEditLayout.Size = new System.Drawing.Size(148, 40);
            btnEditLayout.TabIndex = 47;
            btnEditLayout.Text = "Layout Tools";
            btnEditLayout.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            btnEditLayout.ThemeName = "Office2007Black";
            // 
            // btnEditSelectedNode
            // 
            btnEditSelectedNode.Image = ((System.Drawing.Image)resources.GetObject("btnEditSelectedNode.Image"));
            btnEditSelectedNode.ImageAlignment = System.Drawing.ContentAlignment.TopLeft;
            btnEditSelectedNode.Name = "btnEditSelectedNode";
            btnEditSelectedNode.Text = "Selected Node";
            btnEditSelectedNode.Click += btnEditLayout_Click;
            // 
            // btnManualLayoutRange
            // 
            btnManualLayoutRange.Image = ((System.Drawing.Image)resources.GetObject("btnManualLayoutRange.Image"));
            btnManualLayoutRange.ImageAlignment = System.Drawing.ContentAlignment.TopLeft;
            btnManualLayoutRange.Name = "btnManualLayoutRange";
            btnManualLayoutRange.Text = "Manual Range";
            btnManualLayoutRange.Click += btnEditLayout_Click;
            // 
            // btnBulkControl
            // 
            btnBulkControl.Dock = System.Windows.Forms.DockStyle.Left;
            btnBulkControl.Location = new System.Drawing.Point(206, 0);
            btnBulkControl.Margin = new System.Windows.Forms.Padding(12);
            btnBulkControl.Name = "btnBulkControl";
            btnBulkControl.Size = new System.Drawing.Size(154, 40);
            btnBulkControl.TabIndex = 44;
            btnBulkControl.Text = "Bulk Control";
            btnBulkControl.ThemeName = "Office2007Black";
            btnBulkControl.Click += btnBulkControl_Click;
            // 
            // btnNewVersion
            // 
            btnNewVersion.BackColor = System.Drawing.Color.Gold;
            btnNewVersion.Dock = System.Windows.Forms.DockStyle.Right;
            btnNewVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnNewVersion.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            btnNewVersion.Location = new System.Drawing.Point(967, 0);
            btnNewVersion.Margin = new System.Windows.Forms.Padding(12);
            btnNewVersion.Name = "btnNewVersion";
            btnNewVersion.Size = new System.Drawing.Size(44, 40);
            btnNewVersion.TabIndex = 43;
            btnNewVersion.Text = "!";
            btnNewVersion.ThemeName = "Office2007Black";
            btnNewVersion.Visible = false;
            btnNewVersion.Click += btnNewVersion_Click;
            // 
            // radPanel3
            // 
            radPanel3.Controls.Add(tvStrings);
            radPanel3.Dock = System.Windows.Forms.DockStyle.Left;
            radPanel3.Location = new System.Drawing.Point(5, 45);
            radPanel3.Margin = new System.Windows.Forms.Padding(12);
            radPanel3.Name = "radPanel3";
            radPanel3.Size = new System.Drawing.Size(390, 658);
            radPanel3.TabIndex = 44;
            radPanel3.ThemeName = "Office2007Black";
            // 
            // tvStrings
            // 
            tvStrings.Dock = System.Windows.Forms.DockStyle.Fill;
            tvStrings.ItemHeight = 30;
            tvStrings.LineWidth = 1.5F;
            tvStrings.Location = new System.Drawing.Point(0, 0);
            tvStrings.Margin = new System.Windows.Forms.Padding(12);
            tvStrings.Name = "tvStrings";
            tvStrings.RadContextMenu = radContextMenu1;
            tvStrings.RootElement.ZIndex = 1;
            tvStrings.Size = new System.Drawing.Size(390, 658);
            tvStrings.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            tvStrings.SpacingBetweenNodes = 1;
            tvStrings.TabIndex = 41;
            tvStrings.ThemeName = "Office2007Black";
            tvStrings.TreeIndent = 30;
            tvStrings.SelectedNodeChanging += tvStrings_SelectedNodeChanging;
            tvStrings.SelectedNodeChanged += radTreeView_SelectedNodeChanged;
            // 
            // radContextMenu1
            // 
            radContextMenu1.Items.AddRange(new Telerik.WinControls.RadItem[] { mnuSetLength, mnuAddToGroup, mnuBrightness, mnuSetProperties, mnuBackupLayout, mnuRestoreLayout });
            // 
            // mnuSetLength
            // 
            mnuSetLength.Name = "mnuSetLength";
            mnuSetLength.Text = "Set Length";
            mnuSetLength.Click += btnHack_Click;
            // 
            // mnuAddToGroup
            // 
            mnuAddToGroup.Name = "mnuAddToGroup";
            mnuAddToGroup.Text = "Add Device To Group";
            mnuAddToGroup.Click += btnAddToGroup_Click;
            // 
            // mnuBrightness
            // 
            mnuBrightness.Name = "mnuBrightness";
            mnuBrightness.Text = "Brightness";
            mnuBrightness.Click += mnuBrightness_Click;
            // 
            // mnuSetProperties
            // 
            mnuSetProperties.Name = "mnuSetProperties";
            mnuSetProperties.Text = "Set Color Order";
            mnuSetProperties.Click += mnuSetProperties_Click;
            // 
            // mnuBackupLayout
            // 
            mnuBackupLayout.Name = "mnuBackupLayout";
            mnuBackupLayout.Text = "Save Mapping to JSON";
            mnuBackupLayout.Click += mnuBackupLayout_Click;
            // 
            // mnuRestoreLayout
            // 
            mnuRestoreLayout.Name = "mnuRestoreLayout";
            mnuRestoreLayout.Text = "Restore Mapping From JSON";
            mnuRestoreLayout.Click += mnuRestoreLayout_Click;
            // 
            // object_fc1c5708_dc72_4f8e_9c4f_d237dcb1e3fe
            // 
            object_fc1c5708_dc72_4f8e_9c4f_d237dcb1e3fe.Name = "object_fc1c5708_dc72_4f8e_9c4f_d237dcb1e3fe";
            object_fc1c5708_dc72_4f8e_9c4f_d237dcb1e3fe.StretchHorizontally = true;
            object_fc1c5708_dc72_4f8e_9c4f_d237dcb1e3fe.StretchVertically = true;
            // 
            // radPanel5
            // 
            radPanel5.Controls.Add(sbRotation);
            radPanel5.Controls.Add(pbLayoutPreview);
            radPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            radPanel5.Location = new System.Drawing.Point(395, 45);
            radPanel5.Margin = new System.Windows.Forms.Padding(12);
            radPanel5.Name = "radPanel5";
            radPanel5.Size = new System.Drawing.Size(665, 658);
            radPanel5.TabIndex = 50;
            // 
            // sbRotation
            // 
            sbRotation.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            sbRotation.Location = new System.Drawing.Point(0, 321);
            sbRotation.Margin = new System.Windows.Forms.Padding(12);
            sbRotation.Maximum = 360;
            sbRotation.MinThumbLength = 37;
            sbRotation.Name = "sbRotation";
            sbRotation.Size = new System.Drawing.Size(665, 34);
            sbRotation.TabIndex = 42;
            sbRotation.ThemeName = "Office2007Black";
            sbRotation.Scroll += sbRotation_Scroll;
            // 
            // imageList
            // 
            imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            imageList.ImageSize = new System.Drawing.Size(16, 16);
            imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // frmInterface
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1065, 708);
            Controls.Add(radPanel1);
            Controls.Add(radPanel5);
            Controls.Add(radPanel3);
            Controls.Add(radPanel2);
            Icon = ((System.Drawing.Icon)resources.GetObject("$this.Icon"));
            Name = "frmInterface";
            Padding = new System.Windows.Forms.Padding(5);
            Text = "Artnet 2 Twinkly";
            ThemeName = "TelerikMetroTouch";
            Load += Interface_Load;
            ((System.ComponentModel.ISupportInitialize)btnStream).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbLayoutPreview).EndInit();
            ((System.ComponentModel.ISupportInitialize)radPanel1).EndInit();
            radPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupBox1).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)lblFPS).EndInit();
            lblFPS.ResumeLayout(false);
            lblFPS.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numFPS).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblChannel).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblUniverse).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStartChannel).EndInit();
            lblStartChannel.ResumeLayout(false);
            lblStartChannel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numStartUniverse).EndInit();
            ((System.ComponentModel.ISupportInitialize)numStartChannel).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkEnableFrameLimiter).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblAspectAdjustXZ).EndInit();
            lblAspectAdjustXZ.ResumeLayout(false);
            lblAspectAdjustXZ.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numAspectRatioXZ).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkEnableStream).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnSaveChannel).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblAspectAdjustXY).EndInit();
            lblAspectAdjustXY.ResumeLayout(false);
            lblAspectAdjustXY.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numAspectRatioXY).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblEndChannel).EndInit();
            lblEndChannel.ResumeLayout(false);
            lblEndChannel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)txtEndUniverse).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtEndChannel).EndInit();
            ((System.ComponentModel.ISupportInitialize)radGroupBox1).EndInit();
            radGroupBox1.ResumeLayout(false);
            radGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)lblLayoutType).EndInit();
            lblLayoutType.ResumeLayout(false);
            lblLayoutType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)txtLayoutType).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtArtnetInfo).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnAddDevice).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnStringTest).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnRemove).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnAppSettings).EndInit();
            ((System.ComponentModel.ISupportInitialize)radPanel2).EndInit();
            radPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)chkPreview).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnAdmin).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnEditLayout).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnBulkControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnNewVersion).EndInit();
            ((System.ComponentModel.ISupportInitialize)radPanel3).EndInit();
            radPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)tvStrings).EndInit();
            ((System.ComponentModel.ISupportInitialize)radPanel5).EndInit();
            radPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)sbRotation).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }
    }
}
