/*
 * Draws the layout preview for the device selected in the tree and handles the buttons around it:
 * the live view, layout editing, bulk control and the rotation scrollbar. RequestRender copies the
 * UI state it needs into a PreviewState on the UI thread. RenderPreview then draws a bitmap from
 * that copy on the thread pool, so the drawing code does not read controls. FinishRender swaps the
 * finished bitmap into _frontBuffer on the UI thread and clears _isRendering. btnEditLayout_Click
 * finds the StringInfo behind the selection through several fallbacks and opens frmEditLayout
 * modally. It sets _inLayoutEdit for as long as that dialog is open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Microsoft.VisualBasic;
using Color = System.Drawing.Color;

namespace Artnet2Twinkly
{
    public partial class frmInterface : RadForm
    {
        /// <summary>
        /// Opens a live view only for nodes whose parent node is named "Virtual". The
        /// null-conditional chain means clicks with no selection, or on a root node, do nothing.
        /// </summary>
        private void pbLayoutPreview_Click(object sender, EventArgs e)
        {
            var node = tvStrings.SelectedNode;

            if (node?.Parent?.Name == "Virtual")
            {
                // The saved grid info for the node's text configures the new form before it is
                // shown. Each click creates a separate, non-modal window.
                var frmLiveView = new frmLiveView(node.Text);
                DBFunctions.GetSavedGridInfo(node.Text).SetForm(frmLiveView);
                frmLiveView.Show();
            }
        }

        /// <summary>
        /// The check state is changed only while the checkbox is visible, so calls made while it is
        /// hidden are ignored.
        /// </summary>
        public void SetEnableStreamChecked(bool enable)
        {
            if (chkEnableStream.Visible)
            {
                chkEnableStream.CheckState = enable ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Drives chkEnableFrameLimiter and, like SetEnableStreamChecked, does nothing while the
        /// checkbox is hidden.
        /// </summary>
        public void SetDisableFrameLimiterChecked(bool enable)
        {
            if (chkEnableFrameLimiter.Visible)
            {
                chkEnableFrameLimiter.CheckState = enable ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Passes a web address to Process.Start, which hands it to the shell to open.
        /// </summary>
        private void btnNewVersion_Click(object sender, EventArgs e)
        {
            Process.Start("https://lightsoftware.example/software");
        }

        /// <summary>
        /// Resolves the StringInfo for the selected node and opens frmEditLayout modally. Depending
        /// on which menu item raised the event, it edits the node's own LED range or a range typed
        /// in by the user. Grid nodes and an empty selection are rejected before CheckForEdits
        /// runs.
        /// </summary>
        private void btnEditLayout_Click(object sender, EventArgs e)
        {
            if (_selectedNode == null)
            {
                MessageBox.Show("Nothing selected.");
            }
            else if (_selectedNode.DeviceType == DeviceType.Grid)
            {
                MessageBox.Show("Grid layout is not editable.");
            }
            else
            {
                // When CheckForEdits returns false, nothing further happens and no editor is
                // opened.
                if (!CheckForEdits())
                {
                    return;
                }

                var nodeName = _selectedNode?.Name;
                var isGroup = _selectedNode.DeviceType == DeviceType.Group;
                // The first lookup matches by the selected node's MAC address. If nothing matches,
                // the next lookup tries the device name, and after that the group and
                // grouped-device fallbacks below.
                var stringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt.MacAddress == GetSelectedNodeMacAddress(true)).Select(x => x.Value).FirstOrDefault();
                if (stringInfo == null)
                {
                    stringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt.DeviceName == GetSelectedNodeName(true)).Select(x => x.Value).FirstOrDefault();
                }

                if (stringInfo == null)
                {
                    if (nodeName == null)
                    {
                        MessageBox.Show("You must select a string with a layout.");
                        return;
                    }
                    if (isGroup)
                    {
                        // For a group, the matching root object supplies the StringInfo. The tree
                        // node also gets an LEDString covering every LED of the root, from 0 for
                        // ledCount LEDs, so the editor and later renders see the whole group.
                        var root = TwinklyObject.GetMatchingRootObjectByName(nodeName);
                        if (root != null)
                        {
                            stringInfo = root.GetStringInfo();
                            (tvStrings.SelectedNode as MyTreeNode).LEDString = new LEDString { FirstLedID = 0, Length = root.ledCount };
                        }
                    }
                    else
                    {
                        stringInfo = TwinklyObject.GetStringInfoForGroupedDeviceByMacAddress(_selectedNode.MacAddress, null);
                    }
                }
                if (stringInfo != null && stringInfo.Layout != null)
                {
                    // A layout with no coordinates at all is rejected before any mapping check.
                    if (stringInfo.Layout.Coordinates.Count() == 0)
                    {
                        MessageBox.Show("No editable points were found.");
                        return;
                    }
                    // For a Twinkly Line, a mapped-coordinate count that differs from the device's
                    // LED count blocks editing. A missing product code is passed in as "unknown".
                    if (stringInfo.Layout.GetMappedCoordinates().Count != stringInfo.Gestalt.NumberOfLeds && TwinklyWebApi.IsTwinklyLine(stringInfo.Gestalt?.ProductCode ?? "unknown"))
                    {
                        MessageBox.Show("You cannot access the layout of a resized Twinkly Line until you do the following:  Delete it then re-add it in the Twinkly mobile app, and then reboot this program.");
                    }
                    else if (((RadMenuButtonItem)sender).Name == "btnManualLayoutRange")
                    {
                        // The prompt asks for a 1-based range such as "5-10". Cancelling the
                        // InputBox returns an empty string, which skips the editor.
                        var answer = Microsoft.VisualBasic.Interaction.InputBox("Please enter starting light index, a hyphen, then ending light index. Allowed range is 1-" + stringInfo.Gestalt.NumberOfLeds.ToString() + ".", "Enter node range", "0", 0, 0);
                        var isValid = true;
                        if (answer != "")
                        {
                            // Exactly one hyphen is required, so an entry like "5" or "1-2-3" is
                            // rejected without a message.
                            var split = answer.Split('-');
                            if (split.Length != 2)
                            {
                                isValid = false;
                            }
                            else
                            {
                                isValid = int.TryParse(split[0], out var start);
                                isValid &= int.TryParse(split[1], out var end);
                                // Only the lower bound of start and the upper bound of end are
                                // checked against the LED count.
                                isValid &= start >= 1 && end <= stringInfo.Gestalt.NumberOfLeds;
                                if (isValid)
                                {
                                    var node = new MyTreeNode();
                                    node.Name = _selectedNode.Name;
                                    // Converts the 1-based inclusive range to a 0-based start and
                                    // a length. For example, "5-10" gives FirstLedID 4 and Length
                                    // 6.
                                    node.LEDString = new LEDString { FirstLedID = start - 1, Length = end - start + 1 };
                                    node.MacAddress = _selectedNode.MacAddress;
                                    node.DeviceType = _selectedNode.DeviceType;
                                    // When logged in, the editor takes its aspect ratios from the
                                    // layout. Otherwise it takes them from the numeric controls on
                                    // this form.
                                    if (Program.GetIsLoggedIn())
                                    {
                                        _frmEditLayout = new frmEditLayout(stringInfo, node, GetSelectedNodeName(true), Convert.ToDecimal(stringInfo.Layout.AspectXY), Convert.ToDecimal(stringInfo.Layout.AspectXZ));
                                    }
                                    else
                                    {
                                        _frmEditLayout = new frmEditLayout(stringInfo, node, GetSelectedNodeName(true), Convert.ToDecimal(numAspectRatioXY.Value), Convert.ToDecimal(numAspectRatioXZ.Value));
                                    }
                                    // _inLayoutEdit stays true while the modal dialog runs, so
                                    // renders requested in that time carry InLayoutEdit in their
                                    // state snapshot.
                                    _inLayoutEdit = true;
                                    _frmEditLayout.ShowDialog();
                                    _inLayoutEdit = false;
                                    _frmEditLayout.Dispose();
                                    _frmEditLayout.Dispose();
                                    // Redraws the preview after the dialog closes so that layout
                                    // changes show up.
                                    RequestRender();
                                }
                            }
                        }
                        else { isValid = false; }
                    }
                    else
                    {
                        // Without a manual range, the editor works on the selected tree node
                        // itself and always uses the aspect ratios from the form's numeric
                        // controls.
                        _frmEditLayout = new frmEditLayout(stringInfo, _selectedNode, GetSelectedNodeName(true), Convert.ToDecimal(numAspectRatioXY.Value), Convert.ToDecimal(numAspectRatioXZ.Value));
                        _inLayoutEdit = true;
                        _frmEditLayout.ShowDialog();
                        _inLayoutEdit = false;
                        _frmEditLayout.Dispose();
                        RequestRender();
                    }
                }
                else
                {
                    // The message depends on login state and node type. Logged-out groups get a
                    // specific explanation because their LED order cannot be determined.
                    if (Program.GetIsLoggedIn())
                    {
                        MessageBox.Show("Layout not found.");
                    }
                    else if (isGroup)
                    {
                        MessageBox.Show("There is not enough information to allow the edit or export of a group layout while logged out.  It's possible to determine where the lights are but not what order they are in.  You are still allowed to export individual devices in the group.");
                    }
                    else
                    {
                        MessageBox.Show("Layout not found.  Possible causes:  1.  Not mapped.  2.  Pro Device.  3.  Gen 1 device.  You must be logged in for 2 and 3.");
                    }
                }
            }
        }

        /// <summary>
        /// Passes a range string to the open layout editor, so _frmEditLayout must already exist.
        /// In test mode, the string-test button is clicked first.
        /// </summary>
        public void SetWebManualRange(string range)
        {
            if (Program.GetTestMode())
            {
                btnStringTest.PerformClick();
            }
            _frmEditLayout.SetWebManualRange(range);
        }

        private void btnBulkControl_Click(object sender, EventArgs e)
        {
            // The bulk-control window gets the current streaming flag when it is created and opens
            // non-modally.
            var frmBulkControl = new frmBulkControl(_streaming);
            frmBulkControl.Show();
        }

        private void sbRotation_Scroll(object sender, ScrollEventArgs e)
        {
            // Stores the scrollbar value as the rotation angle in degrees. RenderPreview converts
            // it to radians for its rotation.
            _degree = e.NewValue;
            RequestRender();
        }

        /// <summary>
        /// Snapshots everything the background render needs, then starts RenderPreview on the
        /// thread pool. Nothing happens when the preview box has zero width or height, for example
        /// while the form is minimized.
        /// </summary>
        private void RequestRender()
        {
            if (pbLayoutPreview.Width > 0 && pbLayoutPreview.Height > 0)
            {
                // Set here and cleared by FinishRender, by a discarded stale render, or by a
                // render that throws.
                _isRendering = true;
                var state = new PreviewState
                {
                    Width = pbLayoutPreview.Width,
                    Height = pbLayoutPreview.Height,
                    IsStreaming = _streaming,
                    IsTestMode = Program.GetTestMode(),
                    Protocol = DBFunctions.SettingValues.Protocol,
                    AspectXY = numAspectRatioXY.Value,
                    AspectXZ = numAspectRatioXZ.Value,
                    Degree = _degree,
                    LivePreviewEnabled = chkPreview.Checked,
                    InLayoutEdit = _inLayoutEdit
                };

                if (_selectedNode != null)
                {
                    // The selected tree node is copied into a NodeInfo, so the worker thread never
                    // touches TreeView nodes.
                    state.SelectedNode = new NodeInfo
                    {
                        Name = _selectedNode.Name,
                        MacAddress = _selectedNode.MacAddress,
                        DeviceType = _selectedNode.DeviceType,
                        LEDString = _selectedNode.LEDString,
                        ParentName = _selectedNode.Parent?.Name,
                        ParentMacAddress = (_selectedNode.Parent as MyTreeNode)?.MacAddress
                    };

                    // A group's direct children are copied with the group as their parent.
                    // RenderPreview draws these children instead of the group node.
                    if (_selectedNode.DeviceType == DeviceType.Group)
                    {
                        foreach (MyTreeNode n in _selectedNode.Nodes)
                        {
                            state.SelectedNode.Children.Add(new NodeInfo
                            {
                                Name = n.Name,
                                MacAddress = n.MacAddress,
                                DeviceType = n.DeviceType,
                                LEDString = n.LEDString,
                                ParentName = _selectedNode.Name,
                                ParentMacAddress = _selectedNode.MacAddress
                            });
                        }
                    }
                }
                Task.Run(() => RenderPreview(state));
            }
        }
        /// <summary>
        /// Builds the preview bitmap from a PreviewState. In DMX mode a Twinkly string shows a text
        /// summary of its DMX values. Other non-grid nodes are drawn as LED markers at their layout
        /// coordinates, rotated and scaled. The result reaches the screen only through
        /// FinishRender, on the UI thread.
        /// </summary>
        private void RenderPreview(PreviewState state)
        {
            try
            {
                // Work exceptions are caught at the bottom, written to the debug output, and reset
                // _isRendering, so a failed render leaves the previous image in place.
                var bmp = new Bitmap(state.Width, state.Height);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    bool isDmx = state.Protocol == (int)PROTOCOL_TYPE.DMX;
                    var isTestMode = state.IsTestMode;
                    // The drawing space is 326 by 246 units, scaled uniformly to fit the box. For
                    // example, a 652 by 246 box gives min(2, 1) = 1.
                    decimal scaleFactor = Math.Min(
                        state.Width / new decimal(326),
                        state.Height / new decimal(246)
                    );

                    // When no live bytes apply, every LED uses this default color: gray while
                    // streaming, white otherwise.
                    Color ledColor = state.IsStreaming ? Color.Gray : Color.White;
                    using Pen ledBorder = state.IsStreaming ? new Pen(Color.DarkGray) : new Pen(Color.LightGray);
                    using Pen highlightPen = new Pen(Color.Crimson, 1f);

                    Rectangle drawRect;
                    Rectangle canvasRect = new Rectangle(0, 0,
                        (int)(new decimal(326) * scaleFactor),
                        (int)(new decimal(246) * scaleFactor));

                    if (state.SelectedNode != null)
                    {
                        if (isDmx && state.SelectedNode.DeviceType == DeviceType.TwinklyString)
                        {
                            // The DMX summary needs a StringInfo with the same MAC address.
                            // Without one, an empty bitmap is published.
                            var si = AllStrings.stringInfo.Where(x => x.Value?.Gestalt?.MacAddress == state.SelectedNode.MacAddress && !string.IsNullOrEmpty(state.SelectedNode.MacAddress)).Select(x => x.Value)?.FirstOrDefault();
                            if (si == null)
                            {
                                FinishRender(bmp);
                                return;
                            }
                            using Font font = new Font("Arial", 20, FontStyle.Bold);
                            Brush textBrush = Brushes.White;
                            PointF textLocation = new PointF(10, 10);
                            // The text lines read fixed slots of si.DMX: slot 0 for the brightness
                            // line, slot 9 for OFF, slot 1 for the mode, slots 2 to 5 for the
                            // color and slot 6 for the movie index.
                            g.DrawString("Brightness:  " + si.DMX[0].ToString(), font, textBrush, textLocation);
                            textLocation = new PointF(10, 40);
                            // A value of 252 or more in slot 9 shows only OFF and stops the
                            // summary there.
                            if (si.DMX[9] >= 252)
                            {
                                g.DrawString("OFF", font, textBrush, textLocation);
                                FinishRender(bmp);
                                return;
                            }
                            // Slot 1 is split into bands of 64. Values from 192 up match no case
                            // and get no mode line.
                            switch (si.DMX[1])
                            {
                                case var mode when mode >= 0 && mode <= 63:
                                    g.DrawString("Color Mode", font, textBrush, textLocation);
                                    break;
                                case var mode when mode >= 64 && mode <= 127:
                                    g.DrawString("Movie Mode", font, textBrush, textLocation);
                                    break;
                                case var mode when mode >= 128 && mode <= 191:
                                    g.DrawString("Playlist Mode", font, textBrush, textLocation);
                                    break;
                            }
                            textLocation = new PointF(10, 70);
                            if (si.DMX[1] >= 0 && si.DMX[1] <= 63)
                            {
                                g.DrawString($"Color:  R:{si.DMX[2]} G:{si.DMX[3]} B:{si.DMX[4]} W:{si.DMX[5]}", font, textBrush, textLocation);
                            }
                            else if (si.DMX[1] >= 64 && si.DMX[1] <= 127)
                            {
                                // The movie index is floor((slot6 + 1) / 8). For example, 15 gives
                                // 2 and 6 gives 0.
                                var idx = Convert.ToInt32(Math.Floor((si.DMX[6] + 1) / 8d));
                                g.DrawString($"Movie Index:  {idx}", font, textBrush, textLocation);
                            }
                            // Devices with a sync slave ID also get two lines saying they cannot
                            // be controlled directly.
                            if (si.LedMovieConfig?.Sync?.SlaveID != null)
                            {
                                textLocation = new PointF(10, 100);
                                g.DrawString("This is a group slave and", font, textBrush, textLocation);
                                textLocation = new PointF(10, 120);
                                g.DrawString("cannot be directly controlled", font, textBrush, textLocation);
                            }
                            FinishRender(bmp);
                            return;
                        }
                        // Grid nodes fall through with nothing drawn, so the published bitmap is
                        // blank.
                        if (state.SelectedNode.DeviceType == DeviceType.Grid)
                        {
                            // nothing specific to Grid
                        }
                        else
                        {
                            // Only the scaled canvas area is filled black. Any part of the box
                            // outside it stays transparent.
                            using (var canvas = new SolidBrush(Color.Black))
                            {
                                g.FillRectangle(canvas, canvasRect);
                            }

                            List<NodeInfo> nodesToRender = new List<NodeInfo>();
                            if (state.SelectedNode.DeviceType == DeviceType.Group)
                            {
                                foreach (var child in state.SelectedNode.Children)
                                {
                                    nodesToRender.Add(child);
                                }
                            }
                            else
                            {
                                nodesToRender.Add(state.SelectedNode);
                            }

                            foreach (var singleNode in nodesToRender)
                            {
                                LEDString lString = null;
                                StringInfo si = null;

                                // When logged in, a node without grouped-device info is skipped
                                // entirely. Its first configured string gives the LED range, and
                                // the frame comes from the AllStrings entry with the same MAC
                                // address, or null.
                                if (Program.GetIsLoggedIn())
                                {
                                    si = TwinklyObject.GetStringInfoForGroupedDeviceByMacAddress(singleNode.MacAddress, singleNode.Name);
                                    if (si == null) continue;
                                    lString = si.Config.Strings.First();
                                    si.Frame = AllStrings.stringInfo
                                        .Where(x => x.Value?.Gestalt?.MacAddress == singleNode.MacAddress && !string.IsNullOrEmpty(singleNode.MacAddress))
                                        .Select(x => x.Value)
                                        .FirstOrDefault()?.Frame;
                                }

                                // When logged out, or when the logged-in lookup left si empty, the
                                // MAC lookup is tried first and then the parent's MAC, so a child
                                // node can borrow its parent device's info.
                                if (si == null)
                                {
                                    si = AllStrings.stringInfo
                                        .Where(x => x.Value?.Gestalt?.MacAddress == singleNode.MacAddress && !string.IsNullOrEmpty(singleNode.MacAddress))
                                        .Select(x => x.Value)
                                        .FirstOrDefault();
                                    if (si == null)
                                    {
                                        si = AllStrings.stringInfo
                                            .Where(x => x.Value?.Gestalt?.MacAddress == singleNode.ParentMacAddress)
                                            .Select(x => x.Value)
                                            .FirstOrDefault();
                                    }
                                }

                                // Sub-strings always use their own LEDString, so they draw only
                                // their slice of the parent's LEDs.
                                if (lString == null || singleNode.DeviceType == DeviceType.SubString)
                                {
                                    lString = singleNode.LEDString;
                                }

                                if (lString == null)
                                {
                                    // skip
                                }
                                else
                                {
                                    bool isTwinklySquare = false;
                                    if (si != null)
                                    {
                                        isTwinklySquare = TwinklyWebApi.IsTwinklySquare(si.Gestalt.ProductCode);

                                        // Live colors are shown only when the preview checkbox is
                                        // checked and the program is streaming or in test mode.
                                        bool showLivePreview = state.LivePreviewEnabled && (state.IsStreaming || isTestMode);
                                        int bytesPerLed = si.Gestalt.BytesPerLed.Value;
                                        var savedInfo = DBFunctions.GetSavedStringInfoByGestalt(si.Gestalt);
                                        int? startChannel = savedInfo?.StartChannel;
                                        int? endChannel = savedInfo?.GetEndChannel();

                                        byte[] liveBytes;
                                        // Test mode takes bytes from the device's frame. Otherwise
                                        // the bytes are the device's saved channel range in the
                                        // combined universe buffer. For example, channels 1 to 300
                                        // give 300 bytes from offset 0.
                                        if (showLivePreview && isTestMode)
                                        {
                                            liveBytes = si?.Frame?.FrameBytes?.ToArray() ?? new byte[0];
                                        }
                                        else if (showLivePreview && startChannel > 0 && endChannel > 0)
                                        {
                                            int count = endChannel.Value - startChannel.Value + 1;
                                            liveBytes = AllStrings.GetAllUniverseBytes().AsSpan(startChannel.Value - 1, count).ToArray();
                                        }
                                        else
                                        {
                                            liveBytes = new byte[0];
                                        }

                                        // The angle is converted from degrees to radians once, and
                                        // its cosine and sine are reused for every LED.
                                        double angleInRadians = state.Degree * (Math.PI / 180.0);
                                        double cosTheta = Math.Cos(angleInRadians);
                                        double sinTheta = Math.Sin(angleInRadians);

                                        decimal aspectXY = state.AspectXY;

                                        // Two passes over the same LEDs. Hidden-point outlines are
                                        // drawn only in pass 0 and round borders only in pass 1.
                                        // Fills and square borders are drawn in both passes.
                                        for (int pass = 0; pass <= 1; pass++)
                                        {
                                            // j is the absolute LED index. It is used for the byte
                                            // offset, j times bytesPerLed, and as the index into
                                            // the mapped coordinates.
                                            for (int j = lString.FirstLedID; j < lString.Length + lString.FirstLedID; j++)
                                            {
                                                // ledColor is declared outside the loop.
                                                // Bytes-per-LED values other than 1, 3 or 4 leave
                                                // the last color in place.
                                                if (showLivePreview && liveBytes.Length > 0)
                                                {
                                                    Span<byte> pixelSpan = liveBytes.AsSpan(j * bytesPerLed, bytesPerLed);
                                                    if (bytesPerLed == 1)
                                                    {
                                                        ledColor = Color.FromArgb(100, pixelSpan[0], pixelSpan[0], pixelSpan[0]);
                                                    }
                                                    else if (bytesPerLed == 3)
                                                    {
                                                        ledColor = Color.FromArgb(100, pixelSpan[0], pixelSpan[1], pixelSpan[2]);
                                                    }
                                                    else if (bytesPerLed == 4)
                                                    {
                                                        // In a 4-byte pixel whose last three bytes are zero,
                                                        // the first byte is copied into them, writing into
                                                        // liveBytes. The color then comes from bytes 1 to 3.
                                                        if (pixelSpan[1] == 0 && pixelSpan[2] == 0 && pixelSpan[3] == 0)
                                                        {
                                                            pixelSpan[3] = pixelSpan[2] = pixelSpan[1] = pixelSpan[0];
                                                        }
                                                        ledColor = Color.FromArgb(100, pixelSpan[1], pixelSpan[2], pixelSpan[3]);
                                                    }
                                                }

                                                // LEDs past the end of the mapped coordinates are
                                                // skipped. The color work above has already run for
                                                // them.
                                                if (j >= (si?.Layout?.GetMappedCoordinates().Count ?? 0)) continue;

                                                SolidBrush ledBrush = new SolidBrush(ledColor);
                                                try
                                                {
                                                    bool gt1 = false;
                                                    // Aspect ratios above 1 shrink x by dividing by the
                                                    // ratio. Ratios of 1 or less scale y by multiplying.
                                                    if (aspectXY > 1)
                                                    {
                                                        gt1 = true;
                                                    }

                                                    if (si.Layout != null)
                                                    {
                                                        // Rotates each point in the X-Z plane around (160,
                                                        // 160), with Z first multiplied by AspectXZ. For
                                                        // example, at 90 degrees px becomes 320 minus the
                                                        // scaled Z, and pz becomes X.
                                                        int px = (int)(cosTheta * (si.Layout.GetMappedCoordinates()[j].X - 160) - sinTheta * ((double)(si.Layout.GetMappedCoordinates()[j].Z * state.AspectXZ) - 160) + 160);
                                                        int pz = (int)(sinTheta * (si.Layout.GetMappedCoordinates()[j].X - 160) + cosTheta * ((double)(si.Layout.GetMappedCoordinates()[j].Z * state.AspectXZ) - 160) + 160);

                                                        // Each LED marker is 6 units square, scaled the same
                                                        // way as the canvas.
                                                        drawRect = new Rectangle(
                                                            (int)(px * scaleFactor / (gt1 ? aspectXY : 1)),
                                                            (int)(si.Layout.GetMappedCoordinates()[j].Y * scaleFactor * (gt1 ? 1 : aspectXY)),
                                                            (int)(new decimal(6) * scaleFactor),
                                                            (int)(new decimal(6) * scaleFactor)
                                                        );

                                                        // In 3d layouts, points with pz above 160 are
                                                        // treated as behind the others. They get only a
                                                        // crimson outline, and only when live preview is
                                                        // off.
                                                        if (si.Layout.Source == "3d" && pz > 160)
                                                        {
                                                            if (!showLivePreview && pass == 0)
                                                            {
                                                                g.DrawEllipse(highlightPen, drawRect);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (showLivePreview)
                                                            {
                                                                if (isTwinklySquare)
                                                                {
                                                                    g.FillRectangle(ledBrush, drawRect);
                                                                }
                                                                else
                                                                {
                                                                    g.FillEllipse(ledBrush, drawRect);
                                                                }
                                                            }
                                                            // Square products draw a rectangle border in both
                                                            // passes. Other products draw a round border in pass
                                                            // 1 only.
                                                            if (isTwinklySquare)
                                                            {
                                                                g.DrawRectangle(ledBorder, drawRect);
                                                            }
                                                            else if (pass == 1)
                                                            {
                                                                g.DrawEllipse(ledBorder, drawRect);
                                                            }
                                                        }
                                                    }
                                                }
                                                finally
                                                {
                                                    ledBrush.Dispose();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // If the selection changed by name while this render ran, the bitmap is discarded
                // so an old device's picture cannot replace the current one.
                if (_selectedNode?.Name != state.SelectedNode?.Name)
                {
                    bmp.Dispose();
                    _isRendering = false;
                    return;
                }
                FinishRender(bmp);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("RenderPreview Error: " + ex.Message);
                _isRendering = false;
            }
        }
        /// <summary>
        /// Swaps the new bitmap into _frontBuffer and disposes the one it replaces, marshalling to
        /// the UI thread through Invoke when called from the worker. The box is then invalidated so
        /// its paint code shows the new buffer.
        /// </summary>
        private void FinishRender(Bitmap bmp)
        {
            if (pbLayoutPreview.InvokeRequired)
            {
                pbLayoutPreview.Invoke(new Action(() =>
                {
                    // We mutate _frontBuffer on the UI thread only.
                    var old = _frontBuffer;
                    _frontBuffer = bmp;   // swap front
                    old?.Dispose();
                    pbLayoutPreview.Invalidate();
                    _isRendering = false;
                }));
            }
            else
            {
                // This branch runs on the UI thread and performs the same swap directly.
                var old = _frontBuffer;
                _frontBuffer = bmp;
                old?.Dispose();
                pbLayoutPreview.Invalidate();
                _isRendering = false;
            }
        }
        /// <summary>
        /// Returns every StringInfo whose sync group key equals the given name. The name is first
        /// wrapped in a throwaway StringInfo, and only its DeviceName is compared.
        /// </summary>
        private StringInfo[] GetStringsInGroup(string name)
        {
            var singleStringInfo = new StringInfo { Gestalt = new Gestalt { DeviceName = name } };
            return AllStrings.stringInfo.Where(x => x.Value?.LedMovieConfig?.Sync?.GetGroupKey() == singleStringInfo.Gestalt.DeviceName).Select(x => x.Value).ToArray();
        }
    }
}
