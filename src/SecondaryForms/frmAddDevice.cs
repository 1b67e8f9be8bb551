/*
 * A dialog with three ways to add a device. The caller reads GetPressedButton to see which one was
 * chosen and GetReturnData for the typed IP address. A virtual grid is saved to the database here,
 * before the dialog closes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Artnet2Twinkly
{
    public partial class frmAddDevice : Telerik.WinControls.UI.RadForm
    {
        private Control _pressedButton;
        private string _returnData = "";

        public frmAddDevice()
        {
            InitializeComponent();
        }

        public Control GetPressedButton()
        {
            return _pressedButton;
        }

        public string GetReturnData()
        {
            return _returnData;
        }

        private void btnManualAddTwinkly_Click(object sender, EventArgs e)
        {
            string ipAddress = txtIPAddress.Text.Trim();
            // The four-part check rejects shorthand that IPAddress.TryParse accepts, such as 10.1.
            // IPv6 addresses are rejected as well.
            if (ipAddress.Split('.').Length != 4 || !IPAddress.TryParse(ipAddress, out IPAddress parsed) || parsed.AddressFamily != AddressFamily.InterNetwork)
            {
                MessageBox.Show("Enter a valid IP address, for example 192.168.1.50.", "Add Device");
                return;
            }
            // The parsed address is returned in normalized form, not the raw text.
            _returnData = parsed.ToString();
            _pressedButton = btnManualAddTwinkly;
            // Setting DialogResult closes the modal dialog.
            DialogResult = DialogResult.OK;
        }

        private void btnAutoSearchTwinkly_Click(object sender, EventArgs e)
        {
            // The return data stays empty for this choice.
            _pressedButton = btnAutoSearchTwinkly;
            DialogResult = DialogResult.OK;
        }

        private void btnAddVirtual_Click(object sender, EventArgs e)
        {
            string gridName = txtGridName.Text.Trim();
            if (gridName == "")
            {
                MessageBox.Show("Enter a name for the virtual grid.", "Add Device");
                return;
            }
            // Grid names must be unique, since grids are looked up by name.
            if (DBFunctions.GetSavedGridInfo(gridName) != null)
            {
                MessageBox.Show("A virtual grid named " + gridName + " already exists.", "Add Device");
                return;
            }
            // A new grid starts at channel 1, with width and height taken from the spinners.
            var gridInfo = new SavedGridInfo
            {
                GridName = gridName,
                StartChannel = 1,
                Width = (int)numWidth.Value,
                Height = (int)numHeight.Value
            };
            DBFunctions.AddOrUpdate(DBFunctions.SavedGridInfos, gridInfo);
            _pressedButton = btnAddVirtual;
            DialogResult = DialogResult.OK;
        }
    }
}
