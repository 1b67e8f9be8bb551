namespace Artnet2Twinkly
{
    partial class frmAddDevice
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            grpTwinkly = new Telerik.WinControls.UI.RadGroupBox();
            lblIPAddress = new Telerik.WinControls.UI.RadLabel();
            txtIPAddress = new Telerik.WinControls.UI.RadTextBox();
            btnManualAddTwinkly = new Telerik.WinControls.UI.RadButton();
            btnAutoSearchTwinkly = new Telerik.WinControls.UI.RadButton();
            grpVirtual = new Telerik.WinControls.UI.RadGroupBox();
            lblGridName = new Telerik.WinControls.UI.RadLabel();
            txtGridName = new Telerik.WinControls.UI.RadTextBox();
            lblWidth = new Telerik.WinControls.UI.RadLabel();
            numWidth = new Telerik.WinControls.UI.RadSpinEditor();
            lblHeight = new Telerik.WinControls.UI.RadLabel();
            numHeight = new Telerik.WinControls.UI.RadSpinEditor();
            btnAddVirtual = new Telerik.WinControls.UI.RadButton();
            btnCancel = new Telerik.WinControls.UI.RadButton();
            ((System.ComponentModel.ISupportInitialize)grpTwinkly).BeginInit();
            grpTwinkly.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)lblIPAddress).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtIPAddress).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnManualAddTwinkly).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnAutoSearchTwinkly).BeginInit();
            ((System.ComponentModel.ISupportInitialize)grpVirtual).BeginInit();
            grpVirtual.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)lblGridName).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtGridName).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblWidth).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numWidth).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblHeight).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numHeight).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnAddVirtual).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnCancel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // grpTwinkly
            // 
            grpTwinkly.Controls.Add(lblIPAddress);
            grpTwinkly.Controls.Add(txtIPAddress);
            grpTwinkly.Controls.Add(btnManualAddTwinkly);
            grpTwinkly.Controls.Add(btnAutoSearchTwinkly);
            grpTwinkly.HeaderText = "Twinkly device";
            grpTwinkly.Location = new System.Drawing.Point(12, 12);
            grpTwinkly.Name = "grpTwinkly";
            grpTwinkly.Size = new System.Drawing.Size(336, 122);
            grpTwinkly.TabIndex = 0;
            grpTwinkly.Text = "Twinkly device";
            // 
            // lblIPAddress
            // 
            lblIPAddress.Location = new System.Drawing.Point(12, 30);
            lblIPAddress.Name = "lblIPAddress";
            lblIPAddress.TabIndex = 0;
            lblIPAddress.Text = "IP address:";
            // 
            // txtIPAddress
            // 
            txtIPAddress.Location = new System.Drawing.Point(94, 28);
            txtIPAddress.Name = "txtIPAddress";
            txtIPAddress.Size = new System.Drawing.Size(226, 20);
            txtIPAddress.TabIndex = 1;
            // 
            // btnManualAddTwinkly
            // 
            btnManualAddTwinkly.Location = new System.Drawing.Point(12, 56);
            btnManualAddTwinkly.Name = "btnManualAddTwinkly";
            btnManualAddTwinkly.Size = new System.Drawing.Size(308, 24);
            btnManualAddTwinkly.TabIndex = 2;
            btnManualAddTwinkly.Text = "Add by IP address";
            btnManualAddTwinkly.Click += btnManualAddTwinkly_Click;
            // 
            // btnAutoSearchTwinkly
            // 
            btnAutoSearchTwinkly.Location = new System.Drawing.Point(12, 88);
            btnAutoSearchTwinkly.Name = "btnAutoSearchTwinkly";
            btnAutoSearchTwinkly.Size = new System.Drawing.Size(308, 24);
            btnAutoSearchTwinkly.TabIndex = 3;
            btnAutoSearchTwinkly.Text = "Search the network for Twinkly devices";
            btnAutoSearchTwinkly.Click += btnAutoSearchTwinkly_Click;
            // 
            // grpVirtual
            // 
            grpVirtual.Controls.Add(lblGridName);
            grpVirtual.Controls.Add(txtGridName);
            grpVirtual.Controls.Add(lblWidth);
            grpVirtual.Controls.Add(numWidth);
            grpVirtual.Controls.Add(lblHeight);
            grpVirtual.Controls.Add(numHeight);
            grpVirtual.Controls.Add(btnAddVirtual);
            grpVirtual.HeaderText = "Virtual grid";
            grpVirtual.Location = new System.Drawing.Point(12, 142);
            grpVirtual.Name = "grpVirtual";
            grpVirtual.Size = new System.Drawing.Size(336, 122);
            grpVirtual.TabIndex = 1;
            grpVirtual.Text = "Virtual grid";
            // 
            // lblGridName
            // 
            lblGridName.Location = new System.Drawing.Point(12, 30);
            lblGridName.Name = "lblGridName";
            lblGridName.TabIndex = 0;
            lblGridName.Text = "Name:";
            // 
            // txtGridName
            // 
            txtGridName.Location = new System.Drawing.Point(94, 28);
            txtGridName.Name = "txtGridName";
            txtGridName.Size = new System.Drawing.Size(226, 20);
            txtGridName.TabIndex = 1;
            // 
            // lblWidth
            // 
            lblWidth.Location = new System.Drawing.Point(12, 60);
            lblWidth.Name = "lblWidth";
            lblWidth.TabIndex = 2;
            lblWidth.Text = "Width:";
            // 
            // numWidth
            // 
            numWidth.Location = new System.Drawing.Point(94, 58);
            numWidth.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numWidth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numWidth.Name = "numWidth";
            numWidth.Size = new System.Drawing.Size(70, 20);
            numWidth.TabIndex = 3;
            numWidth.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // lblHeight
            // 
            lblHeight.Location = new System.Drawing.Point(180, 60);
            lblHeight.Name = "lblHeight";
            lblHeight.TabIndex = 4;
            lblHeight.Text = "Height:";
            // 
            // numHeight
            // 
            numHeight.Location = new System.Drawing.Point(250, 58);
            numHeight.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numHeight.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numHeight.Name = "numHeight";
            numHeight.Size = new System.Drawing.Size(70, 20);
            numHeight.TabIndex = 5;
            numHeight.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // btnAddVirtual
            // 
            btnAddVirtual.Location = new System.Drawing.Point(12, 88);
            btnAddVirtual.Name = "btnAddVirtual";
            btnAddVirtual.Size = new System.Drawing.Size(308, 24);
            btnAddVirtual.TabIndex = 6;
            btnAddVirtual.Text = "Add virtual grid";
            btnAddVirtual.Click += btnAddVirtual_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(260, 274);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(88, 24);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            // 
            // frmAddDevice
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(360, 310);
            Controls.Add(grpTwinkly);
            Controls.Add(grpVirtual);
            Controls.Add(btnCancel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmAddDevice";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Add Device";
            ((System.ComponentModel.ISupportInitialize)grpTwinkly).EndInit();
            grpTwinkly.ResumeLayout(false);
            grpTwinkly.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)lblIPAddress).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtIPAddress).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnManualAddTwinkly).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnAutoSearchTwinkly).EndInit();
            ((System.ComponentModel.ISupportInitialize)grpVirtual).EndInit();
            grpVirtual.ResumeLayout(false);
            grpVirtual.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)lblGridName).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtGridName).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblWidth).EndInit();
            ((System.ComponentModel.ISupportInitialize)numWidth).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblHeight).EndInit();
            ((System.ComponentModel.ISupportInitialize)numHeight).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnAddVirtual).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnCancel).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        #endregion
        private Telerik.WinControls.UI.RadGroupBox grpTwinkly;
        private Telerik.WinControls.UI.RadLabel lblIPAddress;
        private Telerik.WinControls.UI.RadTextBox txtIPAddress;
        private Telerik.WinControls.UI.RadButton btnManualAddTwinkly;
        private Telerik.WinControls.UI.RadButton btnAutoSearchTwinkly;
        private Telerik.WinControls.UI.RadGroupBox grpVirtual;
        private Telerik.WinControls.UI.RadLabel lblGridName;
        private Telerik.WinControls.UI.RadTextBox txtGridName;
        private Telerik.WinControls.UI.RadLabel lblWidth;
        private Telerik.WinControls.UI.RadSpinEditor numWidth;
        private Telerik.WinControls.UI.RadLabel lblHeight;
        private Telerik.WinControls.UI.RadSpinEditor numHeight;
        private Telerik.WinControls.UI.RadButton btnAddVirtual;
        private Telerik.WinControls.UI.RadButton btnCancel;
    }
}
