/*
 * Keeps the device tree view in step with discovered LED strings and switches streaming on and
 * off. AddStringToTreeview finds an existing node by MAC address, or by name for nodes without
 * one. When the string's sync config puts it in a group, it creates or reuses a root-level group
 * node. It then sets colors and found state, moves the node under its group and adds per-string
 * sub nodes, passing each insertion to AddNode. btnStream_Click puts strings flagged StreamTo into
 * "rt" mode on start and into the fallback mode on stop, while the selection helpers report a
 * controller's name or MAC even when a sub node is selected.
 */
using Artnet2Twinkly;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using System.Media;
using Telerik.WinControls.UI;
using Newtonsoft.Json;
using System.Drawing;
using System.Net.NetworkInformation;

namespace Artnet2Twinkly
{
    public partial class frmInterface : Telerik.WinControls.UI.RadForm
    {
        /// <summary>
        /// Adds node under parentNode, or at the tree root when parentNode is null. Exceptions are
        /// only logged, so a failed add leaves the tree unchanged and the caller carries on.
        /// </summary>
        private void AddNode(MyTreeNode node, MyTreeNode parentNode = null)
        {
            try
            {
                // A background thread may not touch the control directly, so the same add is
                // marshalled onto the control's thread through Invoke.
                if (System.Threading.Thread.CurrentThread.IsBackground)
                {
                    tvStrings.Invoke(new System.Action(() =>
                    {
                        if (parentNode != null)
                        {
                            parentNode.Nodes.Add(node);
                            // The just-added node counts too: a group turns light sky blue only
                            // when none of its children has IsFound false, e.g. one found and one
                            // unfound child leaves the color unchanged.
                            if (parentNode.DeviceType == DeviceType.Group && !parentNode.Nodes.Where(x => !((MyTreeNode)x).IsFound).Any())
                            {
                                parentNode.ForeColor = Color.LightSkyBlue;
                            }
                        }
                        else
                        {
                            tvStrings.Nodes.Add(node);
                        }
                    }));
                }
                else
                {
                    if (parentNode != null)
                    {
                        parentNode.Nodes.Add(node);
                        // need to change color to show that all strings are accessible for future announcements
                        if (parentNode.DeviceType == DeviceType.Group && !parentNode.Nodes.Where(x => !((MyTreeNode)x).IsFound).Any())
                        {
                            parentNode.ForeColor = Color.LightSkyBlue;
                        }
                    }
                    else
                    {
                        tvStrings.Nodes.Add(node);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, under the key "addnode".
                DBFunctions.AddErrorLogEntry("addnode", ex.Message);
            }
        }
        // First this method will search all the nodes in case the string is already in the treeview.
        internal bool AddStringToTreeview(StringInfo singleStringInfo, bool newFound = false)
        {
            // White text on the two dark themes, black on every other theme.
            Color textColor = Telerik.WinControls.ThemeResolutionService.ApplicationThemeName == "HighContrastBlack" || Telerik.WinControls.ThemeResolutionService.ApplicationThemeName == "Office2019Dark" ? Color.White : Color.Black;
            MyTreeNode groupNode, parentTreeNode;
            int waitTime;

            // wait and retry if another thread is writing or reading to the TV						 
            if (!Program.GetIsLoggedIn()) // if LoggedIn is true, then we're updating nodes from the file and database.
            {
                // Outside the logged-in load, sleeps a random 10 to 90 ms (Next(1,10) gives 1..9,
                // times 10) until addingString is false; the check follows the sleep, so at least
                // one sleep always happens.
                do
                {
                    waitTime = random.Next(1, 10) * 10;
                    System.Threading.Thread.Sleep(waitTime);
                } while (addingString);
            }

            // if the string is already in the treeview, update everything.
            groupNode = null;
            parentTreeNode = null;
            // Root nodes and their TwinklyString children are both scanned; a MAC match is used
            // for nodes with a MAC, a name match only for nodes without one, and a later match
            // overwrites an earlier one.
            foreach (MyTreeNode node in tvStrings.Nodes)
            {
                if (node.MacAddress == singleStringInfo.Gestalt.MacAddress && node.MacAddress != null)
                {
                    parentTreeNode = node;
                }
                else if (node.Name == singleStringInfo.Gestalt.DeviceName && node.MacAddress == null)
                {
                    parentTreeNode = node;
                }

                // if the node isn't found, search the groups				
                foreach (MyTreeNode childNode in node.Nodes.Where(x => ((MyTreeNode)x).DeviceType == DeviceType.TwinklyString))
                {
                    if (childNode.MacAddress == singleStringInfo.Gestalt.MacAddress && childNode.MacAddress != null)
                    {
                        parentTreeNode = childNode;
                    }
                    else if (childNode.Name == singleStringInfo.Gestalt.DeviceName && childNode.MacAddress == null)
                    {
                        parentTreeNode = childNode;
                    }
                }

            }

            // groupNode is looked up only among root nodes, by the group key taken from the sync
            // config.
            if (singleStringInfo.LedMovieConfig.Sync.InAGroup())
            {
                bool found = false;
                string groupName = singleStringInfo.LedMovieConfig.Sync.GetGroupKey();

                // try to find a group to add this string to.
                groupNode = tvStrings.Nodes.Cast<MyTreeNode>().Where(x => x.Name == groupName).FirstOrDefault();

                if (!string.IsNullOrEmpty(groupName))
                {
                    found = false;

                    if (groupNode == null)
                    {
                        groupNode = new MyTreeNode(groupName, Program.GetIsLoggedIn() ? groupName : "", null, Color.DarkGreen, true, false, DeviceType.Group);
                    }
                    else
                    {
                        found = true;
                    }

                    // Outside the logged-in load, every string not already under this group
                    // appends its device name directly to the group's text, with no separator.
                    if (!Program.GetIsLoggedIn() && groupNode != null && parentTreeNode?.Parent != groupNode)
                    {
                        groupNode.Text += singleStringInfo?.Gestalt?.DeviceName;
                    }

                    if (!found)
                    {
                        // Only a newly created group is added to the root; an existing one is
                        // already in the tree.
                        AddNode(groupNode);
                    }
                }
            }

            // foundNode records whether an existing node was matched, which later decides whether
            // anything is inserted.
            MyTreeNode foundNode = parentTreeNode;
            parentTreeNode = parentTreeNode ?? new MyTreeNode(singleStringInfo.Gestalt.DeviceName, singleStringInfo.Gestalt.DeviceName, singleStringInfo.Gestalt.MacAddress, Color.Blue, false, false, DeviceType.TwinklyString);

            // The node's LED range is reset to the whole controller: starting at 0, NumberOfLeds
            // long.
            parentTreeNode.LEDString = new LEDString() { FirstLedID = 0, Length = singleStringInfo.Gestalt.NumberOfLeds };
            parentTreeNode.MacAddress = singleStringInfo.Gestalt?.MacAddress;
            parentTreeNode.DeviceType = DeviceType.TwinklyString;

            // A newly found string is shown blue; otherwise it gets the theme text color,
            // refreshed text, and its group turns light green once all the group's children are
            // found.
            if (newFound)
            {
                if (tvStrings.InvokeRequired)
                {
                    // Color and IsFound changes go through Invoke when called off the control's
                    // thread.
                    tvStrings.Invoke(new System.Action(() =>
                    {
                        parentTreeNode.ForeColor = Color.Blue;
                        parentTreeNode.IsFound = true;
                    }));
                }
                else
                {
                    parentTreeNode.ForeColor = Color.Blue;
                    parentTreeNode.IsFound = true;
                }
            }
            else
            {
                // update the short friendly names once we know what group this node is in.				
                if (tvStrings.InvokeRequired)
                {
                    tvStrings.Invoke(new System.Action(() =>
                    {
                        parentTreeNode.ForeColor = textColor;
                        parentTreeNode.SetText();
                        parentTreeNode.IsFound = true;

                        if (parentTreeNode.Parent != null)
                        {
                            if (((MyTreeNode)parentTreeNode.Parent).DeviceType == DeviceType.Group && !parentTreeNode.Parent.Nodes.Where(x => !((MyTreeNode)x).IsFound).Any())
                            {
                                parentTreeNode.Parent.ForeColor = Color.LightGreen;
                            }
                        }
                    }));
                }
                else
                {
                    parentTreeNode.ForeColor = textColor;
                    parentTreeNode.SetText();
                    parentTreeNode.IsFound = true;

                    if (parentTreeNode.Parent != null)
                    {
                        if (((MyTreeNode)parentTreeNode.Parent).DeviceType == DeviceType.Group && !parentTreeNode.Parent.Nodes.Where(x => !((MyTreeNode)x).IsFound).Any())
                        {
                            parentTreeNode.Parent.ForeColor = Color.LightGreen;
                        }
                    }
                }
            }

            // if this controller is a new group, move the existing node to that group
            if (groupNode != null)
            {
                // Groups are never moved; a string node not yet under the group is detached with
                // RemoveNode and re-added under the group. For a brand-new node, this is where it
                // first enters the tree.
                if (parentTreeNode.Parent != groupNode && !(parentTreeNode.DeviceType == DeviceType.Group))
                {
                    RemoveNode(parentTreeNode);
                    AddNode(parentTreeNode, groupNode);
                }
            }

            // if there are more than 1 string on this controller, show them each in a sub node
            MyTreeNode subNode;
            // Sub nodes are created only for controllers with more than one string and only while
            // the node has no children, so repeated calls don't duplicate them. Names give a
            // 1-based inclusive LED range: device "X" with FirstLedID 0, Length 100 gives
            // "X_1_100"; FirstLedID 100, Length 50 gives "X_101_150".
            if (singleStringInfo.Config.Strings.Length > 1 && parentTreeNode.Nodes.Count == 0)
            {
                foreach (LEDString lString in singleStringInfo.Config.Strings)
                {
                    subNode = new MyTreeNode(singleStringInfo.Gestalt.DeviceName + "_" + (lString.FirstLedID + 1).ToString() + "_" + (lString.FirstLedID + lString.Length).ToString());
                    subNode.LEDString = lString;
                    subNode.MacAddress = singleStringInfo.Gestalt?.MacAddress;
                    subNode.DeviceType = DeviceType.SubString;
                    AddNode(subNode, parentTreeNode);
                }
            }

            // A matched node is already in the tree and parentTreeNode equals foundNode here, so
            // nothing is re-added. A new node with a group was placed by the move above. Only a
            // new node without a group still needs adding.
            if (foundNode != null)
            {
                if (groupNode != null)
                {
                    //child of this group already exists, no need to move the parent.
                    if (parentTreeNode != foundNode)
                    {
                        AddNode(parentTreeNode, groupNode);
                    }
                }
                else
                {
                    //child of this group already exists, no need to move the parent.
                    if (parentTreeNode != foundNode)
                    {
                        AddNode(parentTreeNode);
                    }
                }
            }
            else if (groupNode == null)
            {
                // groupNode is null in this branch, so the node goes to the root.
                AddNode(parentTreeNode, groupNode);
            }

            //redraw the selectedNode.
            if (_selectedNode != null && _selectedNode.Name == singleStringInfo.Gestalt.DeviceName)
            {
                radTreeView_SelectedNodeChanged(tvStrings, new Telerik.WinControls.UI.RadTreeViewEventArgs(_selectedNode));
            }

            return true;
        }
        public bool getInLayoutEdit()
        {
            return _inLayoutEdit;
        }
        public Form GetEditForm()
        {
            return _frmEditLayout;
        }
        /// <summary>
        /// Toggles between receiving and not receiving, based on _streaming. Edit and test buttons
        /// are hidden while streaming.
        /// </summary>
        private async void btnStream_Click(object sender, EventArgs e)
        {
            // Nothing happens when CheckForEdits returns false.
            if (!CheckForEdits()) return;

            if (!_streaming)
            {
                _streaming = true;
                Program.SetEnableStreaming(true);
                btnEditLayout.Visible = !_streaming;
                btnStringTest.Visible = !_streaming;
                btnStream.Text = "Stop";

                // need to rebuild this resetting all the status flags in case the change happens while we're sending to make sure all strings get this new setting.
                AllStrings.InitializeUniverseBytes();

                try
                {
                    // The E1.31 receiver is started only when that protocol is selected.
                    if (DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.E131)
                    {
                        E131Receiver.init();
                    }

                    // Each known string's current mode is stored before any switch. Only strings
                    // whose saved record has StreamTo set are put into "rt" mode; strings with no
                    // saved record are left alone.
                    foreach (KeyValuePair<int, StringInfo> element in AllStrings.stringInfo.Where(x => x.Value != null))
                    {
                        //store the current mode in the class 
                        await element.Value.StoreDefaultMode();

                        SavedStringInfo stringInfo = DBFunctions.GetSavedStringInfoByGestalt(element.Value.Gestalt);

                        //if the streamTo box is true put in the rt mode
                        if (stringInfo != null && stringInfo.StreamTo)
                        {
                            await element.Value.SetMode("rt", true);
                        }
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    // An IndexOutOfRangeException rolls the start back. It clears the flags, stops
                    // the E1.31 listener and restores the buttons. It resets the label to "Receive
                    // " plus the protocol name, e.g. "Receive E131", then returns before
                    // PopulateArtnetTextbox.
                    _streaming = false;
                    Program.SetEnableStreaming(false);
                    if (DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.E131)
                    {
                        E131Receiver.StopListener();
                    }
                    btnEditLayout.Visible = !_streaming;
                    btnStringTest.Visible = !_streaming;
                    this.btnStream.Text = "Receive " + ((PROTOCOL_TYPE)DBFunctions.SettingValues.Protocol).ToString();
                    MessageBox.Show("async error.  Try again.", "Error");
                    return;
                }
            }
            else
            {
                // The streaming flag is cleared and the listener stopped before any string is
                // switched back.
                _streaming = false;
                Program.SetEnableStreaming(false);

                if (DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.E131)
                {
                    E131Receiver.StopListener();
                }

                btnStream.Text = this.btnStream.Text = "Receive " + ((PROTOCOL_TYPE)DBFunctions.SettingValues.Protocol).ToString(); ;
                try
                {
                    // StreamTo strings are set to the configured fallback mode; any exception ends
                    // the loop silently, leaving the remaining strings in their current mode.
                    foreach (KeyValuePair<int, StringInfo> element in AllStrings.stringInfo.Where(x => x.Value != null))
                    {
                        SavedStringInfo stringInfo = DBFunctions.GetSavedStringInfoByGestalt(element.Value.Gestalt);

                        if (stringInfo != null && stringInfo.StreamTo)
                        {
                            await element.Value.SetMode(DBFunctions.SettingValues.DefaultFallbackMode, true);
                        }
                    }
                }
                catch { }

                btnEditLayout.Visible = !_streaming;
                btnStringTest.Visible = !_streaming;
                // Forces the layout preview to repaint now that streaming has stopped.
                pbLayoutPreview.Invalidate();
            }

            // Runs after a successful start and after a stop, but not after a rolled-back start.
            PopulateArtnetTextbox();
        }

        //temp methods to display the right node to alter
        private string GetSelectedNodeName(bool returnParent = true)
        {
            // Returns "" when nothing is selected. With returnParent, a node whose parent is
            // neither a Category nor a Group (e.g. a sub node) yields its parent controller's
            // name. Otherwise it yields its own name.
            if (_selectedNode == null)
            {
                return "";
            }
            else if ((_selectedNode.Parent != null && ((MyTreeNode)_selectedNode.Parent).DeviceType != DeviceType.Category && ((MyTreeNode)_selectedNode.Parent).DeviceType != DeviceType.Group) && returnParent)
            {
                return _selectedNode.Parent.Name;
            }
            else
            {
                return _selectedNode.Name;
            }
        }
        private string GetSelectedNodeMacAddress(bool returnParent = true)
        {
            // Same selection rule as GetSelectedNodeName, but returns the MAC address, which may
            // be null for nodes created without one.
            if (_selectedNode == null)
            {
                return "";
            }
            else if ((_selectedNode.Parent != null && ((MyTreeNode)_selectedNode.Parent).DeviceType != DeviceType.Category && ((MyTreeNode)_selectedNode.Parent).DeviceType != DeviceType.Group) && returnParent)
            {
                return ((MyTreeNode)_selectedNode.Parent).MacAddress;
            }
            else
            {
                return _selectedNode.MacAddress;
            }
        }
    }
}
