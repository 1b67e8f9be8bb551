namespace Artnet2Twinkly
{
    partial class frmEditLayout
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
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.TableViewDefinition tableViewDefinition1 = new Telerik.WinControls.UI.TableViewDefinition();
            this.dlgLoadFile = new System.Windows.Forms.OpenFileDialog();
            this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
            this.txtSubmodelName = new Telerik.WinControls.UI.RadTextBox();
            this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
            this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
            this.btnSaveSubmodel = new Telerik.WinControls.UI.RadButton();
            this.btnDeleteSubmodel = new Telerik.WinControls.UI.RadButton();
            this.cbSubModels = new Telerik.WinControls.UI.RadMultiColumnComboBox();
            this.btnExportModel = new Telerik.WinControls.UI.RadButton();
            this.btnImport = new Telerik.WinControls.UI.RadSplitButton();
            this.btnImportAll = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnImportAtSelection = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnCommitChanges = new Telerik.WinControls.UI.RadButton();
            this.btnUploadLayout = new Telerik.WinControls.UI.RadButton();
            this.radMenuButtonItem1 = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.radPanel2 = new Telerik.WinControls.UI.RadPanel();
            this.btnSetSelectedPosition = new System.Windows.Forms.Button();
            this.numYCoord = new System.Windows.Forms.NumericUpDown();
            this.numXCoord = new System.Windows.Forms.NumericUpDown();
            this.radLabel5 = new Telerik.WinControls.UI.RadLabel();
            this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
            this.chkGridLines = new Telerik.WinControls.UI.RadCheckBox();
            this.chkLiveOutput = new Telerik.WinControls.UI.RadCheckBox();
            this.chkUseSmallerIndicators = new Telerik.WinControls.UI.RadCheckBox();
            this.btnRotateClockwise = new Telerik.WinControls.UI.RadButton();
            this.btnRotateCounterclockwise = new Telerik.WinControls.UI.RadButton();
            this.ddlLayoutType = new Telerik.WinControls.UI.RadDropDownList();
            this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
            this.lblWidth = new Telerik.WinControls.UI.RadLabel();
            this.btnShrinkV = new Telerik.WinControls.UI.RadButton();
            this.btnEnlargeV = new Telerik.WinControls.UI.RadButton();
            this.btnEnlargeH = new Telerik.WinControls.UI.RadButton();
            this.btnShrinkH = new Telerik.WinControls.UI.RadButton();
            this.btnRotateDown = new Telerik.WinControls.UI.RadButton();
            this.btnRotateUp = new Telerik.WinControls.UI.RadButton();
            this.radMenu1 = new Telerik.WinControls.UI.RadMenu();
            this.radMenuItem1 = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuItem2 = new Telerik.WinControls.UI.RadMenuItem();
            this.btnAlignX = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnAlignY = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnAlignZ = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnAlignBetweenSelections = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.radMenuItem3 = new Telerik.WinControls.UI.RadMenuItem();
            this.btnSpaceX = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnSpaceY = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnSpaceZ = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.radMenuItem4 = new Telerik.WinControls.UI.RadMenuItem();
            this.btnCenterX = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnCenterY = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnCenterZ = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.Flip = new Telerik.WinControls.UI.RadMenuItem();
            this.btnFlipX = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnFlipY = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnFlipZ = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.btnToggleAll = new Telerik.WinControls.UI.RadButton();
            this.btnRotateRight = new Telerik.WinControls.UI.RadButton();
            this.btnRotateLeft = new Telerik.WinControls.UI.RadButton();
            this.btnToggleSelect = new Telerik.WinControls.UI.RadButton();
            this.numLightIndex = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblLightIndex = new Telerik.WinControls.UI.RadLabel();
            this.radMenuItem5 = new Telerik.WinControls.UI.RadDropDownMenu();
            this.pbLayoutPreview = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.radPanel1)).BeginInit();
            this.radPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSubmodelName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveSubmodel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDeleteSubmodel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSubModels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSubModels.EditorControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSubModels.EditorControl.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExportModel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCommitChanges)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnUploadLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radPanel2)).BeginInit();
            this.radPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numYCoord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numXCoord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkGridLines)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkLiveOutput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUseSmallerIndicators)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateClockwise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateCounterclockwise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlLayoutType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnShrinkV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnlargeV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnlargeH)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnShrinkH)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnToggleAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnToggleSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLightIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLightIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radMenuItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLayoutPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // radPanel1
            // 
            this.radPanel1.Controls.Add(this.txtSubmodelName);
            this.radPanel1.Controls.Add(this.radLabel3);
            this.radPanel1.Controls.Add(this.radLabel2);
            this.radPanel1.Controls.Add(this.btnSaveSubmodel);
            this.radPanel1.Controls.Add(this.btnDeleteSubmodel);
            this.radPanel1.Controls.Add(this.cbSubModels);
            this.radPanel1.Controls.Add(this.btnExportModel);
            this.radPanel1.Controls.Add(this.btnImport);
            this.radPanel1.Controls.Add(this.btnCommitChanges);
            this.radPanel1.Controls.Add(this.btnUploadLayout);
            this.radPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.radPanel1.Location = new System.Drawing.Point(0, 0);
            this.radPanel1.Name = "radPanel1";
            this.radPanel1.Padding = new System.Windows.Forms.Padding(10, 2, 10, 2);
            this.radPanel1.Size = new System.Drawing.Size(648, 72);
            this.radPanel1.TabIndex = 42;
            // 
            // txtSubmodelName
            // 
            this.txtSubmodelName.Location = new System.Drawing.Point(199, 7);
            this.txtSubmodelName.Name = "txtSubmodelName";
            this.txtSubmodelName.Size = new System.Drawing.Size(100, 20);
            this.txtSubmodelName.TabIndex = 73;
            // 
            // radLabel3
            // 
            this.radLabel3.Location = new System.Drawing.Point(144, 7);
            this.radLabel3.Name = "radLabel3";
            this.radLabel3.Size = new System.Drawing.Size(39, 18);
            this.radLabel3.TabIndex = 72;
            this.radLabel3.Text = "Name:";
            this.radLabel3.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // radLabel2
            // 
            this.radLabel2.Location = new System.Drawing.Point(78, 7);
            this.radLabel2.Name = "radLabel2";
            this.radLabel2.Size = new System.Drawing.Size(62, 18);
            this.radLabel2.TabIndex = 71;
            this.radLabel2.Text = "Submodels";
            // 
            // btnSaveSubmodel
            // 
            this.btnSaveSubmodel.ImageAlignment = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSaveSubmodel.Location = new System.Drawing.Point(12, 11);
            this.btnSaveSubmodel.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.btnSaveSubmodel.Name = "btnSaveSubmodel";
            this.btnSaveSubmodel.Size = new System.Drawing.Size(26, 22);
            this.btnSaveSubmodel.TabIndex = 70;
            this.btnSaveSubmodel.Text = "💾";
            this.btnSaveSubmodel.Click += new System.EventHandler(this.btnSaveSubmodel_Click);
            // 
            // btnDeleteSubmodel
            // 
            this.btnDeleteSubmodel.Location = new System.Drawing.Point(37, 11);
            this.btnDeleteSubmodel.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.btnDeleteSubmodel.Name = "btnDeleteSubmodel";
            this.btnDeleteSubmodel.Size = new System.Drawing.Size(26, 22);
            this.btnDeleteSubmodel.TabIndex = 69;
            this.btnDeleteSubmodel.Text = "X";
            this.btnDeleteSubmodel.Click += new System.EventHandler(this.btnDeleteSubmodel_Click);
            // 
            // cbSubModels
            // 
            this.cbSubModels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // cbSubModels.NestedRadGridView
            // 
            this.cbSubModels.EditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.cbSubModels.EditorControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbSubModels.EditorControl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cbSubModels.EditorControl.Location = new System.Drawing.Point(0, 0);
            // 
            // 
            // 
            this.cbSubModels.EditorControl.MasterTemplate.AllowAddNewRow = false;
            this.cbSubModels.EditorControl.MasterTemplate.AllowCellContextMenu = false;
            this.cbSubModels.EditorControl.MasterTemplate.AllowColumnChooser = false;
            gridViewTextBoxColumn1.HeaderText = "Name";
            gridViewTextBoxColumn1.Name = "Name";
            gridViewTextBoxColumn2.HeaderText = "Selection";
            gridViewTextBoxColumn2.Name = "Selection";
            this.cbSubModels.EditorControl.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2});
            this.cbSubModels.EditorControl.MasterTemplate.EnableGrouping = false;
            this.cbSubModels.EditorControl.MasterTemplate.ShowFilteringRow = false;
            this.cbSubModels.EditorControl.MasterTemplate.ViewDefinition = tableViewDefinition1;
            this.cbSubModels.EditorControl.Name = "NestedRadGridView";
            this.cbSubModels.EditorControl.ReadOnly = true;
            this.cbSubModels.EditorControl.ShowGroupPanel = false;
            this.cbSubModels.EditorControl.Size = new System.Drawing.Size(240, 150);
            this.cbSubModels.EditorControl.TabIndex = 0;
            this.cbSubModels.Location = new System.Drawing.Point(12, 39);
            this.cbSubModels.Name = "cbSubModels";
            this.cbSubModels.Size = new System.Drawing.Size(623, 20);
            this.cbSubModels.TabIndex = 68;
            this.cbSubModels.TabStop = false;
            this.cbSubModels.SelectedIndexChanged += new System.EventHandler(this.cbSubModels_SelectedIndexChanged);
            this.cbSubModels.TextChanged += new System.EventHandler(this.cbSubModels_TextChanged);
            // 
            // btnExportModel
            // 
            this.btnExportModel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExportModel.Location = new System.Drawing.Point(317, 6);
            this.btnExportModel.Name = "btnExportModel";
            this.btnExportModel.Size = new System.Drawing.Size(63, 22);
            this.btnExportModel.TabIndex = 47;
            this.btnExportModel.Text = "Export";
            this.btnExportModel.Click += new System.EventHandler(this.btnExportModel_Click);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnImport.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.btnImportAll,
            this.btnImportAtSelection});
            this.btnImport.Location = new System.Drawing.Point(380, 6);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(63, 22);
            this.btnImport.TabIndex = 46;
            this.btnImport.Text = "Import";
            // 
            // btnImportAll
            // 
            this.btnImportAll.Name = "btnImportAll";
            this.btnImportAll.Text = "Import Normal";
            this.btnImportAll.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnImportAtSelection
            // 
            this.btnImportAtSelection.Name = "btnImportAtSelection";
            this.btnImportAtSelection.Text = "Import starting at selection";
            this.btnImportAtSelection.Click += new System.EventHandler(this.btnImportAtSelection_Click);
            // 
            // btnCommitChanges
            // 
            this.btnCommitChanges.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCommitChanges.Location = new System.Drawing.Point(443, 6);
            this.btnCommitChanges.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.btnCommitChanges.Name = "btnCommitChanges";
            this.btnCommitChanges.Size = new System.Drawing.Size(98, 22);
            this.btnCommitChanges.TabIndex = 45;
            this.btnCommitChanges.Text = "Commit Changes";
            this.btnCommitChanges.Click += new System.EventHandler(this.btnCommitChanges_Click);
            // 
            // btnUploadLayout
            // 
            this.btnUploadLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUploadLayout.Location = new System.Drawing.Point(541, 6);
            this.btnUploadLayout.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.btnUploadLayout.Name = "btnUploadLayout";
            this.btnUploadLayout.Size = new System.Drawing.Size(98, 22);
            this.btnUploadLayout.TabIndex = 44;
            this.btnUploadLayout.Text = "Upload";
            this.btnUploadLayout.Click += new System.EventHandler(this.btnUploadLayout_Click);
            // 
            // radMenuButtonItem1
            // 
            this.radMenuButtonItem1.Name = "radMenuButtonItem1";
            this.radMenuButtonItem1.Text = "radMenuButtonItem1";
            // 
            // radPanel2
            // 
            this.radPanel2.Controls.Add(this.btnSetSelectedPosition);
            this.radPanel2.Controls.Add(this.numYCoord);
            this.radPanel2.Controls.Add(this.numXCoord);
            this.radPanel2.Controls.Add(this.radLabel5);
            this.radPanel2.Controls.Add(this.radLabel4);
            this.radPanel2.Controls.Add(this.chkGridLines);
            this.radPanel2.Controls.Add(this.chkLiveOutput);
            this.radPanel2.Controls.Add(this.chkUseSmallerIndicators);
            this.radPanel2.Controls.Add(this.btnRotateClockwise);
            this.radPanel2.Controls.Add(this.btnRotateCounterclockwise);
            this.radPanel2.Controls.Add(this.ddlLayoutType);
            this.radPanel2.Controls.Add(this.radLabel1);
            this.radPanel2.Controls.Add(this.lblWidth);
            this.radPanel2.Controls.Add(this.btnShrinkV);
            this.radPanel2.Controls.Add(this.btnEnlargeV);
            this.radPanel2.Controls.Add(this.btnEnlargeH);
            this.radPanel2.Controls.Add(this.btnShrinkH);
            this.radPanel2.Controls.Add(this.btnRotateDown);
            this.radPanel2.Controls.Add(this.btnRotateUp);
            this.radPanel2.Controls.Add(this.radMenu1);
            this.radPanel2.Controls.Add(this.btnToggleAll);
            this.radPanel2.Controls.Add(this.btnRotateRight);
            this.radPanel2.Controls.Add(this.btnRotateLeft);
            this.radPanel2.Controls.Add(this.btnToggleSelect);
            this.radPanel2.Controls.Add(this.numLightIndex);
            this.radPanel2.Controls.Add(this.lblLightIndex);
            this.radPanel2.Location = new System.Drawing.Point(0, 73);
            this.radPanel2.Name = "radPanel2";
            this.radPanel2.Size = new System.Drawing.Size(187, 438);
            this.radPanel2.TabIndex = 43;
            // 
            // btnSetSelectedPosition
            // 
            this.btnSetSelectedPosition.Location = new System.Drawing.Point(143, 83);
            this.btnSetSelectedPosition.Name = "btnSetSelectedPosition";
            this.btnSetSelectedPosition.Size = new System.Drawing.Size(37, 23);
            this.btnSetSelectedPosition.TabIndex = 75;
            this.btnSetSelectedPosition.Text = "Set";
            this.btnSetSelectedPosition.UseVisualStyleBackColor = true;
            this.btnSetSelectedPosition.Click += new System.EventHandler(this.btnSetSelectedPosition_Click);
            // 
            // numYCoord
            // 
            this.numYCoord.Location = new System.Drawing.Point(80, 85);
            this.numYCoord.Maximum = new decimal(new int[] {
            1500,
            0,
            0,
            0});
            this.numYCoord.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            -2147483648});
            this.numYCoord.Name = "numYCoord";
            this.numYCoord.Size = new System.Drawing.Size(56, 20);
            this.numYCoord.TabIndex = 74;
            // 
            // numXCoord
            // 
            this.numXCoord.Location = new System.Drawing.Point(17, 85);
            this.numXCoord.Maximum = new decimal(new int[] {
            1500,
            0,
            0,
            0});
            this.numXCoord.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            -2147483648});
            this.numXCoord.Name = "numXCoord";
            this.numXCoord.Size = new System.Drawing.Size(56, 20);
            this.numXCoord.TabIndex = 73;
            this.numXCoord.ValueChanged += new System.EventHandler(this.numXCoord_ValueChanged);
            // 
            // radLabel5
            // 
            this.radLabel5.Location = new System.Drawing.Point(79, 66);
            this.radLabel5.Name = "radLabel5";
            this.radLabel5.Size = new System.Drawing.Size(45, 18);
            this.radLabel5.TabIndex = 72;
            this.radLabel5.Text = "Select Y";
            // 
            // radLabel4
            // 
            this.radLabel4.Location = new System.Drawing.Point(16, 66);
            this.radLabel4.Name = "radLabel4";
            this.radLabel4.Size = new System.Drawing.Size(46, 18);
            this.radLabel4.TabIndex = 71;
            this.radLabel4.Text = "Select X";
            // 
            // chkGridLines
            // 
            this.chkGridLines.Location = new System.Drawing.Point(36, 380);
            this.chkGridLines.Name = "chkGridLines";
            this.chkGridLines.Size = new System.Drawing.Size(70, 18);
            this.chkGridLines.TabIndex = 70;
            this.chkGridLines.Text = "Grid Lines";
            this.chkGridLines.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkGridLines_ToggleStateChanged);
            // 
            // chkLiveOutput
            // 
            this.chkLiveOutput.Location = new System.Drawing.Point(36, 356);
            this.chkLiveOutput.Name = "chkLiveOutput";
            this.chkLiveOutput.Size = new System.Drawing.Size(78, 18);
            this.chkLiveOutput.TabIndex = 69;
            this.chkLiveOutput.Text = "Live Output";
            this.chkLiveOutput.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkLiveOutput_ToggleStateChanged);
            // 
            // chkUseSmallerIndicators
            // 
            this.chkUseSmallerIndicators.Location = new System.Drawing.Point(36, 332);
            this.chkUseSmallerIndicators.Name = "chkUseSmallerIndicators";
            this.chkUseSmallerIndicators.Size = new System.Drawing.Size(102, 18);
            this.chkUseSmallerIndicators.TabIndex = 68;
            this.chkUseSmallerIndicators.Text = "Smaller Nodes   ";
            this.chkUseSmallerIndicators.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkUseSmallerIndicators_ToggleStateChanged);
            // 
            // btnRotateClockwise
            // 
            this.btnRotateClockwise.Location = new System.Drawing.Point(63, 252);
            this.btnRotateClockwise.Name = "btnRotateClockwise";
            this.btnRotateClockwise.Size = new System.Drawing.Size(24, 26);
            this.btnRotateClockwise.TabIndex = 65;
            this.btnRotateClockwise.Text = "↻";
            this.btnRotateClockwise.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRotateClockwise_MouseDown);
            this.btnRotateClockwise.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnRotateClockwise_MouseUp);
            // 
            // btnRotateCounterclockwise
            // 
            this.btnRotateCounterclockwise.Location = new System.Drawing.Point(8, 252);
            this.btnRotateCounterclockwise.Name = "btnRotateCounterclockwise";
            this.btnRotateCounterclockwise.Size = new System.Drawing.Size(24, 26);
            this.btnRotateCounterclockwise.TabIndex = 64;
            this.btnRotateCounterclockwise.Text = "↺";
            this.btnRotateCounterclockwise.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRotateCounterclockwise_MouseDown);
            this.btnRotateCounterclockwise.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnRotateCounterclockwise_MouseUp);
            // 
            // ddlLayoutType
            // 
            this.ddlLayoutType.DropDownAnimationEnabled = true;
            this.ddlLayoutType.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            this.ddlLayoutType.Location = new System.Drawing.Point(12, 178);
            this.ddlLayoutType.Name = "ddlLayoutType";
            this.ddlLayoutType.Size = new System.Drawing.Size(168, 20);
            this.ddlLayoutType.TabIndex = 63;
            this.ddlLayoutType.Text = "radDropDownList1";
            // 
            // radLabel1
            // 
            this.radLabel1.Location = new System.Drawing.Point(101, 218);
            this.radLabel1.Name = "radLabel1";
            this.radLabel1.Size = new System.Drawing.Size(72, 33);
            this.radLabel1.TabIndex = 62;
            this.radLabel1.Text = "Adjust Scale\r\nof selection";
            // 
            // lblWidth
            // 
            this.lblWidth.Location = new System.Drawing.Point(14, 233);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(55, 18);
            this.lblWidth.TabIndex = 61;
            this.lblWidth.Text = "3d Rotate";
            // 
            // btnShrinkV
            // 
            this.btnShrinkV.Location = new System.Drawing.Point(128, 290);
            this.btnShrinkV.Name = "btnShrinkV";
            this.btnShrinkV.Size = new System.Drawing.Size(24, 26);
            this.btnShrinkV.TabIndex = 60;
            this.btnShrinkV.Text = "v";
            this.btnShrinkV.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnShrinkV_MouseDown);
            this.btnShrinkV.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnShrinkV_MouseUp);
            // 
            // btnEnlargeV
            // 
            this.btnEnlargeV.Location = new System.Drawing.Point(128, 260);
            this.btnEnlargeV.Name = "btnEnlargeV";
            this.btnEnlargeV.Size = new System.Drawing.Size(24, 26);
            this.btnEnlargeV.TabIndex = 59;
            this.btnEnlargeV.Text = "^";
            this.btnEnlargeV.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnEnlargeV_MouseDown);
            this.btnEnlargeV.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnEnlargeV_MouseUp);
            // 
            // btnEnlargeH
            // 
            this.btnEnlargeH.Location = new System.Drawing.Point(154, 284);
            this.btnEnlargeH.Name = "btnEnlargeH";
            this.btnEnlargeH.Size = new System.Drawing.Size(24, 26);
            this.btnEnlargeH.TabIndex = 58;
            this.btnEnlargeH.Text = ">";
            this.btnEnlargeH.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnEnlargeH_MouseDown);
            this.btnEnlargeH.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnEnlargeH_MouseUp);
            // 
            // btnShrinkH
            // 
            this.btnShrinkH.Location = new System.Drawing.Point(102, 284);
            this.btnShrinkH.Name = "btnShrinkH";
            this.btnShrinkH.Size = new System.Drawing.Size(24, 26);
            this.btnShrinkH.TabIndex = 57;
            this.btnShrinkH.Text = "<";
            this.btnShrinkH.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnShrinkH_MouseDown);
            this.btnShrinkH.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnShrinkH_MouseUp);
            // 
            // btnRotateDown
            // 
            this.btnRotateDown.Location = new System.Drawing.Point(35, 291);
            this.btnRotateDown.Name = "btnRotateDown";
            this.btnRotateDown.Size = new System.Drawing.Size(24, 26);
            this.btnRotateDown.TabIndex = 56;
            this.btnRotateDown.Text = "v";
            this.btnRotateDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRotateDown_MouseDown);
            this.btnRotateDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnRotateDown_MouseUp);
            // 
            // btnRotateUp
            // 
            this.btnRotateUp.Location = new System.Drawing.Point(35, 261);
            this.btnRotateUp.Name = "btnRotateUp";
            this.btnRotateUp.Size = new System.Drawing.Size(24, 26);
            this.btnRotateUp.TabIndex = 55;
            this.btnRotateUp.Text = "^";
            this.btnRotateUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRotateUp_MouseDown);
            this.btnRotateUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnRotateUp_MouseUp);
            // 
            // radMenu1
            // 
            this.radMenu1.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.radMenuItem1});
            this.radMenu1.Location = new System.Drawing.Point(0, 0);
            this.radMenu1.Name = "radMenu1";
            this.radMenu1.Size = new System.Drawing.Size(187, 20);
            this.radMenu1.TabIndex = 54;
            // 
            // radMenuItem1
            // 
            this.radMenuItem1.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.radMenuItem2,
            this.radMenuItem3,
            this.radMenuItem4,
            this.Flip});
            this.radMenuItem1.Name = "radMenuItem1";
            this.radMenuItem1.Text = "Tools";
            // 
            // radMenuItem2
            // 
            this.radMenuItem2.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.btnAlignX,
            this.btnAlignY,
            this.btnAlignZ,
            this.btnAlignBetweenSelections});
            this.radMenuItem2.Name = "radMenuItem2";
            this.radMenuItem2.Text = "Align";
            // 
            // btnAlignX
            // 
            this.btnAlignX.Name = "btnAlignX";
            this.btnAlignX.Text = "Horizontal";
            this.btnAlignX.Click += new System.EventHandler(this.btnAlignX_Click);
            // 
            // btnAlignY
            // 
            this.btnAlignY.Name = "btnAlignY";
            this.btnAlignY.Text = "Vertical";
            this.btnAlignY.Click += new System.EventHandler(this.btnAlignY_Click);
            // 
            // btnAlignZ
            // 
            this.btnAlignZ.Name = "btnAlignZ";
            this.btnAlignZ.Text = "Z Axis";
            this.btnAlignZ.Click += new System.EventHandler(this.btnAlignZ_Click);
            // 
            // btnAlignBetweenSelections
            // 
            this.btnAlignBetweenSelections.Name = "btnAlignBetweenSelections";
            this.btnAlignBetweenSelections.Text = "Between Selections";
            this.btnAlignBetweenSelections.Click += new System.EventHandler(this.btnAlignBetweenSelections_Click);
            // 
            // radMenuItem3
            // 
            this.radMenuItem3.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.btnSpaceX,
            this.btnSpaceY,
            this.btnSpaceZ});
            this.radMenuItem3.Name = "radMenuItem3";
            this.radMenuItem3.Text = "Space Evenly";
            // 
            // btnSpaceX
            // 
            this.btnSpaceX.Name = "btnSpaceX";
            this.btnSpaceX.Text = "Horizontal";
            this.btnSpaceX.Click += new System.EventHandler(this.btnSpaceX_Click);
            // 
            // btnSpaceY
            // 
            this.btnSpaceY.Name = "btnSpaceY";
            this.btnSpaceY.Text = "Vertical";
            this.btnSpaceY.Click += new System.EventHandler(this.btnSpaceY_Click);
            // 
            // btnSpaceZ
            // 
            this.btnSpaceZ.Name = "btnSpaceZ";
            this.btnSpaceZ.Text = "Z Axis";
            this.btnSpaceZ.Click += new System.EventHandler(this.btnSpaceZ_Click);
            // 
            // radMenuItem4
            // 
            this.radMenuItem4.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.btnCenterX,
            this.btnCenterY,
            this.btnCenterZ});
            this.radMenuItem4.Name = "radMenuItem4";
            this.radMenuItem4.Text = "Center";
            // 
            // btnCenterX
            // 
            this.btnCenterX.Name = "btnCenterX";
            this.btnCenterX.Text = "Horizontal";
            this.btnCenterX.Click += new System.EventHandler(this.btnCenterX_Click);
            // 
            // btnCenterY
            // 
            this.btnCenterY.Name = "btnCenterY";
            this.btnCenterY.Text = "Vertical";
            this.btnCenterY.Click += new System.EventHandler(this.btnCenterY_Click);
            // 
            // btnCenterZ
            // 
            this.btnCenterZ.Name = "btnCenterZ";
            this.btnCenterZ.Text = "Z Axis";
            this.btnCenterZ.Click += new System.EventHandler(this.btnCenterZ_Click);
            // 
            // Flip
            // 
            this.Flip.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.btnFlipX,
            this.btnFlipY,
            this.btnFlipZ});
            this.Flip.Name = "Flip";
            this.Flip.Text = "Flip";
            // 
            // btnFlipX
            // 
            this.btnFlipX.Name = "btnFlipX";
            this.btnFlipX.Text = "Horizontal";
            this.btnFlipX.Click += new System.EventHandler(this.btnFlipX_Click);
            // 
            // btnFlipY
            // 
            this.btnFlipY.Name = "btnFlipY";
            this.btnFlipY.Text = "Vertical";
            this.btnFlipY.Click += new System.EventHandler(this.btnFlipY_Click);
            // 
            // btnFlipZ
            // 
            this.btnFlipZ.Name = "btnFlipZ";
            this.btnFlipZ.Text = "Z-Axis";
            this.btnFlipZ.Click += new System.EventHandler(this.btnFlipZ_Click);
            // 
            // btnToggleAll
            // 
            this.btnToggleAll.Location = new System.Drawing.Point(98, 124);
            this.btnToggleAll.Name = "btnToggleAll";
            this.btnToggleAll.Size = new System.Drawing.Size(87, 22);
            this.btnToggleAll.TabIndex = 51;
            this.btnToggleAll.Text = "Toggle All";
            this.btnToggleAll.Click += new System.EventHandler(this.btnToggleAll_Click);
            // 
            // btnRotateRight
            // 
            this.btnRotateRight.Location = new System.Drawing.Point(61, 285);
            this.btnRotateRight.Name = "btnRotateRight";
            this.btnRotateRight.Size = new System.Drawing.Size(24, 26);
            this.btnRotateRight.TabIndex = 50;
            this.btnRotateRight.Text = ">";
            this.btnRotateRight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRotateRight_MouseDown);
            this.btnRotateRight.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnRotateRight_MouseUp);
            // 
            // btnRotateLeft
            // 
            this.btnRotateLeft.Location = new System.Drawing.Point(9, 285);
            this.btnRotateLeft.Name = "btnRotateLeft";
            this.btnRotateLeft.Size = new System.Drawing.Size(24, 26);
            this.btnRotateLeft.TabIndex = 48;
            this.btnRotateLeft.Text = "<";
            this.btnRotateLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRotateLeft_MouseDown);
            this.btnRotateLeft.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnRotateLeft_MouseUp);
            // 
            // btnToggleSelect
            // 
            this.btnToggleSelect.Location = new System.Drawing.Point(8, 124);
            this.btnToggleSelect.Name = "btnToggleSelect";
            this.btnToggleSelect.Size = new System.Drawing.Size(87, 22);
            this.btnToggleSelect.TabIndex = 45;
            this.btnToggleSelect.Text = "Toggle Select";
            this.btnToggleSelect.Click += new System.EventHandler(this.btnToggleSelect_Click);
            // 
            // numLightIndex
            // 
            this.numLightIndex.Location = new System.Drawing.Point(80, 42);
            this.numLightIndex.Margin = new System.Windows.Forms.Padding(2);
            this.numLightIndex.Name = "numLightIndex";
            this.numLightIndex.Size = new System.Drawing.Size(96, 20);
            this.numLightIndex.TabIndex = 43;
            this.numLightIndex.ValueChanged += new System.EventHandler(this.numLightIndex_ValueChanged);
            // 
            // lblLightIndex
            // 
            this.lblLightIndex.Location = new System.Drawing.Point(14, 42);
            this.lblLightIndex.Name = "lblLightIndex";
            this.lblLightIndex.Size = new System.Drawing.Size(61, 18);
            this.lblLightIndex.TabIndex = 44;
            this.lblLightIndex.Text = "Light Index";
            // 
            // radMenuItem5
            // 
            this.radMenuItem5.AnimationEnabled = true;
            this.radMenuItem5.AnimationFrames = 1;
            this.radMenuItem5.AnimationType = Telerik.WinControls.UI.PopupAnimationTypes.Fade;
            this.radMenuItem5.AutoSize = true;
            this.radMenuItem5.DropDownAnimationDirection = Telerik.WinControls.UI.RadDirection.Down;
            this.radMenuItem5.DropShadow = true;
            this.radMenuItem5.EasingType = Telerik.WinControls.RadEasingType.Linear;
            this.radMenuItem5.EnableAeroEffects = false;
            this.radMenuItem5.FadeAnimationFrames = 10;
            this.radMenuItem5.FadeAnimationSpeed = 10;
            this.radMenuItem5.FadeAnimationType = Telerik.WinControls.UI.FadeAnimationType.FadeIn;
            this.radMenuItem5.FitToScreenMode = ((Telerik.WinControls.UI.FitToScreenModes)((Telerik.WinControls.UI.FitToScreenModes.FitWidth | Telerik.WinControls.UI.FitToScreenModes.FitHeight)));
            this.radMenuItem5.HorizontalAlignmentCorrectionMode = Telerik.WinControls.UI.AlignmentCorrectionMode.SnapToOuterEdges;
            this.radMenuItem5.LastShowDpiScaleFactor = new System.Drawing.SizeF(1F, 1F);
            this.radMenuItem5.Location = new System.Drawing.Point(0, 0);
            this.radMenuItem5.Maximum = new System.Drawing.Size(0, 0);
            this.radMenuItem5.Minimum = new System.Drawing.Size(0, 0);
            this.radMenuItem5.Name = "radMenuItem5";
            this.radMenuItem5.Opacity = 1F;
            this.radMenuItem5.ProcessKeyboard = false;
            this.radMenuItem5.RollOverItemSelection = true;
            this.radMenuItem5.Size = new System.Drawing.Size(0, 0);
            this.radMenuItem5.TabIndex = 0;
            this.radMenuItem5.VerticalAlignmentCorrectionMode = Telerik.WinControls.UI.AlignmentCorrectionMode.SnapToOuterEdges;
            this.radMenuItem5.Visible = false;
            // 
            // pbLayoutPreview
            // 
            this.pbLayoutPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbLayoutPreview.BackColor = System.Drawing.Color.DimGray;
            this.pbLayoutPreview.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbLayoutPreview.Location = new System.Drawing.Point(190, 72);
            this.pbLayoutPreview.Margin = new System.Windows.Forms.Padding(0);
            this.pbLayoutPreview.Name = "pbLayoutPreview";
            this.pbLayoutPreview.Size = new System.Drawing.Size(458, 439);
            this.pbLayoutPreview.TabIndex = 44;
            this.pbLayoutPreview.TabStop = false;
            this.pbLayoutPreview.Click += new System.EventHandler(this.pbLayoutPreview_Click);
            this.pbLayoutPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pbLayoutPreviewPaint);
            this.pbLayoutPreview.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pbLayoutPreview_MouseDoubleClick);
            this.pbLayoutPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbLayoutPreview_MouseDown);
            this.pbLayoutPreview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbLayoutPreview_MouseMove);
            this.pbLayoutPreview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbLayoutPreview_MouseUp);
            // 
            // frmEditLayout
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 13);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(648, 511);
            this.Controls.Add(this.pbLayoutPreview);
            this.Controls.Add(this.radPanel2);
            this.Controls.Add(this.radPanel1);
            this.KeyPreview = true;
            this.Name = "frmEditLayout";
            this.Text = "Edit Layout";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmEditLayout_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEditLayout_KeyDown);
            this.Resize += new System.EventHandler(this.frmEditLayout_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.radPanel1)).EndInit();
            this.radPanel1.ResumeLayout(false);
            this.radPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSubmodelName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveSubmodel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDeleteSubmodel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSubModels.EditorControl.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSubModels.EditorControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSubModels)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExportModel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnImport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCommitChanges)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnUploadLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radPanel2)).EndInit();
            this.radPanel2.ResumeLayout(false);
            this.radPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numYCoord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numXCoord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkGridLines)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkLiveOutput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUseSmallerIndicators)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateClockwise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateCounterclockwise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlLayoutType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnShrinkV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnlargeV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnlargeH)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnShrinkH)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnToggleAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRotateLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnToggleSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLightIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLightIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radMenuItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLayoutPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.OpenFileDialog dlgLoadFile;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private Telerik.WinControls.UI.RadButton btnExportModel;
        private Telerik.WinControls.UI.RadSplitButton btnImport;
        private Telerik.WinControls.UI.RadButton btnCommitChanges;
        private Telerik.WinControls.UI.RadButton btnUploadLayout;
        private Telerik.WinControls.UI.RadPanel radPanel2;
        private Telerik.WinControls.UI.RadSpinEditor numLightIndex;
        private Telerik.WinControls.UI.RadButton btnToggleSelect;
        private Telerik.WinControls.UI.RadLabel lblLightIndex;
        private Telerik.WinControls.UI.RadButton btnRotateRight;
        private Telerik.WinControls.UI.RadButton btnToggleAll;
        private Telerik.WinControls.UI.RadMenuItem radMenuItem1;
        private Telerik.WinControls.UI.RadMenuItem radMenuItem2;
        private Telerik.WinControls.UI.RadMenuButtonItem btnAlignX;
        private Telerik.WinControls.UI.RadMenuButtonItem btnAlignY;
        private Telerik.WinControls.UI.RadMenuButtonItem btnAlignZ;
        private Telerik.WinControls.UI.RadMenuItem radMenuItem3;
        private Telerik.WinControls.UI.RadMenuButtonItem btnSpaceX;
        private Telerik.WinControls.UI.RadMenuButtonItem btnSpaceY;
        private Telerik.WinControls.UI.RadMenuButtonItem btnSpaceZ;
        private Telerik.WinControls.UI.RadMenuItem radMenuItem4;
        private Telerik.WinControls.UI.RadMenuButtonItem btnCenterX;
        private Telerik.WinControls.UI.RadMenuButtonItem btnCenterY;
        private Telerik.WinControls.UI.RadMenuButtonItem btnCenterZ;
        private Telerik.WinControls.UI.RadMenuButtonItem btnAlignBetweenSelections;
        private Telerik.WinControls.UI.RadMenuButtonItem btnImportAtSelection;
        private Telerik.WinControls.UI.RadButton btnRotateUp;
        private Telerik.WinControls.UI.RadButton btnRotateDown;
        private Telerik.WinControls.UI.RadButton btnShrinkV;
        private Telerik.WinControls.UI.RadButton btnEnlargeV;
        private Telerik.WinControls.UI.RadButton btnEnlargeH;
        private Telerik.WinControls.UI.RadButton btnShrinkH;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadLabel lblWidth;
        private Telerik.WinControls.UI.RadMenu radMenu1;
        private Telerik.WinControls.UI.RadDropDownList ddlLayoutType;
        private Telerik.WinControls.UI.RadMenuItem Flip;
        private Telerik.WinControls.UI.RadMenuButtonItem btnFlipX;
        private Telerik.WinControls.UI.RadMenuButtonItem btnFlipY;
        private Telerik.WinControls.UI.RadMenuButtonItem btnFlipZ;
        private Telerik.WinControls.UI.RadButton btnRotateClockwise;
        private Telerik.WinControls.UI.RadButton btnRotateCounterclockwise;
        private Telerik.WinControls.UI.RadButton btnRotateLeft;
        private Telerik.WinControls.UI.RadMenuButtonItem btnImportAll;
        private Telerik.WinControls.UI.RadMenuButtonItem radMenuButtonItem1;
        private Telerik.WinControls.UI.RadDropDownMenu radMenuItem5;
        private Telerik.WinControls.UI.RadMultiColumnComboBox cbSubModels;
        private Telerik.WinControls.UI.RadButton btnDeleteSubmodel;
        private Telerik.WinControls.UI.RadButton btnSaveSubmodel;
        private Telerik.WinControls.UI.RadLabel radLabel2;
        private Telerik.WinControls.UI.RadCheckBox chkGridLines;
        private Telerik.WinControls.UI.RadCheckBox chkLiveOutput;
        private Telerik.WinControls.UI.RadCheckBox chkUseSmallerIndicators;
        private Telerik.WinControls.UI.RadLabel radLabel3;
        private Telerik.WinControls.UI.RadTextBox txtSubmodelName;
        private Telerik.WinControls.UI.RadLabel radLabel4;
        private Telerik.WinControls.UI.RadLabel radLabel5;
        private System.Windows.Forms.NumericUpDown numYCoord;
        private System.Windows.Forms.NumericUpDown numXCoord;
        private System.Windows.Forms.Button btnSetSelectedPosition;
        private System.Windows.Forms.PictureBox pbLayoutPreview;
    }
}
