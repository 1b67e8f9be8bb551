/*
 * A window showing a virtual grid's live colors. While streaming is on, a timer rebuilds a bitmap
 * from the universe bytes, and painting scales it to fit. On close, the grid's link to this window
 * is cleared.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Artnet2Twinkly
{
    public partial class frmLiveView : Telerik.WinControls.UI.RadForm
    {
        private readonly string _gridName;
        private Bitmap _bitmap;

        public frmLiveView(string gridName)
        {
            InitializeComponent();
            _gridName = gridName;
            Text = "Live View - " + gridName;
        }

        private void tmrRefresh_Tick(object sender, EventArgs e)
        {
            if (!Program.GetEnableStreaming()) return;

            var gridInfo = DBFunctions.GetSavedGridInfo(_gridName);
            // Deleting the grid while its view is open closes the view.
            if (gridInfo == null)
            {
                Close();
                return;
            }

            var universeBytes = AllStrings.GetAllUniverseBytes();
            // Unset or out-of-range grid settings leave the last picture in place.
            if (universeBytes == null || gridInfo.Width < 1 || gridInfo.Height < 1 || gridInfo.StartChannel < 1 || gridInfo.StartChannel > universeBytes.Length) return;

            var oldBitmap = _bitmap;
            _bitmap = GraphicsFunctions.BuildBitmapFromUniverseBytes(gridInfo);
            // The new bitmap is in place before the old one is disposed, so painting never draws a
            // disposed image.
            oldBitmap?.Dispose();
            pbLiveView.Invalidate();
        }

        private void pbLiveView_Paint(object sender, PaintEventArgs e)
        {
            if (_bitmap == null) return;

            // Uses the largest scale that fits while keeping proportions. A 10 by 5 bitmap in a
            // 400 by 300 box scales by 40 to 400 by 200 and is centered 50 pixels down.
            float scale = Math.Min((float)pbLiveView.Width / _bitmap.Width, (float)pbLiveView.Height / _bitmap.Height);
            float width = _bitmap.Width * scale;
            float height = _bitmap.Height * scale;
            // Nearest neighbor keeps each grid cell a hard-edged block instead of a blur.
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            e.Graphics.DrawImage(_bitmap, (pbLiveView.Width - width) / 2, (pbLiveView.Height - height) / 2, width, height);
        }

        private void pbLiveView_Resize(object sender, EventArgs e)
        {
            pbLiveView.Invalidate();
        }

        private void frmLiveView_FormClosed(object sender, FormClosedEventArgs e)
        {
            tmrRefresh.Stop();
            var gridInfo = DBFunctions.GetSavedGridInfo(_gridName);
            // The link is cleared only if the grid still points at this window, so a newer view
            // stays linked.
            if (gridInfo?.GetForm() == this)
            {
                gridInfo.SetForm(null);
            }
            _bitmap?.Dispose();
            _bitmap = null;
        }
    }
}
