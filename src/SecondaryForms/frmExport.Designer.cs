namespace Artnet2Twinkly
{
    partial class frmExport
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExport));
            this.dlgExportFile = new System.Windows.Forms.SaveFileDialog();
            this.btnExport = new Telerik.WinControls.UI.RadButton();
            this.txtLayoutType = new Telerik.WinControls.UI.RadTextBox();
            this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
            this.btnTest = new Telerik.WinControls.UI.RadButton();
            this.lblInfoPanel = new Telerik.WinControls.UI.RadLabel();
            this.chkCompressHugeLayouts = new Telerik.WinControls.UI.RadCheckBox();
            this.radToastNotificationManager1 = new Telerik.WinControls.UI.RadToastNotificationManager(this.components);
            this.chkAdvanced2dExport = new Telerik.WinControls.UI.RadCheckBox();
            this.rgbAdvanced2dExport = new Telerik.WinControls.UI.RadGroupBox();
            this.txtExportTestInfo = new Telerik.WinControls.UI.RadTextBox();
            this.lblNumLayers = new Telerik.WinControls.UI.RadLabel();
            this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
            this.numZLayers = new Telerik.WinControls.UI.RadSpinEditor();
            this.chkForce2d = new Telerik.WinControls.UI.RadCheckBox();
            this.btnSettingsDetect = new Telerik.WinControls.UI.RadButton();
            this.radGroupBox2 = new Telerik.WinControls.UI.RadGroupBox();
            this.radLabel5 = new Telerik.WinControls.UI.RadLabel();
            this.numMaxPixelsPerChunk = new Telerik.WinControls.UI.RadSpinEditor();
            this.chkSplitHugeModels = new Telerik.WinControls.UI.RadCheckBox();
            this.chkSkipEmptyRows = new Telerik.WinControls.UI.RadCheckBox();
            this.chkSkipEmptyColumns = new Telerik.WinControls.UI.RadCheckBox();
            this.ddlExportType = new Telerik.WinControls.UI.RadDropDownList();
            this.radLabel6 = new Telerik.WinControls.UI.RadLabel();
            ((System.ComponentModel.ISupportInitialize)(this.btnExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLayoutType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblInfoPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCompressHugeLayouts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAdvanced2dExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgbAdvanced2dExport)).BeginInit();
            this.rgbAdvanced2dExport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtExportTestInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNumLayers)).BeginInit();
            this.lblNumLayers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numZLayers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkForce2d)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSettingsDetect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).BeginInit();
            this.radGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxPixelsPerChunk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSplitHugeModels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSkipEmptyRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSkipEmptyColumns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlExportType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(457, 339);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(94, 28);
            this.btnExport.TabIndex = 0;
            this.btnExport.Text = "Export";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // txtLayoutType
            // 
            this.txtLayoutType.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.txtLayoutType.Enabled = false;
            this.txtLayoutType.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.txtLayoutType.Location = new System.Drawing.Point(120, 12);
            this.txtLayoutType.Name = "txtLayoutType";
            this.txtLayoutType.Size = new System.Drawing.Size(77, 20);
            this.txtLayoutType.TabIndex = 2;
            // 
            // radLabel1
            // 
            this.radLabel1.Location = new System.Drawing.Point(13, 14);
            this.radLabel1.Name = "radLabel1";
            this.radLabel1.Size = new System.Drawing.Size(102, 18);
            this.radLabel1.TabIndex = 1;
            this.radLabel1.Text = "Model Layout Type";
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(457, 278);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(94, 28);
            this.btnTest.TabIndex = 1;
            this.btnTest.Text = "Test";
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // lblInfoPanel
            // 
            this.lblInfoPanel.AutoSize = false;
            this.lblInfoPanel.Location = new System.Drawing.Point(13, 179);
            this.lblInfoPanel.Name = "lblInfoPanel";
            this.lblInfoPanel.Size = new System.Drawing.Size(294, 184);
            this.lblInfoPanel.TabIndex = 7;
            // 
            // chkCompressHugeLayouts
            // 
            this.chkCompressHugeLayouts.Location = new System.Drawing.Point(13, 160);
            this.chkCompressHugeLayouts.Name = "chkCompressHugeLayouts";
            this.chkCompressHugeLayouts.Size = new System.Drawing.Size(282, 18);
            this.chkCompressHugeLayouts.TabIndex = 8;
            this.chkCompressHugeLayouts.Text = "Compress generated layout (may cause more errors)";
            // 
            // chkAdvanced2dExport
            // 
            this.chkAdvanced2dExport.Location = new System.Drawing.Point(7, 15);
            this.chkAdvanced2dExport.Name = "chkAdvanced2dExport";
            this.chkAdvanced2dExport.Size = new System.Drawing.Size(194, 18);
            this.chkAdvanced2dExport.TabIndex = 2;
            this.chkAdvanced2dExport.Text = "Dump dense models into 3d layers";
            // 
            // rgbAdvanced2dExport
            // 
            this.rgbAdvanced2dExport.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.rgbAdvanced2dExport.Controls.Add(this.chkAdvanced2dExport);
            this.rgbAdvanced2dExport.FooterText = "Uses z-layers to allow small pixel spacing in x/y";
            this.rgbAdvanced2dExport.FooterVisibility = Telerik.WinControls.ElementVisibility.Visible;
            this.rgbAdvanced2dExport.HeaderText = "Advanced 2d Export";
            this.rgbAdvanced2dExport.Location = new System.Drawing.Point(13, 64);
            this.rgbAdvanced2dExport.Name = "rgbAdvanced2dExport";
            this.rgbAdvanced2dExport.Size = new System.Drawing.Size(244, 52);
            this.rgbAdvanced2dExport.TabIndex = 6;
            this.rgbAdvanced2dExport.Text = "Advanced 2d Export";
            // 
            // txtExportTestInfo
            // 
            this.txtExportTestInfo.AutoSize = false;
            this.txtExportTestInfo.BackColor = System.Drawing.SystemColors.Control;
            this.txtExportTestInfo.EmbeddedLabelText = "Export test results will appear here";
            this.txtExportTestInfo.Enabled = false;
            this.txtExportTestInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtExportTestInfo.Location = new System.Drawing.Point(312, 142);
            this.txtExportTestInfo.Multiline = true;
            this.txtExportTestInfo.Name = "txtExportTestInfo";
            this.txtExportTestInfo.Size = new System.Drawing.Size(239, 130);
            this.txtExportTestInfo.TabIndex = 15;
            // 
            // lblNumLayers
            // 
            this.lblNumLayers.AutoSize = false;
            this.lblNumLayers.Controls.Add(this.radLabel4);
            this.lblNumLayers.Location = new System.Drawing.Point(13, 119);
            this.lblNumLayers.Name = "lblNumLayers";
            this.lblNumLayers.Size = new System.Drawing.Size(123, 35);
            this.lblNumLayers.TabIndex = 17;
            this.lblNumLayers.Text = "<html># of z-layers to export<br /> in 3d or advanced 2d</html>";
            // 
            // radLabel4
            // 
            this.radLabel4.Location = new System.Drawing.Point(0, 0);
            this.radLabel4.Name = "radLabel4";
            this.radLabel4.Size = new System.Drawing.Size(2, 2);
            this.radLabel4.TabIndex = 0;
            // 
            // numZLayers
            // 
            this.numZLayers.Location = new System.Drawing.Point(142, 128);
            this.numZLayers.Name = "numZLayers";
            this.numZLayers.NullableValue = new decimal(new int[] { 8, 0, 0, 0 });
            this.numZLayers.Size = new System.Drawing.Size(55, 20);
            this.numZLayers.TabIndex = 16;
            this.numZLayers.Value = new decimal(new int[] { 8, 0, 0, 0 });
            // 
            // chkForce2d
            // 
            this.chkForce2d.AutoSize = false;
            this.chkForce2d.Location = new System.Drawing.Point(210, 11);
            this.chkForce2d.Name = "chkForce2d";
            this.chkForce2d.Size = new System.Drawing.Size(73, 24);
            this.chkForce2d.TabIndex = 10;
            this.chkForce2d.Text = "Force 2d";
            // 
            // btnSettingsDetect
            // 
            this.btnSettingsDetect.Location = new System.Drawing.Point(311, 278);
            this.btnSettingsDetect.Name = "btnSettingsDetect";
            this.btnSettingsDetect.Size = new System.Drawing.Size(112, 28);
            this.btnSettingsDetect.TabIndex = 19;
            this.btnSettingsDetect.Text = "<html>Settings Detect   <span style=\"font-size: 8.25pt\"><a style=\"text-decoration:none;\" href=\"https://lightshow.example/post/settings-detect\">❓</a></span></html>";
            this.btnSettingsDetect.Click += new System.EventHandler(this.btnSettingsDetect_Click);
            // 
            // radGroupBox2
            // 
            this.radGroupBox2.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.radGroupBox2.Controls.Add(this.radLabel5);
            this.radGroupBox2.Controls.Add(this.numMaxPixelsPerChunk);
            this.radGroupBox2.Controls.Add(this.chkSplitHugeModels);
            this.radGroupBox2.FooterText = "Uses z-layers to allow small pixel spacing in x/y";
            this.radGroupBox2.HeaderText = "Chunk";
            this.radGroupBox2.Location = new System.Drawing.Point(311, 9);
            this.radGroupBox2.Name = "radGroupBox2";
            this.radGroupBox2.Size = new System.Drawing.Size(240, 114);
            this.radGroupBox2.TabIndex = 20;
            this.radGroupBox2.Text = "Chunk";
            // 
            // radLabel5
            // 
            this.radLabel5.Location = new System.Drawing.Point(22, 86);
            this.radLabel5.Name = "radLabel5";
            this.radLabel5.Size = new System.Drawing.Size(111, 18);
            this.radLabel5.TabIndex = 14;
            this.radLabel5.Text = "Max pixels per chunk";
            // 
            // numMaxPixelsPerChunk
            // 
            this.numMaxPixelsPerChunk.Location = new System.Drawing.Point(141, 83);
            this.numMaxPixelsPerChunk.Maximum = new decimal(new int[] { 8000, 0, 0, 0 });
            this.numMaxPixelsPerChunk.Minimum = new decimal(new int[] { 750, 0, 0, 0 });
            this.numMaxPixelsPerChunk.Name = "numMaxPixelsPerChunk";
            this.numMaxPixelsPerChunk.NullableValue = new decimal(new int[] { 2000, 0, 0, 0 });
            this.numMaxPixelsPerChunk.Size = new System.Drawing.Size(71, 20);
            this.numMaxPixelsPerChunk.TabIndex = 13;
            this.numMaxPixelsPerChunk.Value = new decimal(new int[] { 2000, 0, 0, 0 });
            // 
            // chkSplitHugeModels
            // 
            this.chkSplitHugeModels.AutoSize = false;
            this.chkSplitHugeModels.Location = new System.Drawing.Point(11, 20);
            this.chkSplitHugeModels.Name = "chkSplitHugeModels";
            this.chkSplitHugeModels.Size = new System.Drawing.Size(201, 58);
            this.chkSplitHugeModels.TabIndex = 12;
            this.chkSplitHugeModels.Text = "<html>Split models into chunks <br />note: Causes multiple output files<br />to be saved.</html>";
            // 
            // chkSkipEmptyRows
            // 
            this.chkSkipEmptyRows.AutoSize = false;
            this.chkSkipEmptyRows.Location = new System.Drawing.Point(13, 183);
            this.chkSkipEmptyRows.Name = "chkSkipEmptyRows";
            this.chkSkipEmptyRows.Size = new System.Drawing.Size(123, 25);
            this.chkSkipEmptyRows.TabIndex = 21;
            this.chkSkipEmptyRows.Text = "Skip Empty Rows";
            // 
            // chkSkipEmptyColumns
            // 
            this.chkSkipEmptyColumns.AutoSize = false;
            this.chkSkipEmptyColumns.Location = new System.Drawing.Point(142, 184);
            this.chkSkipEmptyColumns.Name = "chkSkipEmptyColumns";
            this.chkSkipEmptyColumns.Size = new System.Drawing.Size(141, 24);
            this.chkSkipEmptyColumns.TabIndex = 23;
            this.chkSkipEmptyColumns.Text = "Skip Empty Columns";
            // 
            // ddlExportType
            // 
            this.ddlExportType.DropDownAnimationEnabled = true;
            this.ddlExportType.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            this.ddlExportType.Location = new System.Drawing.Point(84, 38);
            this.ddlExportType.Name = "ddlExportType";
            this.ddlExportType.Size = new System.Drawing.Size(173, 20);
            this.ddlExportType.TabIndex = 64;
            this.ddlExportType.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.ddlExportType_SelectedIndexChanged);
            // 
            // radLabel6
            // 
            this.radLabel6.Location = new System.Drawing.Point(13, 38);
            this.radLabel6.Name = "radLabel6";
            this.radLabel6.Size = new System.Drawing.Size(65, 18);
            this.radLabel6.TabIndex = 65;
            this.radLabel6.Text = "Export Type";
            // 
            // frmExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(580, 382);
            this.Controls.Add(this.radLabel6);
            this.Controls.Add(this.ddlExportType);
            this.Controls.Add(this.chkSkipEmptyColumns);
            this.Controls.Add(this.chkSkipEmptyRows);
            this.Controls.Add(this.radGroupBox2);
            this.Controls.Add(this.btnSettingsDetect);
            this.Controls.Add(this.chkForce2d);
            this.Controls.Add(this.lblNumLayers);
            this.Controls.Add(this.numZLayers);
            this.Controls.Add(this.txtExportTestInfo);
            this.Controls.Add(this.chkCompressHugeLayouts);
            this.Controls.Add(this.lblInfoPanel);
            this.Controls.Add(this.rgbAdvanced2dExport);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.radLabel1);
            this.Controls.Add(this.txtLayoutType);
            this.Controls.Add(this.btnExport);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmExport";
            this.Text = "Export Layout";
            ((System.ComponentModel.ISupportInitialize)(this.btnExport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLayoutType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblInfoPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCompressHugeLayouts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAdvanced2dExport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgbAdvanced2dExport)).EndInit();
            this.rgbAdvanced2dExport.ResumeLayout(false);
            this.rgbAdvanced2dExport.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtExportTestInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNumLayers)).EndInit();
            this.lblNumLayers.ResumeLayout(false);
            this.lblNumLayers.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numZLayers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkForce2d)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSettingsDetect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).EndInit();
            this.radGroupBox2.ResumeLayout(false);
            this.radGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxPixelsPerChunk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSplitHugeModels)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSkipEmptyRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSkipEmptyColumns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlExportType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.SaveFileDialog dlgExportFile;
        private Telerik.WinControls.UI.RadButton btnExport;
        private Telerik.WinControls.UI.RadTextBox txtLayoutType;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadButton btnTest;
        private Telerik.WinControls.UI.RadLabel lblInfoPanel;
        private Telerik.WinControls.UI.RadCheckBox chkCompressHugeLayouts;
        private Telerik.WinControls.UI.RadToastNotificationManager radToastNotificationManager1;
        private Telerik.WinControls.UI.RadCheckBox chkAdvanced2dExport;
        private Telerik.WinControls.UI.RadGroupBox rgbAdvanced2dExport;
        private Telerik.WinControls.UI.RadTextBox txtExportTestInfo;
        private Telerik.WinControls.UI.RadLabel lblNumLayers;
        private Telerik.WinControls.UI.RadLabel radLabel4;
        private Telerik.WinControls.UI.RadSpinEditor numZLayers;
        private Telerik.WinControls.UI.RadCheckBox chkForce2d;
        private Telerik.WinControls.UI.RadButton btnSettingsDetect;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox2;
        private Telerik.WinControls.UI.RadLabel radLabel5;
        private Telerik.WinControls.UI.RadSpinEditor numMaxPixelsPerChunk;
        private Telerik.WinControls.UI.RadCheckBox chkSplitHugeModels;
        private Telerik.WinControls.UI.RadCheckBox chkSkipEmptyRows;
        private Telerik.WinControls.UI.RadCheckBox chkSkipEmptyColumns;
        private Telerik.WinControls.UI.RadDropDownList ddlExportType;
        private Telerik.WinControls.UI.RadLabel radLabel6;
    }
}
