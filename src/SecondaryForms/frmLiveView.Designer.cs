namespace Artnet2Twinkly
{
    partial class frmLiveView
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
            components = new System.ComponentModel.Container();
            pbLiveView = new System.Windows.Forms.PictureBox();
            tmrRefresh = new System.Windows.Forms.Timer(components);
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // pbLiveView
            // 
            pbLiveView.BackColor = System.Drawing.Color.Black;
            pbLiveView.Dock = System.Windows.Forms.DockStyle.Fill;
            pbLiveView.Location = new System.Drawing.Point(0, 0);
            pbLiveView.Name = "pbLiveView";
            pbLiveView.Size = new System.Drawing.Size(400, 400);
            pbLiveView.TabIndex = 0;
            pbLiveView.TabStop = false;
            pbLiveView.Paint += pbLiveView_Paint;
            pbLiveView.Resize += pbLiveView_Resize;
            // 
            // tmrRefresh
            // 
            tmrRefresh.Enabled = true;
            tmrRefresh.Interval = 50;
            tmrRefresh.Tick += tmrRefresh_Tick;
            // 
            // frmLiveView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(400, 400);
            Controls.Add(pbLiveView);
            Name = "frmLiveView";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Live View";
            FormClosed += frmLiveView_FormClosed;
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.PictureBox pbLiveView;
        private System.Windows.Forms.Timer tmrRefresh;
    }
}
