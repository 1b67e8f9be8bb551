namespace Artnet2Twinkly
{
    partial class frmBrightness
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
            lblBrightness = new Telerik.WinControls.UI.RadLabel();
            numBrightness = new Telerik.WinControls.UI.RadSpinEditor();
            btnSetBrightness = new Telerik.WinControls.UI.RadButton();
            btnCancel = new Telerik.WinControls.UI.RadButton();
            ((System.ComponentModel.ISupportInitialize)lblBrightness).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numBrightness).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnSetBrightness).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnCancel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // lblBrightness
            // 
            lblBrightness.Location = new System.Drawing.Point(12, 16);
            lblBrightness.Name = "lblBrightness";
            lblBrightness.TabIndex = 0;
            lblBrightness.Text = "Brightness (%):";
            // 
            // numBrightness
            // 
            numBrightness.Location = new System.Drawing.Point(118, 14);
            numBrightness.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            numBrightness.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            numBrightness.Name = "numBrightness";
            numBrightness.Size = new System.Drawing.Size(80, 20);
            numBrightness.TabIndex = 1;
            numBrightness.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // btnSetBrightness
            // 
            btnSetBrightness.Location = new System.Drawing.Point(12, 50);
            btnSetBrightness.Name = "btnSetBrightness";
            btnSetBrightness.Size = new System.Drawing.Size(88, 24);
            btnSetBrightness.TabIndex = 2;
            btnSetBrightness.Text = "Set";
            btnSetBrightness.Click += btnSetBrightness_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(110, 50);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(88, 24);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            // 
            // frmBrightness
            // 
            AcceptButton = btnSetBrightness;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(212, 88);
            Controls.Add(lblBrightness);
            Controls.Add(numBrightness);
            Controls.Add(btnSetBrightness);
            Controls.Add(btnCancel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmBrightness";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Brightness";
            Load += frmBrightness_Load;
            ((System.ComponentModel.ISupportInitialize)lblBrightness).EndInit();
            ((System.ComponentModel.ISupportInitialize)numBrightness).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnSetBrightness).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnCancel).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        #endregion
        private Telerik.WinControls.UI.RadLabel lblBrightness;
        private Telerik.WinControls.UI.RadSpinEditor numBrightness;
        private Telerik.WinControls.UI.RadButton btnSetBrightness;
        private Telerik.WinControls.UI.RadButton btnCancel;
    }
}
