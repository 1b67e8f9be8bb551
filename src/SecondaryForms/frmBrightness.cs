/*
 * A dialog for one device's brightness, with the device found by MAC address among the connected
 * strings. On load it reads the current level through Connection. The button writes the spinner's
 * value back and closes the dialog with OK on success.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Artnet2Twinkly
{
    public partial class frmBrightness : Telerik.WinControls.UI.RadForm
    {
        private readonly StringInfo _stringInfo;

        public frmBrightness(string macAddress)
        {
            InitializeComponent();
            // Null when no connected string has this MAC address.
            _stringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt.MacAddress == macAddress).Select(x => x.Value).FirstOrDefault();
        }

        private async void frmBrightness_Load(object sender, EventArgs e)
        {
            if (_stringInfo == null)
            {
                MessageBox.Show("Device not found.  It may be offline.", "Brightness");
                // Cancel closes the dialog before anything is read.
                DialogResult = DialogResult.Cancel;
                return;
            }
            Text = "Brightness - " + _stringInfo.Gestalt.DeviceName;

            int? brightness = null;
            try
            {
                brightness = await Connection.GetBrightness(_stringInfo);
            }
            catch (Exception ex)
            {
                DBFunctions.AddErrorLogEntry("GetBrightness", ex.Message);
            }

            // A failed read, whether it threw and was logged or returned null, leaves the dialog
            // open with the spinner at its design value.
            if (brightness == null)
            {
                MessageBox.Show("Could not read the brightness of " + _stringInfo.Gestalt.DeviceName + ".", "Brightness");
                return;
            }
            numBrightness.Value = brightness.Value;
        }

        private async void btnSetBrightness_Click(object sender, EventArgs e)
        {
            // The button is disabled while the request runs, so the value cannot be sent twice at
            // once.
            btnSetBrightness.Enabled = false;
            bool success = await Connection.SetBrightness(_stringInfo, (int)numBrightness.Value);
            btnSetBrightness.Enabled = true;

            // On failure the dialog stays open for another try.
            if (!success)
            {
                MessageBox.Show("Could not set the brightness of " + _stringInfo.Gestalt.DeviceName + ".", "Brightness");
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
