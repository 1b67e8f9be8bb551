namespace Artnet2Twinkly
{
    partial class frmBulkControl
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
            btnOff = new Telerik.WinControls.UI.RadButton();
            btnMovie = new Telerik.WinControls.UI.RadButton();
            btnColor = new Telerik.WinControls.UI.RadButton();
            btnEffect = new Telerik.WinControls.UI.RadButton();
            btnPlaylist = new Telerik.WinControls.UI.RadButton();
            btnStreaming = new Telerik.WinControls.UI.RadButton();
            ((System.ComponentModel.ISupportInitialize)btnOff).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnMovie).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnColor).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnEffect).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnPlaylist).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnStreaming).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // btnOff
            // 
            btnOff.Location = new System.Drawing.Point(12, 12);
            btnOff.Name = "btnOff";
            btnOff.Size = new System.Drawing.Size(220, 26);
            btnOff.TabIndex = 0;
            btnOff.Text = "Off";
            btnOff.Click += btnOff_Click;
            // 
            // btnMovie
            // 
            btnMovie.Location = new System.Drawing.Point(12, 44);
            btnMovie.Name = "btnMovie";
            btnMovie.Size = new System.Drawing.Size(220, 26);
            btnMovie.TabIndex = 1;
            btnMovie.Text = "Movie";
            btnMovie.Click += btnMovie_Click;
            // 
            // btnColor
            // 
            btnColor.Location = new System.Drawing.Point(12, 76);
            btnColor.Name = "btnColor";
            btnColor.Size = new System.Drawing.Size(220, 26);
            btnColor.TabIndex = 2;
            btnColor.Text = "Color";
            btnColor.Click += btnColor_Click;
            // 
            // btnEffect
            // 
            btnEffect.Location = new System.Drawing.Point(12, 108);
            btnEffect.Name = "btnEffect";
            btnEffect.Size = new System.Drawing.Size(220, 26);
            btnEffect.TabIndex = 3;
            btnEffect.Text = "Effect";
            btnEffect.Click += btnEffect_Click;
            // 
            // btnPlaylist
            // 
            btnPlaylist.Location = new System.Drawing.Point(12, 140);
            btnPlaylist.Name = "btnPlaylist";
            btnPlaylist.Size = new System.Drawing.Size(220, 26);
            btnPlaylist.TabIndex = 4;
            btnPlaylist.Text = "Playlist (you must have one)";
            btnPlaylist.Click += btnPlaylist_Click;
            // 
            // btnStreaming
            // 
            btnStreaming.Location = new System.Drawing.Point(12, 172);
            btnStreaming.Name = "btnStreaming";
            btnStreaming.Size = new System.Drawing.Size(220, 26);
            btnStreaming.TabIndex = 5;
            btnStreaming.Text = "Streaming";
            btnStreaming.Click += btnStreaming_Click;
            // 
            // frmBulkControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(244, 210);
            Controls.Add(btnOff);
            Controls.Add(btnMovie);
            Controls.Add(btnColor);
            Controls.Add(btnEffect);
            Controls.Add(btnPlaylist);
            Controls.Add(btnStreaming);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmBulkControl";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Bulk Control";
            ((System.ComponentModel.ISupportInitialize)btnOff).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnMovie).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnColor).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnEffect).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnPlaylist).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnStreaming).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        #endregion
        private Telerik.WinControls.UI.RadButton btnOff;
        private Telerik.WinControls.UI.RadButton btnMovie;
        private Telerik.WinControls.UI.RadButton btnColor;
        private Telerik.WinControls.UI.RadButton btnEffect;
        private Telerik.WinControls.UI.RadButton btnPlaylist;
        private Telerik.WinControls.UI.RadButton btnStreaming;
    }
}
