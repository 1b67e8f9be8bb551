/*
 * Buttons that set every string to one mode at once through AllStrings.BulkSetMode. The streaming
 * button also turns on the main window's streaming the first time it is pressed. _streaming tracks
 * this and starts from the caller's state.
 */
using System;
using System.Threading.Tasks;

namespace Artnet2Twinkly
{
    public partial class frmBulkControl : Telerik.WinControls.UI.RadForm
    {
        private bool _streaming;

        public frmBulkControl(bool streaming)
        {
            InitializeComponent();
            _streaming = streaming;
        }

        private void BulkSetMode(string mode)
        {
            // This runs on the thread pool and is not awaited, so the click returns at once and
            // the task's errors are not seen here.
            Task.Run(() => AllStrings.BulkSetMode(mode));
        }

        private void btnOff_Click(object sender, EventArgs e)
        {
            BulkSetMode(Connection.Mode.Off);
        }

        private void btnMovie_Click(object sender, EventArgs e)
        {
            BulkSetMode(Connection.Mode.Movie);
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            BulkSetMode(Connection.Mode.Color);
        }

        private void btnEffect_Click(object sender, EventArgs e)
        {
            BulkSetMode(Connection.Mode.Effect);
        }

        private void btnPlaylist_Click(object sender, EventArgs e)
        {
            BulkSetMode(Connection.Mode.Playlist);
        }

        private void btnStreaming_Click(object sender, EventArgs e)
        {
            // Streaming is switched on before the mode change is sent.
            if (!_streaming)
            {
                ((frmInterface)Program.frmInterface).SetStreaming(true);
                _streaming = true;
            }
            BulkSetMode(Connection.Mode.Streaming);
        }
    }
}
