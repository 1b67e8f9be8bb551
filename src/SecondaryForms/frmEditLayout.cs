/*
 * Edits the positions of one string's or one group's LEDs on a 320 by 240 unit canvas drawn into
 * pbLayoutPreview, and writes them back to the device layout. The constructor converts the
 * layout's mapped coordinates into pixel-space EditCoordinates in _previewLedCoords, which the
 * mouse handlers, the painting code and the tools read and change in place; most tools act on the
 * selected nodes, or on all nodes when none is selected. A 20 ms timer repeats held rotate and
 * scale buttons and, while live output is on, streams frames that light the selection. Edits are
 * snapshotted into an undo ring, commit converts pixels back to normalized layout coordinates, and
 * upload passes the string info to Connection.UploadLayoutChangesToCloudAndDevices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Telerik.WinControls.UI;
using static Artnet2Twinkly.frmInterface;

namespace Artnet2Twinkly
{
    public partial class frmEditLayout : RadForm
    {
        /// <summary>
        /// The edited device's string info; its Layout is read once in the constructor and written
        /// only by btnCommitChanges_Click and Import.
        /// </summary>
        private StringInfo _singleStringInfo;
        /// <summary>
        /// Gives the index window this editor works on: hit tests and painting cover FirstLedID to
        /// FirstLedID+Length-1, and numLightIndex shows the same window 1-based.
        /// </summary>
        private LEDString _ledString;
        private MyTreeNode _myTreeNode;
        /// <summary>
        /// Ring buffer of JSON snapshots of _previewLedCoords in unscaled canvas units, so a
        /// snapshot can be restored at any _scaling. Slot undoIndex holds the current state; after
        /// slot 7999 writing wraps to slot 0 and overwrites the oldest.
        /// </summary>
        private string[] undoArray = new string[8000];
        /// <summary>
        /// Set by the live output checkbox; TimerFunc streams frames to the devices on every tick
        /// while it is true and disables streaming while it is false.
        /// </summary>
        private bool _previewToString = false;
        /// <summary>
        /// WinForms timer, so TimerFunc runs on the UI thread; at 20 ms it ticks about 50 times a
        /// second, which sets how fast held buttons rotate or scale.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
        /// <summary>
        /// Node positions in picture box pixels (canvas units times _scaling). Handlers look up a
        /// node by list position using the 1-based light index minus one, so positions are relied
        /// on to line up with Index values.
        /// </summary>
        private List<EditCoordinate> _previewLedCoords = new List<EditCoordinate>();

        /// <summary>
        /// Becomes false when AppendUndoRecord runs without doNotSuggestCommit; upload and form
        /// closing ask the user before going on while it is false.
        /// </summary>
        private bool _committed = true;
        /// <summary>
        /// Width-to-height ratio of the layout; depending on _divide it either shrinks X or scales
        /// Y when converting to and from pixels.
        /// </summary>
        private float _aspectRatioXY;
        private float _aspectRatioXZ;
        /// <summary>
        /// True when _aspectRatioXY is above 1. Example: ratio 2 divides X by 2 and leaves Y; ratio
        /// 0.5 leaves X and multiplies Y by 0.5.
        /// </summary>
        private bool _divide = false;
        /// <summary>
        /// Set while a rubber-band drag runs on empty space; MouseUp clears it and selects the
        /// nodes inside the band.
        /// </summary>
        private bool _drawSelectionSquare = false;
        /// <summary>
        /// Anchor from MouseDown plus the signed drag size from MouseMove; width and height go
        /// negative when dragging up or left.
        /// </summary>
        private Rectangle _selectionSquare = new Rectangle();
        /// <summary>
        /// The band with non-negative size, rebuilt from _selectionSquare during painting; MouseUp
        /// tests nodes against the value from the last paint.
        /// </summary>
        private Rectangle _drawableSelectionSquare = new Rectangle();
        /// <summary>
        /// True when the last mouse-down hit a node square; it lets MouseMove drag the selection
        /// and lets a double-click toggle selection.
        /// </summary>
        private bool _clickedOnANode = false;
        /// <summary>
        /// Node square side in canvas units, 9 or 3; the pixel size used for hit tests, drawing,
        /// dragging and centering is this times _scaling.
        /// </summary>
        private int _indicatorSize = 9;
        /// <summary>
        /// Pixels per canvas unit, the smaller of width/320 and height/240. Example: the 458x439
        /// picture box gives min(1.431, 1.829) = 1.431.
        /// </summary>
        private float _scaling;
        /// <summary>
        /// Canvas area in pixels, recomputed on every paint; the center tools read its size, so
        /// before the first paint it is empty.
        /// </summary>
        private Rectangle _usablePictureBoxBoundary = new Rectangle();
        /// <summary>
        /// Last range string applied by SelectManualRange.
        /// </summary>
        private string _manualSelection;
        /// <summary>
        /// Cached lowest and highest Index and the count of _previewLedCoords; setPreviewLedCoords
        /// keeps them in step with the list, and getSelectedRange and the tool loops use them as
        /// bounds.
        /// </summary>
        private int _minPreviewLedCoordsIndex = 0;
        private int _maxPreviewLedCoordsIndex = 0;
        private int _previewLedCoordsLength = 0;
        /// <summary>
        /// True when the layout source is "3d"; it keeps real Z values on load, shades nodes by
        /// depth and keeps the Z tools visible.
        /// </summary>
        private bool _is3d = false;
        /// <summary>
        /// Chooses square node markers instead of circles in DrawBulb.
        /// </summary>
        private bool _isTwinklySquare;
        /// <summary>
        /// True when the tree node is a group; TimerFunc and commit then take their group branches.
        /// </summary>
        private bool isAGroup = false;

        /// <summary>
        /// Hold flags set by each button's MouseDown and cleared by its MouseUp; TimerFunc applies
        /// the first one that is true in its fixed order.
        /// </summary>
        private bool rotateUpPressed = false;
        private bool rotateDownPressed = false;
        private bool rotateLeftPressed = false;
        private bool rotateRightPressed = false;
        private bool rotateCounterclockwisePressed = false;
        private bool rotateClockwisePressed = false;
        private bool expandHPressed = false;
        private bool shrinkHPressed = false;
        private bool expandVPressed = false;
        private bool shrinkVPressed = false;
        /// <summary>
        /// Time of the latest press of a hold button; TimerFunc speeds the held action up after 3
        /// and after 5 seconds.
        /// </summary>
        private DateTime lastClick = DateTime.Now;
        private string _selectedNodeText;
        /// <summary>
        /// Slot of undoArray holding the current state; AppendUndoRecord advances it, UndoEdit and
        /// RedoEdit step it.
        /// </summary>
        private int undoIndex = 0;

        /// <summary>
        /// Builds the editor for one string or group. The order matters: _scaling, the aspect
        /// ratios, _divide and _is3d must all be set before the layout is converted to pixels, and
        /// the converted list must exist before numLightIndex and the submodel list are filled.
        /// </summary>
        public frmEditLayout(StringInfo singleStringInfo, MyTreeNode myTreeNode, string selectedNodeText, decimal aspectRatioXY, decimal aspectRatioXZ)
        {
            InitializeComponent();
            // Read before anything else so that every later branch between single string and group
            // sees the right value.
            isAGroup = myTreeNode.DeviceType == DeviceType.Group;

            // The timer runs for the life of the form and is stopped only by EndAndCleanUpTimer
            // during closing.
            timer.Tick += new EventHandler((x,f) => TimerFunc());  
            timer.Start();

            // A null Layout gives false here, so the layout is treated as 2d.
            _is3d = singleStringInfo.Layout?.Source == "3d";
            if (_is3d == false)
            {
                // For 2d layouts the Z menu entries are hidden; the Z flip entry stays visible.
                btnCenterZ.Visibility = Telerik.WinControls.ElementVisibility.Hidden;
                btnSpaceZ.Visibility = Telerik.WinControls.ElementVisibility.Hidden;
                btnAlignZ.Visibility = Telerik.WinControls.ElementVisibility.Hidden;
            }

            _selectedNodeText = selectedNodeText;
            this._myTreeNode = myTreeNode;
            // Uses the tree node's LEDString when present, else the first string of the device
            // config.
            _ledString  = myTreeNode.LEDString ?? singleStringInfo.Config?.Strings[0];
            // Initial pixels per canvas unit; frmEditLayout_Resize recomputes it whenever the form
            // changes size.
            _scaling = Math.Min(pbLayoutPreview.Width / 320.0f, pbLayoutPreview.Height / 240.0f);

            _singleStringInfo = singleStringInfo;
            _aspectRatioXY = (float) aspectRatioXY;
            _aspectRatioXZ = (float) aspectRatioXZ;
            _divide = _aspectRatioXY > 1;

            // Converts the stored mapped coordinates to pixels and refreshes the cached index
            // bounds; LINQ Min and Max throw on an empty layout.
            setPreviewLedCoords(GetLayoutCoordinatesForEditor(_singleStringInfo.Layout.GetMappedCoordinates()));
            _minPreviewLedCoordsIndex = _previewLedCoords.Min(x => x.Index);
            _maxPreviewLedCoordsIndex = _previewLedCoords.Max(x => x.Index);
            _previewLedCoordsLength = _previewLedCoords.Count;
  
            // The spin editor is 1-based over the string: FirstLedID 0 and Length 250 give 1 to
            // 250, and handlers subtract one to get the list position.
            numLightIndex.Maximum = _ledString.FirstLedID + _ledString.Length;
            numLightIndex.Minimum = _ledString.FirstLedID + 1;
            numLightIndex.Value = _ledString.FirstLedID + 1;

            // The product code decides whether nodes are drawn as squares.
            _isTwinklySquare = TwinklyWebApi.IsTwinklySquare(_singleStringInfo.Gestalt.ProductCode);
            
            // The three layout sources offered; commit writes whatever text this list shows into
            // Layout.Source.
            ddlLayoutType.Items.Add("linear");
            ddlLayoutType.Items.Add("2d");
            ddlLayoutType.Items.Add("3d");
            ddlLayoutType.Text = singleStringInfo.Layout.Source;


            // Fills the submodel combo with the saved ranges for this model name.
            LoadSubmodelDDL();
        }

        /// <summary>
        /// Replaces the node list and refreshes the cached min Index, max Index and count; any code
        /// that swaps the list should go through here so loops keep the right bounds. Min and Max
        /// throw on an empty list.
        /// </summary>
        private void setPreviewLedCoords(List<EditCoordinate> value)
        {
            _previewLedCoords = value;
            _minPreviewLedCoordsIndex = _previewLedCoords.Min(x => x.Index);
            _maxPreviewLedCoordsIndex = _previewLedCoords.Max(x => x.Index);
            _previewLedCoordsLength = _previewLedCoords.Count;
        }

        /// <summary>
        /// Public entry for selecting a range from outside the form; it first makes sure live
        /// output is on so the selection also lights the device.
        /// </summary>
        public void SetWebManualRange(string range)
        {
            // Switching the checkbox on goes through chkLiveOutput_ToggleStateChanged, which puts
            // the device into rt mode.
            if (chkLiveOutput.ToggleState != Telerik.WinControls.Enumerations.ToggleState.On)
            {
                chkLiveOutput.ToggleState = Telerik.WinControls.Enumerations.ToggleState.On;
            }
            SelectManualRange(range);
        }


        /// <summary>
        /// Timer tick. First applies at most one held rotate or scale step, scaled by how long the
        /// button has been held, then either streams the current selection to the devices or
        /// disables streaming.
        /// </summary>
        private void TimerFunc()
        {
            int burstMultiplier; 
            // Held under 3 s gives 1 degree or 1 percent per tick, under 5 s gives 2, and longer
            // gives 4; at about 50 ticks a second a 6 s hold turns about 200 degrees a second.
            var secondsSinceLastClick = (DateTime.Now - lastClick).TotalSeconds;
            if (secondsSinceLastClick < 3)
            {
                burstMultiplier = 1;
            }
            else if (secondsSinceLastClick < 5)
            {
                burstMultiplier = 2;
            }
            else   
            {
                burstMultiplier = 4;
            }
            // The else-if chain means only one held action runs per tick even if several flags are
            // set.
            if (rotateUpPressed)
            {
                RotatePointsV(-1 * burstMultiplier);
                pbLayoutPreview.Invalidate();
            }
            else if (rotateDownPressed)
            {
                RotatePointsV(burstMultiplier);
                pbLayoutPreview.Invalidate();
            }
            else if (rotateLeftPressed)
            {
                RotatePointsH(-1 * burstMultiplier);
                pbLayoutPreview.Invalidate();
            }
            else if (rotateRightPressed)
            {
                RotatePointsH(burstMultiplier);
                pbLayoutPreview.Invalidate();
            }
            else if (rotateCounterclockwisePressed)
            {
                RotatePointsC(-1 * burstMultiplier);
                pbLayoutPreview.Invalidate();
            }
            else if (rotateClockwisePressed)
            {
                RotatePointsC(burstMultiplier);
                pbLayoutPreview.Invalidate();
            }
            else if (expandHPressed)
            {
                // Scale factor per tick: at multiplier 2, enlarging uses 1.02 and shrinking 0.98.
                ScalePointsH(1 + (0.01f * burstMultiplier));
                pbLayoutPreview.Invalidate();
            }
            else if (shrinkHPressed)
            {
                ScalePointsH(1 - (0.01f * burstMultiplier));
                pbLayoutPreview.Invalidate();
            }
            else if (expandVPressed)
            {
                ScalePointsV(1 + (0.01f * burstMultiplier));
                pbLayoutPreview.Invalidate();
            }
            else if (shrinkVPressed)
            {
                ScalePointsV(1 - (0.01f * burstMultiplier));
                pbLayoutPreview.Invalidate();
            }

            // Streaming is re-enabled on every tick while live output is on, and disabled on every
            // tick while it is off.
            if (_previewToString)
            {
                Program.SetEnableStreaming(true);
                if (!isAGroup)
                {
                    
                    // When the edited string is in a sync group, the other members get a cleared
                    // frame, so only the edited string shows lit nodes.
                    if (_singleStringInfo?.LedMovieConfig?.Sync?.InAGroup() == true)
                    {
                        var groupedStrings = AllStrings.stringInfo.Where(x => (x.Value?.LedMovieConfig?.Sync?.GetGroupKey() ?? "") == _singleStringInfo.LedMovieConfig.Sync.GetGroupKey()).Select(x => x.Value)
                            .ToList();
                        foreach (var stringInfo in groupedStrings.Where(x => x.Gestalt.MacAddress != _singleStringInfo.Gestalt.MacAddress))
                        {
                            stringInfo.Frame.ClearFrameBytes();
                            Effects.SendRTFrame(stringInfo);
                        }
                    }
                    // Finds the edited string in AllStrings by MAC address; First throws when it
                    // is not there.
                    var movingStringInfo = AllStrings.stringInfo.Where(x => x.Value.Gestalt.MacAddress == _singleStringInfo.Gestalt.MacAddress).First().Value;
                    try
                    {
                        // Lights the selected nodes and highlights the current light by its
                        // 0-based index; an exception is swallowed so the frame below is still
                        // sent.
                        movingStringInfo.Frame.LightSelectedNodes(_previewLedCoords, (int)numLightIndex.Value - 1);
                    }
                    catch
                    {
                    }

                    // Sends the frame built above in realtime mode.
                    Effects.SendRTFrame(movingStringInfo);
                }
                else
                {
                    // Group case: the group's nodes are one combined list, split across the member
                    // devices in part order.
                    var twinklyObject = TwinklyObject.GetMatchingRootObjectByName(_selectedNodeText);
                    if (twinklyObject != null)
                    {
                        int devicePixelTotal = twinklyObject.ledCount;
                        int ledOffset = 0;
                        // ledOffset counts LEDs already given to earlier parts. Example: parts of
                        // 200 and 100 LEDs; the second device gets list positions 200 to 299, with
                        // Index lowered by 200.
                        foreach (var subdevice in twinklyObject.devices.OrderBy(x => x.part))
                        {
                            // Matches a member device to its string info by MAC; a member with no
                            // loaded string info is skipped.
                            var stringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt.MacAddress == subdevice.device.mac)?.Select(x=>x.Value)?.FirstOrDefault();

                            if (stringInfo != null)
                            {
                                var deviceCount = subdevice.device.ledCount;
                                var subLayoutCoords = new List<EditCoordinate>();
                                // Copies this device's slice of the combined list, shifting Index
                                // so the device sees 0-based numbers.
                                for (int i = 0; i < deviceCount; i++)
                                {
                                    var coordinate = new EditCoordinate()
                                    {
                                        Index = _previewLedCoords[i + ledOffset].Index - ledOffset,
                                        Visible = true,
                                        X = _previewLedCoords[i + ledOffset].X,
                                        Y = _previewLedCoords[i + ledOffset].Y,
                                        Z = _previewLedCoords[i + ledOffset].Z,
                                        Selected = _previewLedCoords[i + ledOffset].Selected,
                                    };
                                    subLayoutCoords.Add(coordinate);
                                }

                                int selectedIndex = 0;
                                // Reads the light index through Invoke when called off the UI
                                // thread, and directly otherwise.
                                if (numLightIndex.InvokeRequired)
                                {
                                    numLightIndex.Invoke(new MethodInvoker(() =>
                                    {
                                        selectedIndex = (int)numLightIndex.Value - 1;

                                    }));
                                }
                                else
                                {
                                    selectedIndex = (int)numLightIndex.Value - 1;
                                }

                                // The highlight is -1 when the current light belongs to another
                                // device. Example: light 250 (index 249), offset 200, 100 LEDs
                                // gives highlight 49.
                                var highlightedIndex = -1;
                                if (selectedIndex >= ledOffset && selectedIndex <= ledOffset + deviceCount)
                                {
                                    highlightedIndex = selectedIndex - ledOffset;
                                }

                                stringInfo.Frame.LightSelectedNodes(subLayoutCoords, highlightedIndex);

                                Effects.SendRTFrame(stringInfo);
                                // Advanced only after a device was matched and sent.
                                ledOffset += deviceCount;
                            }

                        }
                    }
                }
            }
            else
            {
                // Live output is off, so streaming stays disabled.
                Program.SetEnableStreaming(false);
            }
        }

        /// <summary>
        /// Converts mapped coordinates in canvas units into pixel EditCoordinates. The aspect ratio
        /// either narrows X or scales Y. Example with _scaling 1.5: ratio 2 turns (100, 80) into
        /// (75, 120); ratio 0.5 turns it into (150, 60).
        /// </summary>
        private List<EditCoordinate> GetLayoutCoordinatesForEditor(List<MappedCoordinate> mappedCoordinates)
        {
            List<EditCoordinate> editCoordinates = new List<EditCoordinate>();
            for (int i = 0; i < mappedCoordinates.Count; i++)
            {
                // For 2d layouts every Z becomes one canvas unit, so Z-based painting and sorting
                // treat all nodes alike.
                EditCoordinate newCoordinate = new EditCoordinate()
                {
                    Index = mappedCoordinates[i].Index,
                    X = (mappedCoordinates[i].X * _scaling / (_divide ? _aspectRatioXY : 1f)),
                    Y = (mappedCoordinates[i].Y * _scaling * (_divide ? 1f : _aspectRatioXY)),
                    Z = _is3d ? (mappedCoordinates[i].Z * _scaling) : (1f * _scaling),
                };
                editCoordinates.Add(newCoordinate);

            }
            return editCoordinates;
        }
        /// <summary>
        /// Repaints the whole form; the picture box repaints as part of it.
        /// </summary>
        private void pbLayoutPreview_Click(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Starts either a node drag or a rubber band. The first node whose square contains the
        /// point becomes the current light and blocks the band; otherwise the press point becomes
        /// the band anchor.
        /// </summary>
        private void pbLayoutPreview_MouseDown(object sender, MouseEventArgs e)
        {
            _clickedOnANode = false;
            // Walks list positions FirstLedID to FirstLedID+Length-1, the same window that
            // painting draws.
            for (int i = _ledString.FirstLedID; i < _ledString.FirstLedID + _ledString.Length; i++)
            {
                // A node's square has its top-left corner at X,Y, not its center.
                Rectangle rect = new Rectangle((int)_previewLedCoords[i].X, (int)_previewLedCoords[i].Y, (int)(_indicatorSize * _scaling), (int)(_indicatorSize * _scaling));
                if (rect.Contains(new Point(e.X, e.Y)))
                {
                    numLightIndex.Value = _previewLedCoords[i].Index + 1;
                    _clickedOnANode = true;
                    pbLayoutPreview.Invalidate();
                    return;
                }
                else
                {
                    // Set on every missed node, so the anchor ends up at the press point when
                    // nothing is hit.
                    _selectionSquare.X = e.X;
                    _selectionSquare.Y = e.Y;
                }
            }
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Finishes a band selection, refreshes the X/Y boxes from the current light and records an
        /// undo snapshot.
        /// </summary>
        private void pbLayoutPreview_MouseUp(object sender, MouseEventArgs e)
        {
            if (_drawSelectionSquare)
            {
                _drawSelectionSquare = false;
                // The band replaces the selection: a node is selected only when its whole square
                // lies inside the band, and every other node in the window is deselected.
                for (int i = _ledString.FirstLedID; i < _ledString.FirstLedID + _ledString.Length; i++)
                {
                    if (_drawableSelectionSquare.Contains(new Point((int)_previewLedCoords[i].X, (int)_previewLedCoords[i].Y)) && _drawableSelectionSquare.Contains(new Point((int)_previewLedCoords[i].X + (int)(_indicatorSize * _scaling), (int)_previewLedCoords[i].Y + (int)(_indicatorSize * _scaling))))
                    {
                        _previewLedCoords[i].Selected = true;

                    }
                    else
                    {
                        _previewLedCoords[i].Selected = false;
                    }
                }
            }
            // NaN positions are not written because NumericUpDown cannot hold them; values must
            // also lie inside the boxes' -500 to 1500 range.
            var selectedCoordinate = _previewLedCoords[(int)numLightIndex.Value - 1];
            if(selectedCoordinate != null && !Double.IsNaN(selectedCoordinate.X) && !Double.IsNaN(selectedCoordinate.Y))
            {
                numXCoord.Value = (decimal)selectedCoordinate.X;
                numYCoord.Value = (decimal)selectedCoordinate.Y;
            }
            // A drag-move also ends here, and is recorded with doNotSuggestCommit true, so it
            // leaves _committed as it was.
            AppendUndoRecord(true);
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// With the left button held, either moves the selection or grows the rubber band.
        /// </summary>
        private void pbLayoutPreview_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Dragging moves nodes only when the press hit a node and the current light is
                // selected; otherwise the band is drawn.
                if (_clickedOnANode && _previewLedCoords[(int)numLightIndex.Value - 1].Selected)
                {
                    _drawSelectionSquare = false;
                    var originalX = _previewLedCoords[(int)numLightIndex.Value - 1].X;
                    var originalY = _previewLedCoords[(int)numLightIndex.Value - 1].Y;

                    // The offset puts the current light's square center under the cursor, and
                    // every selected node moves by the same amount. _indicatorSize / 2 is integer
                    // division: 9 gives 4, so at scaling 1.5 the cursor sits 6 px right of and
                    // below the corner.
                    var deltaX =  e.X - _indicatorSize / 2 * _scaling - originalX;
                    var deltaY =  e.Y - _indicatorSize / 2 * _scaling - originalY;
                    for (int i = 0; i < _previewLedCoordsLength; i++)
                    {
                        if (_previewLedCoords[i].Selected)
                        {
                            _previewLedCoords[i].X += deltaX;
                            _previewLedCoords[i].Y += deltaY;
                            pbLayoutPreview.Invalidate();
                        }
                    }
                }
                else
                {
                    // Width and height stay signed here; painting normalizes them.
                    _drawSelectionSquare = true;
                    _selectionSquare.Width = e.X - _selectionSquare.X;
                    _selectionSquare.Height = e.Y - _selectionSquare.Y;
                    pbLayoutPreview.Invalidate();
                }
            }
        }

        /// <summary>
        /// Draws the black canvas, the optional grid, the rubber band and every node in the
        /// string's index window, with the current light in yellow.
        /// </summary>
        private void pbLayoutPreviewPaint(object sender, PaintEventArgs e)
        {

            Color unselectedNodeBrushColor = Color.White;
            Color gridLineColor = Color.Crimson;
            Color selectedColor = Color.Yellow;
            Graphics g = e.Graphics;
            // The canvas plus one node size, so a node at the far edge still fits; the center
            // tools read this value later.
            _usablePictureBoxBoundary = new Rectangle() { X = 0, Y = 0, Width = (int)((320 + _indicatorSize) * _scaling), Height = (int)((240 + _indicatorSize) * _scaling) };
            using (SolidBrush backgroundBrush = new SolidBrush(Color.Black))
            {
                g.FillRectangle(backgroundBrush, _usablePictureBoxBoundary);
            }

            // Grid every 16 canvas units: 20 columns across 320 and 15 rows down 240.
            if (chkGridLines.Checked)
            {
                using (Pen p = new Pen(gridLineColor, 1f))
                {
                    for (float i = 0f; i < 320f * _scaling; i += 16f * _scaling)
                    {
                        g.DrawLine(p, new Point((int)i, 0), new Point((int)i, (int)(240 * _scaling)));
                    }
                    for (float i = 0f; i < 240f * _scaling; i += 16f * _scaling)
                    {
                        g.DrawLine(p, new Point(0, (int)i), new Point((int)(320 * _scaling), (int)i));
                    }
                }
            }
            // Turns the signed drag into a rectangle with non-negative size. Example: anchor (100,
            // 100) dragged to (60, 130) gives X 60, width 40, Y 100, height 30.
            if (_drawSelectionSquare)
            {
                if (_selectionSquare.Width >= 0)
                {
                    _drawableSelectionSquare.Width = _selectionSquare.Width;
                    _drawableSelectionSquare.X = _selectionSquare.X;
                }
                else
                {
                    _drawableSelectionSquare.Width = Math.Abs(_selectionSquare.Width);
                    _drawableSelectionSquare.X = _selectionSquare.X + _selectionSquare.Width;
                }
                if (_selectionSquare.Height >= 0)
                {
                    _drawableSelectionSquare.Height = _selectionSquare.Height;
                    _drawableSelectionSquare.Y = _selectionSquare.Y;
                }
                else
                {
                    _drawableSelectionSquare.Height = Math.Abs(_selectionSquare.Height);
                    _drawableSelectionSquare.Y = _selectionSquare.Y + _selectionSquare.Height;
                }

                using (Pen p = new Pen(unselectedNodeBrushColor, 1f))
                {
                    g.DrawRectangle(p, _drawableSelectionSquare);
                }
            }
            // Only nodes whose Index lies in the string's window are drawn; sorting by Z
            // descending draws nodes with smaller Z last, on top.
            var orderedCoords = _previewLedCoords.Where(x=>x.Index>=_ledString.FirstLedID && x.Index<=_ledString.FirstLedID-1+_ledString.Length).OrderByDescending(x => x.Z).ToList();
            for (int i = 0; i < orderedCoords.Count; i++)
            {
                // In 3d, depth shade is 200 minus Z in canvas units: Z 20 gives grey 180, Z 100
                // gives reddish (100, 50, 50), Z 170 gives DarkRed. In 2d the value 255 always
                // gives white.
                var twinklyZ = _is3d? (200 - (int)(orderedCoords[i].Z / _scaling)) : 255;
                if (twinklyZ > 240)
                    unselectedNodeBrushColor = Color.White;
                else if (twinklyZ > 127)
                    unselectedNodeBrushColor = Color.FromArgb(255, twinklyZ, twinklyZ, twinklyZ);
                else if (twinklyZ > 50)
                    unselectedNodeBrushColor = Color.FromArgb(255, twinklyZ, twinklyZ - 50, twinklyZ - 50);
                else
                    unselectedNodeBrushColor = Color.DarkRed;

                using (Pen p = new Pen(unselectedNodeBrushColor, 1f))
                using (SolidBrush brush = new SolidBrush(unselectedNodeBrushColor))
                {
                    var rect = new Rectangle((int)orderedCoords[i].X, (int)orderedCoords[i].Y,
                        (int)(_indicatorSize * _scaling), (int)(_indicatorSize * _scaling));
                    // The current light (1-based spin value minus one) is drawn with a yellow 3 px
                    // pen and yellow fill.
                    if (orderedCoords[i].Index == numLightIndex.Value - 1)
                    {
                        using (Pen selectedPen = new Pen(selectedColor, 3f))
                        using (SolidBrush selectedBrush = new SolidBrush(selectedColor))
                        {
                            DrawBulb(g, orderedCoords[i], selectedPen, selectedBrush, rect);
                        }
                    }
                    else
                    {
                        DrawBulb(g, orderedCoords[i], p, brush, rect);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one node: selected nodes are filled, unselected ones are outlined, as squares for
        /// square products and circles otherwise.
        /// </summary>
        private void DrawBulb(Graphics g, EditCoordinate coordinate, Pen pen, Brush brush, Rectangle rectangle)
        {
            // Nodes pushed left of or above the canvas origin are not drawn at all.
            if (rectangle.Width < 0 || rectangle.Height < 0 || rectangle.X < 0 || rectangle.Y < 0)
            {
                return;
            }
            // Filled marker means selected.
            if (coordinate.Selected)
            {
                if (_isTwinklySquare)
                {
                    g.FillRectangle(brush, rectangle);
                }
                else
                {
                    g.FillEllipse(brush, rectangle);
                }
            }
            else
            {
                if (_isTwinklySquare)
                {
                    g.DrawRectangle(pen, rectangle);

                }
                else
                {
                    g.DrawEllipse(pen, rectangle);
                }

            }
        }

        /// <summary>
        /// Keeps the X/Y boxes showing the current light's pixel position; the same -500 to 1500
        /// limit applies.
        /// </summary>
        private void numLightIndex_ValueChanged(object sender, EventArgs e)
        {
            var selectedCoordinate = _previewLedCoords[(int)numLightIndex.Value - 1];
            if (selectedCoordinate != null)
            {
                numXCoord.Value = (decimal)selectedCoordinate.X;
                numYCoord.Value = (decimal)selectedCoordinate.Y;
            }
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Warns when edits are uncommitted, then uploads the string info, whose Layout changes
        /// only on commit or import, and closes the form, which runs frmEditLayout_FormClosing.
        /// </summary>
        private async void btnUploadLayout_Click(object sender, EventArgs e)
        {
            if (!_committed)
            {
                DialogResult ret = MessageBox.Show("Edits were made since the last commit.  Do you wish to upload anyway?", "Warning", MessageBoxButtons.YesNo);
                if (ret == DialogResult.No)
                    return;
            }
            // The await keeps the form open until the upload finishes.
            await Connection.UploadLayoutChangesToCloudAndDevices(_singleStringInfo);
            Close();
        }

        /// <summary>
        /// Vertically centers the affected nodes on the canvas: they are first moved so the top one
        /// sits at Y 0, then shifted down by half the free height.
        /// </summary>
        private void btnCenterY_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            int min = (int)(_previewLedCoords.Where(x => x.Selected || !someSelected).Select(x => x.Y).Min());
            int max = (int)(_previewLedCoords.Where(x => x.Selected || !someSelected).Select(x => x.Y).Max());
            // Usable height minus one node square and one pixel. Example: canvas height 370,
            // scaling 1.5, node size 9 gives 370 - 13 - 1 = 356; a span of 100 shifts by 128.
            int controlHeight = _usablePictureBoxBoundary.Height - (int)(_indicatorSize * _scaling) - 1;
            int originalHeight = max - min;
            // Moves the same set down so its top is at 0; the integer shift below then centers it.
            TopAlign();
            for (int i = 0; i < _previewLedCoordsLength; i++)
            {
                if (_previewLedCoords[i].Selected || !someSelected)
                {
                    // Integer division truncates the shift toward zero.
                    _previewLedCoords[i].Y += (controlHeight - originalHeight) / 2;
                }
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Moves the affected nodes (the selection, or all nodes when none is selected) so the
        /// smallest Y becomes 0.
        /// </summary>
        private void TopAlign()
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            float min = _previewLedCoords.Where(x => x.Selected || !someSelected).Select(x => x.Y).Min();
            for (int i = 0; i < _previewLedCoordsLength; i++)
            {
                if (_previewLedCoords[i].Selected || !someSelected)
                {
                    _previewLedCoords[i].Y -= min;
                }
            }
        }

        /// <summary>
        /// Same as TopAlign for X.
        /// </summary>
        private void LeftAlign()
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            float min = _previewLedCoords.Where(x => x.Selected || !someSelected).Select(x => x.X).Min();
            for (int i = 0; i < _previewLedCoords.Count; i++)
            {
                if (_previewLedCoords[i].Selected || !someSelected)
                {
                    _previewLedCoords[i].X -= min;
                }
            }
        }

        /// <summary>
        /// Same as TopAlign for Z.
        /// </summary>
        private void FrontAlign()
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            float min = _previewLedCoords.Where(x => x.Selected || !someSelected).Select(x => x.Z).Min();
            for (int i = 0; i < _previewLedCoordsLength; i++)
            {
                if (_previewLedCoords[i].Selected || !someSelected)
                {
                    _previewLedCoords[i].Z -= min;
                }
            }
        }
        /// <summary>
        /// Toggles the selection of every node whose square contains the point, so overlapping
        /// nodes all flip; nothing flips unless the preceding press hit a node.
        /// </summary>
        private void pbLayoutPreview_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (_clickedOnANode)
            {
                for (int i = 0; i < _previewLedCoordsLength; i++)
                {
                    Rectangle rect = new Rectangle((int)_previewLedCoords[i].X, (int)_previewLedCoords[i].Y, (int)(_indicatorSize * _scaling), (int)(_indicatorSize * _scaling));
                    if (rect.Contains(new Point(e.X, e.Y)))
                    {
                        _previewLedCoords[i].Selected = !_previewLedCoords[i].Selected;
                    }
                }
            }
            // Recorded as an edit, so _committed becomes false.
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Writes the pixel positions back into the layout as normalized coordinates and copies
        /// them into the containing object or group.
        /// </summary>
        private void btnCommitChanges_Click(object sender, EventArgs e)
        {
            // Set before the size check, so even a failed commit counts as committed and the
            // closing prompt is skipped.
            _committed = true;
            _singleStringInfo.Layout.Source = ddlLayoutType.Text;

            // The layout must have at least as many coordinates as the editor holds; otherwise the
            // form closes without writing.
            if (_previewLedCoordsLength > _singleStringInfo.Layout.Coordinates.Length)
            {
                MessageBox.Show("Error committing.  More nodes than the device expects.");
                Close();
                return;
            }

            // Coordinates are written by list position, so the editor list and Layout.Coordinates
            // must be in the same order.
            for (int i = 0; i < _previewLedCoordsLength; i++)
            {
                float x = (int)(_previewLedCoords[i].X/_scaling * (_divide ? _aspectRatioXY : 1d));
                float y = (int)(_previewLedCoords[i].Y/_scaling / (_divide ? 1d : _aspectRatioXY));
                float z = (int)(_previewLedCoords[i].Z/_scaling / _aspectRatioXZ);

                // Canvas units back to normalized values: X 0, 160, 320 become -1, 0, 1; Y 0
                // becomes 1 and 240 becomes 0. Example: pixel X 300 at scaling 1.5 without _divide
                // is 200 units, giving 0.25; pixel Y 180 with ratio 1 is 120, giving 0.5.
                x = x / 160 - 1;
                y = (240 - y) / 240;
                z = (160 - z) / 160; // inverse of Layout's mapped Z = (1 - z) * 160 (320 - z added 1 to every committed z)
                _singleStringInfo.Layout.Coordinates[i].X = x;
                _singleStringInfo.Layout.Coordinates[i].Y = y;
                _singleStringInfo.Layout.Coordinates[i].Z = z;
            }

            // A single string also updates the object that contains it, while a group updates its
            // group object and each member.
            if (!isAGroup)
            {
                _singleStringInfo.Layout.ComputeMappedCoordinates(true);

                // The string's own mapped coordinates are refreshed before its coordinates are
                // spliced into the containing object.
                var twinklyObject = TwinklyObject.GetObjectContainingDevice(_singleStringInfo.Gestalt.DeviceName, _singleStringInfo.Gestalt.MacAddress);
                if (twinklyObject != null)
                {
                    // The part number of this device within the object; 0 when the device is not
                    // listed.
                    int? part = twinklyObject.devices.Where((r) =>
                        r.device.mac == _singleStringInfo.Gestalt.MacAddress).FirstOrDefault()?.part ?? 0;


                    var objectStringInfo = twinklyObject.GetStringInfo();
                    // Copies this string's coordinates into the object's combined layout starting
                    // at the part's FirstLedID, for the part's Length.
                    int ledOffset = objectStringInfo.Config.Strings[part.Value].FirstLedID;
                    var partLength = objectStringInfo.Config.Strings[part.Value].Length;
                    for (int i = 0, j = ledOffset; j < ledOffset + partLength; j++)
                    {
                        objectStringInfo.Layout.Coordinates[j] = _singleStringInfo.Layout.Coordinates[i];
                        i++;
                    }
                    // The object's layout is stored compressed, with the aspect ratios stored as
                    // reciprocals: ratio 2 becomes 0.5.
                    twinklyObject.layout.coords = TwinklyObject.Layout.GetCompressedCoords(objectStringInfo.Layout.Coordinates);
                    // Reciprocal of the editor ratio.
                    twinklyObject.layout.aspectXY = 1.0 / _aspectRatioXY;
                    twinklyObject.layout.aspectXZ = 1.0 / _aspectRatioXZ;
                }
            }
            else
            {
                // Group case: the whole edited layout belongs to the group object, found by device
                // name alone.
                var groupTwinklyObject = TwinklyObject.GetObjectContainingDevice(_singleStringInfo.Gestalt.DeviceName, null);
                groupTwinklyObject.layout.coords =
                    TwinklyObject.Layout.GetCompressedCoords(_singleStringInfo.Layout.Coordinates);
                groupTwinklyObject.layout.aspectXY = 1.0 / _aspectRatioXY;
                groupTwinklyObject.layout.aspectXZ = 1.0 / _aspectRatioXZ;

                // Rebuilds each member string's Layout from the updated group layout, so the
                // members match the group.
                foreach (var groupedDevice in groupTwinklyObject.devices)
                {
                    var deviceName = groupedDevice.device.name;
                    StringInfo stringInfo = GetStringInfoByDeviceName(deviceName);
                    if (stringInfo != null)
                    {
                        stringInfo.Layout = TwinklyObject.GetStringLayoutForGroupedDevice(deviceName, null);
                    }
                }
            }
            pbLayoutPreview.Invalidate();

            // First loaded string info whose device name matches, or null.
            StringInfo GetStringInfoByDeviceName(string deviceName)
            {
                return AllStrings.stringInfo?.Where((i) =>
                        i.Value?.Gestalt.DeviceName == deviceName)?.Select(x => x.Value)?.FirstOrDefault(); 
            }
        }

        /// <summary>
        /// Changes node size in canvas units; hit tests, drawing, drag offset and centering all
        /// follow it.
        /// </summary>
        private void chkUseSmallerIndicators_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            _indicatorSize = chkUseSmallerIndicators.Checked ? 3 : 9;
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Flips the selection of the current light only.
        /// </summary>
        private void btnToggleSelect_Click(object sender, EventArgs e)
        {
            var selectedCoordinate = _previewLedCoords[(int)numLightIndex.Value - 1];
            selectedCoordinate.Selected = !selectedCoordinate.Selected;
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Rescales the nodes to the new picture box size by round-tripping through an undo
        /// snapshot, which is stored in canvas units.
        /// </summary>
        private void frmEditLayout_Resize(object sender, EventArgs e)
        {
            if (_previewLedCoordsLength == 0) return; // Mono autoscales (resizes) the form inside InitializeComponent, before the layout is loaded
            // Saved with the old _scaling, so it holds canvas units; doNotSuggestCommit keeps
            // _committed as it was.
            AppendUndoRecord(true);
            _scaling = Math.Min(pbLayoutPreview.Width / 320.0f, pbLayoutPreview.Height / 240.0f);
            // Reloads that snapshot times the new _scaling; UndoEdit also steps undoIndex back one
            // slot when that slot holds a snapshot.
            UndoEdit();
            pbLayoutPreview.Invalidate();
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            Import(sender, e, false);
        }

        /// <summary>
        /// Loads positions from a file. xmodel custom models are parsed cell by cell into canvas
        /// units and may be shifted by an offset; mbak lines are deserialized as whole layouts.
        /// Importing at the selection allows only xmodel files.
        /// </summary>
        private void Import(object sender, EventArgs e, bool useStartingNode)
        {
            // The mbak filter is offered only for a normal import; importing at the selection
            // always goes through the xmodel path.
            dlgLoadFile.DefaultExt = ".xmodel";
            if (useStartingNode)
            {
                dlgLoadFile.Filter = "xlight models|*.xmodel";
            }
            else
            {
                dlgLoadFile.Filter = "xlight models|*.xmodel|twinkly models|*.mbak";
            }
            DialogResult ret = dlgLoadFile.ShowDialog();
            if (ret == DialogResult.OK)
            {
                List<MappedCoordinate> loadedCoordinates = new List<MappedCoordinate>();
                if (dlgLoadFile.FileName.ToLower().EndsWith("xmodel"))
                {
                    // With no resolver, external resources referenced by the file are not fetched.
                    XmlDocument doc = new XmlDocument() { XmlResolver = null };
                    try
                    {
                        doc.Load(dlgLoadFile.FileName);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Error:  File import failed.  Not an xml file?  File locked?");
                        return;
                    }

                    // Attributes are read from the node after the document's first child, which in
                    // a file starting with an XML declaration is the root element.
                    XmlAttributeCollection attribs = doc.FirstChild.NextSibling.Attributes;
                    var custom = attribs["CustomModel"];

                    if (custom == null)
                    {
                        MessageBox.Show("Error:  Import only works with custom models. CustomModel xml attribute not detected.");
                        return;
                    }
                    // CustomModel holds layers split by '|', rows by ';' and cells by ','; a
                    // non-blank cell holds a 1-based node number, its column gives X and its row
                    // gives Y.
                    string customModelData = custom.InnerText.Replace("\n", "");

                    // parm1 is the column count and parm2 the row count; they set the scale below.
                    int totalX = Convert.ToInt16(attribs["parm1"].Value);
                    int totalY = Convert.ToInt16(attribs["parm2"].Value);
                    int depthZ = 1;
                    // Depth is optional; when it is missing or unreadable the model counts as one
                    // layer deep.
                    try
                    {
                        depthZ = Convert.ToInt16(attribs["Depth"].Value);
                    }
                    catch { }

                    // importedCount ends as the highest node number in the model.
                    int importedCount = 0;
                    int lowestId = 50000;
                    string[] layers = customModelData.Split('|');
                    for (int i = 0; i < layers.Length; i++)
                    {
                        int currentlayerZindex = 0;
                        // A single layer gets Z 1; several layers are spread over 320 units.
                        // Example: 4 layers give spacing 80 and Z 0, 80, 160, 240.
                        if (layers.Length == 1)
                        {
                            currentlayerZindex = 1;
                        }
                        else
                        {
                            int layerSpacing = 320 / layers.Length;
                            currentlayerZindex = i * layerSpacing;
                        }
                        // Jagged array: layer[row][column].
                        string[][] layer = layers[i].Split(';').Select(x => x.Split(',')).ToArray();

                        // Blank cells count as 0 for the maximum and 50000 for the minimum, so an
                        // all-blank layer yields 0 and 50000 and is skipped below.
                        int localTop = layer.Select(x => x.Select(y => int.Parse((string.IsNullOrWhiteSpace(y)) ? "0" : y)).Max()).Max();
                        int localBottom = layer.Select(x => x.Select(y => int.Parse((string.IsNullOrWhiteSpace(y)) ? "50000" : y)).Min()).Min();


                        importedCount = Math.Max(importedCount, localTop);
                        lowestId = Math.Min(lowestId, localBottom);

                        // Skips layers with no node numbers.
                        if (localTop == 0 && localBottom == 50000)
                            continue;

                        // One scale for both axes keeps the model's shape: a 40 by 20 grid gives
                        // min(8, 12) = 8, so column 10 lands at X 80.
                        float scaleX = 320.0f / totalX;
                        float scaleY = 240.0f / totalY;
                        float uniformScale = Math.Min(scaleX, scaleY);

                        string checkString = null;
                        for (int j = 0; j < layer.Length; j++)
                        {
                            for (int k = 0; k < layer[j].Length; k++)
                            {
                                checkString = layer[j][k];
                                if (!string.IsNullOrWhiteSpace(checkString))
                                {
                                    // Node numbers become string indexes: with FirstLedID 0, node
                                    // 1 becomes Index 0. Numbers outside the string are dropped,
                                    // though they still counted toward importedCount.
                                    int checkInt = int.Parse(checkString) + _ledString.FirstLedID;
                                    if (checkInt > _ledString.FirstLedID && checkInt <= _ledString.FirstLedID + _ledString.Length)
                                    {
                                        loadedCoordinates.Add(new MappedCoordinate()
                                        {
                                            Index = checkInt - 1,
                                            X = (int)(k * uniformScale),
                                            Y = (int)(j * uniformScale),
                                            Z = currentlayerZindex
                                        });
                                    }
                                }
                            }
                        }

                    }
                    // Sorted by Index for the checks and the copy below.
                    loadedCoordinates = loadedCoordinates.OrderBy(x => x.Index).ToList();
                    int desiredOffset = 0;
                    // Room left for an offset. Example: a 250-LED string and a 200-node model
                    // allow offsets 0 to 50.
                    int maximumStartingOffset = _ledString.Length - importedCount;
                    // A smaller model may be placed at an offset; a larger one is refused.
                    if (importedCount != _ledString.Length)
                    {
                        Program.GetUserAttention(Handle);
                        if (_ledString.Length > importedCount)
                        {
                            if (useStartingNode)
                            {
                                // Offset from the current light: with FirstLedID 0 and light 21
                                // the model starts at index 20.
                                desiredOffset = (int)(numLightIndex.Value - 1) - _ledString.FirstLedID;
                                if(desiredOffset > maximumStartingOffset)
                                {
                                    MessageBox.Show($"For the selected model, the largest allowed starting index is {maximumStartingOffset+1}", "Import Error");
                                    return;
                                }
                            }
                            else
                            {
                                var offsetAnswer = MessageBox.Show("The xmodel pixel count is smaller than the string length.  Do you wish to import it at an offset location?", "Node size smaller than expected.", MessageBoxButtons.YesNoCancel);
                                if (offsetAnswer == DialogResult.Cancel)
                                {
                                    return;
                                }

                                if (offsetAnswer == DialogResult.Yes)
                                {
                                    // An empty answer, which the VB InputBox returns on cancel,
                                    // keeps offset 0.
                                    var userInput = Interaction.InputBox($"Please enter starting light index. Allowed range is 0-{maximumStartingOffset}.", "Enter input offset", "0", 0, 0);
                                    if(userInput != "")
                                    {
                                        bool parseOk = int.TryParse(userInput, out desiredOffset);
                                        if (!parseOk || desiredOffset > maximumStartingOffset || desiredOffset < 0)
                                        {
                                            MessageBox.Show("Invalid number entered.  Import cancelled.", "Error");
                                            return;
                                        }
                                    }

                                }
                            }

                        }
                        else
                        {
                            MessageBox.Show("Import failed.  Number of expected nodes was " + _ledString.Length + " but the model contains " + importedCount + " nodes.");
                            return;
                        }
                    }

                    // Two cells with the same node number would put one LED in two places, so the
                    // import stops.
                    if (loadedCoordinates.GroupBy(x => x.Index).Any(g => g.Count() > 1))
                    {
                        Program.GetUserAttention(Handle);
                        MessageBox.Show("Import failed.  Malformed model.  It contains duplicate node numbers.");
                        return;
                    }
                    // The lowest node must map to FirstLedID, that is the model must start at node
                    // 1, and no node may pass the string's end.
                    if (loadedCoordinates.Max(x => x.Index) > (_ledString.FirstLedID + _ledString.Length - 1) || loadedCoordinates.Min(x => x.Index) != _ledString.FirstLedID)
                    {
                        Program.GetUserAttention(Handle);
                        MessageBox.Show("Import failed.  Malformed model.  Verify your sequence starts at 1 and doesn't skip any numbers.");
                        return;
                    }
                    // Shifts the model up the string by the chosen offset.
                    if (desiredOffset != 0)
                    {
                        foreach (var mapped in loadedCoordinates)
                        {
                            mapped.Index += desiredOffset;
                        }
                    }

                    // Depth above one marks the layout as 3d, otherwise 2d.
                    if(depthZ > 1)
                    { 
                        _singleStringInfo.Layout.Source = "3d";
                    }
                    else
                    { 
                        _singleStringInfo.Layout.Source = "2d";
                    }

                    // Clears the selection so that only imported nodes end up selected.
                    for (int i = 0; i < _previewLedCoordsLength; i++)
                    {
                        _previewLedCoords[i].Selected = false;
                    }

                    // Copies each imported position onto the node with the same Index and selects
                    // it; nodes not in the model keep their position.
                    foreach (var mapped in loadedCoordinates)
                    {
                        for (int i = 0; i < _previewLedCoordsLength; i++)
                        {
                            if (mapped.Index == _previewLedCoords[i].Index)
                            {
                                _previewLedCoords[i].Selected = true;
                                _previewLedCoords[i].X = mapped.X;
                                _previewLedCoords[i].Y = mapped.Y;
                                _previewLedCoords[i].Z = mapped.Z;
                            }
                        }
                    }
                    AppendUndoRecord();
                    pbLayoutPreview.Invalidate();
                }
                else if (dlgLoadFile.FileName.ToLower().EndsWith("mbak") || dlgLoadFile.FileName.ToLower().EndsWith("json"))
                {
                    // mbak files are read line by line; each non-empty line is one serialized
                    // Layout.
                    using (StreamReader sr = File.OpenText(dlgLoadFile.FileName))
                    {
                        string s;
                        do
                        {
                            // ReadLine returns null at the end of the file, which ends the
                            // do-while loop.
                            s = sr.ReadLine();
                            if (!string.IsNullOrWhiteSpace(s))
                            {
                                // The editor's aspect ratios are reloaded from the current layout,
                                // not from the file.
                                Layout layout = Newtonsoft.Json.JsonConvert.DeserializeObject<Layout>(s);
                                _aspectRatioXY = float.Parse(_singleStringInfo.Layout.AspectXY);
                                _aspectRatioXZ = float.Parse(_singleStringInfo.Layout.AspectXZ);
                                layout.ComputeMappedCoordinates(true);
                                // Coordinates are added only when the check finds no entry already
                                // present under the tested Index.
                                foreach (var mapped in layout.GetMappedCoordinates())
                                {
                                    if (!loadedCoordinates.Where(m => m.Index == mapped.Index + _ledString.FirstLedID).Any())
                                    {
                                        loadedCoordinates.Add(new MappedCoordinate()
                                        { 
                                            Index = mapped.Index,
                                            X = mapped.X,
                                            Y = mapped.Y,
                                            Z = mapped.Z
                                        });
                                    }
                                }
                                // Replaces the whole node list with the loaded coordinates
                                // converted to pixels, then selects every node.
                                setPreviewLedCoords(GetLayoutCoordinatesForEditor(loadedCoordinates));
                                foreach (var newLayoutCoordinate in _previewLedCoords)
                                {
                                    newLayoutCoordinate.Selected = true;
                                }
                                AppendUndoRecord();
                                pbLayoutPreview.Invalidate();
                            }
                        } while (s != null);
                    }
                }

            }
        }

        /// <summary>
        /// Rotates the affected nodes in the X-Z plane, about the center of their bounding box, by
        /// degree degrees. Example at 90 degrees with X and Z spans 0 to 100: point (100, 50)
        /// becomes (50, 100).
        /// </summary>
        private void RotatePointsH(int degree)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            // The affected set is the selection, or every node when none is selected, so it is
            // never empty; the sort order has no effect on the result.
            EditCoordinate[] allPoints = _previewLedCoords.Where(x => x.Selected || !someSelected).OrderBy(x => x.Y).ToArray();
            double t = degree * (Math.PI / 180);
            float cos = (float)Math.Cos(t);
            float sin = (float)Math.Sin(t);

            float minx = allPoints.Select(x => x.X).Min();
            float maxx = allPoints.Select(x => x.X).Max();

            float minz = allPoints.Select(x => x.Z).Min();
            float maxz = allPoints.Select(x => x.Z).Max();

            // Moves each point to the box's corner, rotates about the box's half-span, then moves
            // it back.
            foreach (var point in allPoints)
            {
                point.X -= minx;
                point.Z -= minz;
                float x = cos * (point.X - (maxx - minx) / 2) - sin * (point.Z - (maxz - minz) / 2) + (maxx - minx) / 2;
                float z = sin * (point.X - (maxx - minx) / 2) + cos * (point.Z - (maxz - minz) / 2) + (maxz - minz) / 2;

                point.Z = z;
                point.X = x;
                point.X += minx;
                point.Z += minz;
            }
        }

        /// <summary>
        /// Same rotation as RotatePointsH but in the Y-Z plane, tipping the nodes up or down.
        /// </summary>
        private void RotatePointsV(int degree)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] allPoints = _previewLedCoords.Where(x => x.Selected || !someSelected).OrderBy(x => x.Y).ToArray();
            double t = degree * (Math.PI / 180);
            float cos = (float)Math.Cos(t);
            float sin = (float)Math.Sin(t);

            float miny = allPoints.Select(x => x.Y).Min();
            float maxy = allPoints.Select(x => x.Y).Max();

            float minz = allPoints.Select(x => x.Z).Min();
            float maxz = allPoints.Select(x => x.Z).Max();

            foreach (var point in allPoints)
            {
                point.Y -= miny;
                point.Z -= minz;
                float y = cos * (point.Y - (maxy - miny) / 2) - sin * (point.Z - (maxz - minz) / 2) + (maxy - miny) / 2;
                float z = sin * (point.Y - (maxy - miny) / 2) + cos * (point.Z - (maxz - minz) / 2) + (maxz - minz) / 2;
                point.Z = z;
                point.Y = y;
                point.Y += miny;
                point.Z += minz;
            }
        }

        /// <summary>
        /// Rotates the affected nodes in the X-Y plane about the center of their bounding box.
        /// </summary>
        private void RotatePointsC(int degree)
        {
            // The sign flip makes a positive argument turn clockwise on screen, where Y grows
            // downward: point (1, 0) relative to the center moves to (cos, sin), which is below.
            degree *= -1;
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] allPoints = _previewLedCoords.Where(x => x.Selected || !someSelected).OrderBy(x => x.Y).ToArray();
            double t = degree * (Math.PI / 180);
            float cos = (float)Math.Cos(t);
            float sin = (float)Math.Sin(t);

            float miny = allPoints.Select(x => x.Y).Min();
            float maxy = allPoints.Select(x => x.Y).Max();

            float minx = allPoints.Select(x => x.X).Min();
            float maxx = allPoints.Select(x => x.X).Max();

            foreach (var point in allPoints)
            {
                point.Y -= miny;
                point.X -= minx;
                float y = cos * (point.Y - (maxy - miny) / 2) - sin * (point.X - (maxx - minx) / 2) + (maxy - miny) / 2;
                float x = sin * (point.Y - (maxy - miny) / 2) + cos * (point.X - (maxx - minx) / 2) + (maxx - minx) / 2;
                point.X = x;
                point.Y = y;
                point.Y += miny;
                point.X += minx;
            }
        }

        /// <summary>
        /// Scales the affected nodes' X by adjust about the center of their X span. Example: X 100
        /// to 200 with 1.1 first becomes 110 to 220, then shifts back by 15 to 95 to 205, keeping
        /// the center at 150.
        /// </summary>
        private void ScalePointsH(float adjust)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] allPoints = _previewLedCoords.Where(x => x.Selected || !someSelected).OrderBy(x => x.Y).ToArray();

            float originalMinx = allPoints.Select(x => x.X).Min();
            float originalMaxx = allPoints.Select(x => x.X).Max();
            float originalXDistance = originalMaxx - originalMinx;
            // Scaling multiplies from the origin, so the next loop shifts the nodes back.
            foreach (var point in allPoints)
            {
                point.X *= adjust;
            }

            // The shift undoes the move of the left edge plus half the growth, so the span's
            // center stays put.
            float minx = allPoints.Select(x => x.X).Min();
            float maxx = allPoints.Select(x => x.X).Max();
            float xDistance = maxx - minx;
            float difference = xDistance - originalXDistance;
            float shift = difference / 2.0f;
            foreach (var point in allPoints)
            {
                point.X -= (minx - originalMinx) + shift;
            }
        }

        /// <summary>
        /// Same as ScalePointsH for Y.
        /// </summary>
        private void ScalePointsV(float adjust)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] allPoints = _previewLedCoords.Where(x => x.Selected || !someSelected).OrderBy(x => x.Y).ToArray();

            float originalMiny = allPoints.Select(x => x.Y).Min();
            float originalMaxy = allPoints.Select(x => x.Y).Max();
            float originalYDistance = originalMaxy - originalMiny;
            foreach (var point in allPoints)
            {
                point.Y *= adjust;
            }


            float miny = allPoints.Select(x => x.Y).Min();
            float maxy = allPoints.Select(x => x.Y).Max();
            float yDistance = maxy - miny;
            float difference = yDistance - originalYDistance;
            float shift = difference / 2.0f;
            foreach (var point in allPoints)
            {
                point.Y -= (miny - originalMiny) + shift;
            }


        }

        /// <summary>
        /// Opens the export dialog modally for this tree node.
        /// </summary>
        private void btnExportModel_Click(object sender, EventArgs e)
        {
            var frm = new frmExport(_myTreeNode, _selectedNodeText);
            frm.ShowDialog();
        }

        /// <summary>
        /// The "Vertical" align: gives every affected node the current light's X, truncated to a
        /// whole pixel, lining them up in a column.
        /// </summary>
        private void btnAlignY_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            int align = (int)_previewLedCoords[(int)numLightIndex.Value - 1].X;
            for (int i = 0; i < _previewLedCoordsLength; i++)
            {
                if (_previewLedCoords[i].Selected || !someSelected)
                {
                    _previewLedCoords[i].X = align;
                }
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Spreads the affected nodes evenly between their smallest and largest X, keeping their
        /// left-to-right order. Example: five nodes from 0 to 100 end at 0, 25, 50, 75 and 100.
        /// </summary>
        private void btnSpaceX_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] selected = _previewLedCoords.Where(x => x.Selected || !someSelected).OrderBy(x => x.X).ToArray();
            var start = selected.Select(x => x.X).Min();
            var end = selected.Select(x => x.X).Max();
            // Number of gaps; with a single node the loop below does not run.
            var count = selected.Count()-1;
            var diff = end - start;
            var space = diff / count;
            for (int i = 1; i < selected.Count(); i++)
            {
                selected[i].X = start + (int)(space * i);
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// The "Horizontal" align: gives every affected node the current light's Y, lining them up
        /// in a row.
        /// </summary>
        private void btnAlignX_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            int align = (int)_previewLedCoords[(int)numLightIndex.Value - 1].Y;
            for (int i = 0; i < _previewLedCoordsLength; i++)
            {
                if (_previewLedCoords[i].Selected || !someSelected)
                {
                    _previewLedCoords[i].Y = align;
                }
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Same as btnSpaceX_Click for Y, keeping top-to-bottom order.
        /// </summary>
        private void btnSpaceY_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] selected = _previewLedCoords.Where(x => x.Selected || !someSelected).OrderBy(x => x.Y).ToArray();
            var start = selected.Select(x => x.Y).Min();
            var end = selected.Select(x => x.Y).Max();
            var count = selected.Count()-1;
            var diff = end - start;
            float space = diff / count;
            for (int i = 1; i < selected.Count(); i++)
            {
                selected[i].Y = start + (int)(space * i);
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Same as btnCenterY_Click across the width: left-aligns the affected nodes, then shifts
        /// them right by half the free width.
        /// </summary>
        private void btnCenterX_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            int min = (int)(_previewLedCoords.Where(x => x.Selected || !someSelected).Select(x => x.X).Min());
            int max = (int)(_previewLedCoords.Where(x => x.Selected || !someSelected).Select(x => x.X).Max());
            // Usable width minus one node square and one pixel.
            int controlWidth = _usablePictureBoxBoundary.Width - (int)(_indicatorSize * _scaling)-1;
            int originalWidth = max - min;
            LeftAlign();
            for (int i = 0; i < _previewLedCoordsLength; i++)
            {
                if (_previewLedCoords[i].Selected || !someSelected)
                {
                    _previewLedCoords[i].X += (controlWidth - originalWidth) / 2;
                }
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Loads the snapshot at undoIndex, rescales it to pixels with the current _scaling and
        /// makes it the node list, then points undoIndex at the previous slot.
        /// </summary>
        private void UndoEdit()
        {
            int aheadIndex = undoIndex;
            // An empty slot means no snapshot has been recorded there, and nothing is loaded.
            if (undoArray[aheadIndex] != null)
            {
                var previewLedCoords = JsonConvert.DeserializeObject<List<EditCoordinate>>(undoArray[aheadIndex]);
                foreach(var coord in previewLedCoords)
                {
                    coord.X *= _scaling;
                    coord.Y *= _scaling;
                    coord.Z *= _scaling;
                }
                setPreviewLedCoords(previewLedCoords);
                // Steps back with wraparound, from slot 0 to slot 7999; the index moves only when
                // that slot holds a snapshot, so it stops at the oldest one.
                aheadIndex--;
                if (aheadIndex < 0)
                {
                    aheadIndex = undoArray.Length - 1;
                }
                if (undoArray[aheadIndex] != null)
                {
                    undoIndex = aheadIndex;
                }
            }
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Mirror of UndoEdit: loads the snapshot at undoIndex, then steps forward with wraparound
        /// from 7999 to 0 when that slot holds a snapshot.
        /// </summary>
        private void RedoEdit()
        {
            int aheadIndex = undoIndex;
            if (undoArray[aheadIndex] != null)
            {
                var previewLedCoords = JsonConvert.DeserializeObject<List<EditCoordinate>>(undoArray[aheadIndex]);
                foreach (var coord in previewLedCoords)
                {
                    coord.X *= _scaling;
                    coord.Y *= _scaling;
                    coord.Z *= _scaling;
                }
                setPreviewLedCoords(previewLedCoords);
                aheadIndex++;
                if (aheadIndex > (undoArray.Length - 1))
                {
                    aheadIndex = 0;
                }
                if (undoArray[aheadIndex] != null)
                {
                    undoIndex = aheadIndex;
                }
            }
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Records the current node list as a new undo snapshot, marks the layout uncommitted
        /// unless doNotSuggestCommit is set, and by default shows the selection as a range string
        /// in the submodel combo.
        /// </summary>
        private void AppendUndoRecord(bool doNotSuggestCommit = false, bool updateCbSubmodels = true)
        {

            var s = getSelectedRange();
            if (updateCbSubmodels)
            {
                // When the text changes this raises cbSubModels_TextChanged, which reapplies the
                // same range through SelectManualRange; that nested call passes updateCbSubmodels
                // false, so the chain stops there.
                cbSubModels.Text = getSelectedRange();
            }

            // Nothing to record before a layout has been loaded.
            if (_previewLedCoordsLength==0)
            {
                return;
            }
            if (!doNotSuggestCommit)
            {
                _committed = false;
            }

            // The next slot wraps from 7999 to 0, overwriting the oldest snapshot.
            int destinationIndex = undoIndex + 1;
            if (destinationIndex > (undoArray.Length - 1))
            {
                destinationIndex = 0;
            }
            // Positions are divided by _scaling so snapshots stay valid after a resize.
            List<EditCoordinate> toCommit = new List<EditCoordinate>();
            toCommit.AddRange(_previewLedCoords.Select(x => new EditCoordinate()
            {
                X = x.X / _scaling,
                Y = x.Y / _scaling,
                Z = x.Z / _scaling, 
                Index = x.Index,
                Selected = x.Selected,
                Visible = x.Visible
            }).ToList());
            var currentSave = JsonConvert.SerializeObject(toCommit);
            // A snapshot equal to the current slot is not stored, so repeated calls without
            // changes do not fill the ring.
            if (undoArray[undoIndex] != currentSave)
            {
                undoArray[destinationIndex] = currentSave;
                undoIndex = destinationIndex;
            }
        }

        /// <summary>
        /// KeyPreview is on, so these shortcuts work whichever control has focus. The modifier test
        /// is exact: Ctrl+Z undoes and Ctrl+Shift+Z redoes.
        /// </summary>
        private void frmEditLayout_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.Z)
            {
                UndoEdit();
            }
            else if (e.KeyCode == Keys.Z && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                RedoEdit();
            }

        }

        /// <summary>
        /// Flips the current light's selection and then gives that new state to every node.
        /// Example: when the current light is unselected, all nodes become selected.
        /// </summary>
        private void btnToggleAll_Click(object sender, EventArgs e)
        {
            var selectedCoordinate = _previewLedCoords[(int)numLightIndex.Value - 1];
            // The assignment's value is the new state of the current light.
            var newSelectedState = selectedCoordinate.Selected = !selectedCoordinate.Selected;
            foreach (EditCoordinate coordinate in _previewLedCoords)
            {
                coordinate.Selected = newSelectedState;
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Gives every affected node the current light's Z, truncated to a whole unit.
        /// </summary>
        private void btnAlignZ_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            int align = (int)_previewLedCoords[(int)numLightIndex.Value - 1].Z;
            for (int i = 0; i < _previewLedCoordsLength; i++)
            {
                if (_previewLedCoords[i].Selected || !someSelected)
                {
                    _previewLedCoords[i].Z = align;
                }
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Same as btnCenterX_Click along Z, using the canvas width as the depth extent.
        /// </summary>
        private void btnCenterZ_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            int min = (int)(_previewLedCoords.Where(x => x.Selected || !someSelected).Select(x => x.Z).Min());
            int max = (int)(_previewLedCoords.Where(x => x.Selected || !someSelected).Select(x => x.Z).Max());
            // Depth uses the width, the same 320-unit extent over which Import spreads layers.
            int controlWidth = _usablePictureBoxBoundary.Width - (int)(_indicatorSize * _scaling) - 1;
            int originalWidth = max - min;
            FrontAlign();
            for (int i = 0; i < _previewLedCoordsLength; i++)
            {
                if (_previewLedCoords[i].Selected || !someSelected)
                {
                    _previewLedCoords[i].Z += (controlWidth - originalWidth) / 2;
                }
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Same as btnSpaceX_Click along Z, keeping front-to-back order.
        /// </summary>
        private void btnSpaceZ_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] selected = _previewLedCoords.Where(x => x.Selected || !someSelected).OrderBy(x => x.Z).ToArray();
            var start = selected.Select(x => x.Z).Min();
            var end = selected.Select(x => x.Z).Max();
            var count = selected.Count() - 1;
            var diff = end - start;
            float space = diff / count;
            for (int i = 1; i < selected.Count(); i++)
            {
                selected[i].Z = start + (int)(space * i);
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Stops the timer and restores device modes before anything else, then offers to commit
        /// pending edits.
        /// </summary>
        private void frmEditLayout_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Async void and not awaited, so the mode changes carry on while the form closes.
            EndAndCleanUpTimer();
            if (_committed == false)
            {
                DialogResult ret = MessageBox.Show("Edits were made since the last commit.  Do you wish to commit them?", "Warning", MessageBoxButtons.YesNo);
                if (ret == DialogResult.Yes)
                {
                    // btnCommitChanges_Click sets _committed to true, so the Close that follows
                    // does not ask again.
                    this.btnCommitChanges.PerformClick();
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Public switch for live output; changing Checked runs chkLiveOutput_ToggleStateChanged.
        /// </summary>
        public void EnableLiveOutput(bool enableLiveOutput)
        {
            chkLiveOutput.Checked = enableLiveOutput;
        }

        /// <summary>
        /// On: enters live output mode, lets TimerFunc stream, then validates authorization and
        /// puts the string, or every member of its sync group, into rt mode. Off: leaves live
        /// output mode and stops streaming.
        /// </summary>
        private async void chkLiveOutput_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (args.ToggleState == Telerik.WinControls.Enumerations.ToggleState.On)
            {
                // _previewToString is set before the awaits below, so TimerFunc can begin
                // streaming while the mode changes are still running.
                Program.SetLiveOutputMode(true);

                _previewToString = true;
                // Every member of the sync group is switched, so the blank frames TimerFunc sends
                // to the other members are shown.
                if (_singleStringInfo?.LedMovieConfig?.Sync?.InAGroup() == true)
                {
                    var groupedStrings = AllStrings.stringInfo.Where(x => (x.Value?.LedMovieConfig?.Sync?.GetGroupKey() ?? "") == _singleStringInfo.LedMovieConfig.Sync.GetGroupKey()).Select(x => x.Value)
                        .ToArray();

                    await AllStrings.ValidateAndRepairOauth(false, groupedStrings);
                    foreach (var groupedString in groupedStrings)
                    {
                        await groupedString.SetMode("rt", true);
                    }
                }
                else
                {
                    await AllStrings.ValidateAndRepairOauth(false, _singleStringInfo);
                    await _singleStringInfo.SetMode("rt", true);
                }
            }
            else
            {
                // The devices stay in their current mode here; EndAndCleanUpTimer restores modes
                // when the form closes.
                Program.SetLiveOutputMode(false);
                _previewToString = false;
            }


        }

        /// <summary>
        /// Stops the timer first so no more frames are sent, then puts each affected string back
        /// into its fallback mode.
        /// </summary>
        private async void EndAndCleanUpTimer()
        {
            // Stopping first keeps TimerFunc from re-enabling streaming after live output mode is
            // turned off.
            timer.Stop();
            Program.SetLiveOutputMode(false);
            // The setting "Previous" restores each string's own DefaultMode; any other value is
            // used as the mode name for all.
            var defaultMode = DBFunctions.SettingValues.DefaultFallbackMode;
            if(_singleStringInfo?.LedMovieConfig?.Sync?.InAGroup() == true)
            {
                var groupedStrings = AllStrings.stringInfo.Where(x => (x.Value?.LedMovieConfig?.Sync?.GetGroupKey() ?? "") == _singleStringInfo.LedMovieConfig.Sync.GetGroupKey()).Select(x => x.Value)
                    .ToList();
                foreach (var groupedString in groupedStrings)
                {
                    // In a sync group every member gets the fallback mode, matching the members
                    // switched to rt on enable.
                    await groupedString.SetMode(defaultMode=="Previous"?groupedString.DefaultMode: defaultMode, true); 
                }
            }
            else
            {
                if(defaultMode == "Previous")
                {
                    await _singleStringInfo.SetMode(_singleStringInfo.DefaultMode, true);
                }
                else
                {
                    await _singleStringInfo.SetMode(defaultMode, true);
                }
            }
        }

        /// <summary>
        /// Needs exactly two selected nodes; it selects the nodes between them by index and spaces
        /// all of them evenly on the straight line from the first to the second.
        /// </summary>
        private void btnAlignBetweenSelections_Click(object sender, EventArgs e)
        {
            var selected = _previewLedCoords.Where(x => x.Selected == true).ToArray();
            if (selected.Length != 2)
            {
                MessageBox.Show("This command will select and align all nodes between two selected nodes.  Please make sure you have two selected and try again.", "Tool Error");
                return;
            }

            // Where keeps list order, so selected[0] is the earlier node; positions from its Index
            // up to just before the second one are selected, and the second one already is.
            for(int i = selected[0].Index; i < selected[1].Index; i++)
            {
                _previewLedCoords[i].Selected = true;
            }

            // Sorted by Index so the spacing follows the string's order.
            var allSelected = _previewLedCoords.Where(x => x.Selected == true).OrderBy(x => x.Index).ToArray();
           
            var startx = selected[0].X;
            var endx = selected[1].X;

            var starty = selected[0].Y;
            var endy = selected[1].Y;

            var count = allSelected.Count() - 1;

            var diffx = endx - startx;
            var diffy = endy - starty;

            float spacex = diffx / count;
            float spacey = diffy / count;
            // Example: node 10 at (0, 0) and node 14 at (100, 40) give 4 gaps of (25, 10), so
            // nodes 11, 12 and 13 land at (25, 10), (50, 20) and (75, 30).
            for (int i = 1; i < allSelected.Count(); i++)
            {
                allSelected[i].X = startx + (int)(spacex * i);
                allSelected[i].Y = starty + (int)(spacey * i);
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Import that places a smaller xmodel starting at the current light instead of asking for
        /// an offset.
        /// </summary>
        private void btnImportAtSelection_Click(object sender, EventArgs e)
        {
            Import(sender, e, true);
        }

        /// <summary>
        /// Press starts the held action: lastClick resets the speed-up and the flag makes TimerFunc
        /// apply it each tick until release.
        /// </summary>
        private void btnRotateUp_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            rotateUpPressed = true;
        }

        /// <summary>
        /// Release stops the action and records the result as one undo step that marks the layout
        /// uncommitted.
        /// </summary>
        private void btnRotateUp_MouseUp(object sender, MouseEventArgs e)
        {
            rotateUpPressed = false;
            AppendUndoRecord();
        }

        private void btnRotateDown_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            rotateDownPressed = true;
        }

        private void btnRotateDown_MouseUp(object sender, MouseEventArgs e)
        {
            rotateDownPressed = false;
            AppendUndoRecord();
        }

        private void btnRotateLeft_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            rotateLeftPressed = true;
        }

        private void btnRotateLeft_MouseUp(object sender, MouseEventArgs e)
        {
            rotateLeftPressed = false;
            AppendUndoRecord();
        }

        private void btnRotateRight_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            rotateRightPressed = true;
        }

        private void btnRotateRight_MouseUp(object sender, MouseEventArgs e)
        {
            rotateRightPressed = false;
            AppendUndoRecord();
        }

        /// <summary>
        /// The in-plane rotation buttons also record on press, so the state before rotating is in
        /// the ring.
        /// </summary>
        private void btnRotateCounterclockwise_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            rotateCounterclockwisePressed = true;
            AppendUndoRecord();
        }

        private void btnRotateCounterclockwise_MouseUp(object sender, MouseEventArgs e)
        {
            rotateCounterclockwisePressed = false;
            AppendUndoRecord();
        }

        private void btnRotateClockwise_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            rotateClockwisePressed = true;
            AppendUndoRecord();
        }

        private void btnRotateClockwise_MouseUp(object sender, MouseEventArgs e)
        {
            rotateClockwisePressed = false;
            AppendUndoRecord();
        }

        private void btnEnlargeV_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            expandVPressed = true;
        }

        private void btnEnlargeV_MouseUp(object sender, MouseEventArgs e)
        {
            expandVPressed = false;
            AppendUndoRecord();
        }

        private void btnShrinkV_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            shrinkVPressed = true;
        }

        private void btnShrinkV_MouseUp(object sender, MouseEventArgs e)
        {
            shrinkVPressed = false;
            AppendUndoRecord();
        }

        private void btnShrinkH_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            shrinkHPressed = true;
        }

        private void btnShrinkH_MouseUp(object sender, MouseEventArgs e)
        {
            shrinkHPressed = false;
            AppendUndoRecord();
        }

        private void btnEnlargeH_MouseDown(object sender, MouseEventArgs e)
        {
            lastClick = DateTime.Now;
            expandHPressed = true;
        }

        private void btnEnlargeH_MouseUp(object sender, MouseEventArgs e)
        {
            expandHPressed = false;
            AppendUndoRecord();
        }

        /// <summary>
        /// Mirrors the affected nodes left to right within their own X span: x becomes max - x +
        /// min. Example: span 10 to 90 sends 30 to 70.
        /// </summary>
        private void btnFlipX_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] selected = _previewLedCoords.Where(x => x.Selected == true || !someSelected).ToArray();
            var startx = selected.Select(x => x.X).Min();
            var endx = selected.Select(x => x.X).Max();
            for (int i = 0; i < selected.Count(); i++)
            {
                // Ends stay in place: the minimum goes to the maximum and back, so the span is
                // unchanged.
                selected[i].X = endx - selected[i].X + startx;
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Same as btnFlipX_Click for Y, turning the affected nodes upside down within their span.
        /// </summary>
        private void btnFlipY_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] selected = _previewLedCoords.Where(x => x.Selected || !someSelected).ToArray();
            var minY = selected.Select(x => x.Y).Min();
            var maxY = selected.Select(x => x.Y).Max();
            for (int i = 0; i < selected.Count(); i++)
            {
                selected[i].Y = maxY - selected[i].Y + minY;
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Same as btnFlipX_Click for Z, swapping front and back within their span.
        /// </summary>
        private void btnFlipZ_Click(object sender, EventArgs e)
        {
            var someSelected = _previewLedCoords.Where(x => x.Selected).Any();
            EditCoordinate[] selected = _previewLedCoords.Where(x => x.Selected || !someSelected).ToArray();
            var minZ = selected.Select(x => x.Z).Min();
            var maxZ = selected.Select(x => x.Z).Max();
            for (int i = 0; i < selected.Count(); i++)
            {
                selected[i].Z = maxZ - selected[i].Z + minZ;
            }
            AppendUndoRecord();
            pbLayoutPreview.Invalidate();
        }

        /// <summary>
        /// Painting reads the checkbox, so a repaint is all that is needed.
        /// </summary>
        private void chkGridLines_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            pbLayoutPreview.Invalidate();
        }
        /// <summary>
        /// Describes the selection as 1-based comma-separated runs. Example: positions 0, 1, 2 and
        /// 5 selected with the maximum at 9 give "1-3,6"; no selection gives an empty string.
        /// </summary>
        public string getSelectedRange()
        {
            var returnVal = "";
            int? prevStart = null;
            bool printStart = true;
            // Treats each Index between the cached bounds as a list position.
            for (var i=_minPreviewLedCoordsIndex; i <= _maxPreviewLedCoordsIndex; i++)
            {
                if (_previewLedCoords[i].Selected)
                {
                    if (prevStart == null)
                    {
                        prevStart = i;
                        printStart = true;
                        if (i == _maxPreviewLedCoordsIndex)
                        {
                            returnVal += (i + 1);
                        }
                    }
                    else 
                    {
                        if (printStart)
                        {
                            if (i == _maxPreviewLedCoordsIndex)
                            {
                                returnVal += (prevStart + 1) + "-" + (i + 1);
                            }
                        }
                    }
                }
                else
                {
                    // A run is written on its first unselected position: a start one below it is a
                    // single number, otherwise start+1 to i, where the 0-based i equals the run's
                    // last 1-based number. A run reaching the last position is written inside the
                    // selected branch instead.
                    if(prevStart != null && printStart)
                    {
                        if (prevStart + 1 == i)
                        {
                            returnVal += (prevStart + 1) + ",";
                        }
                        else
                        {
                            returnVal += (prevStart + 1) + "-" + i + ",";
                        }
                        prevStart = null;
                        printStart = false;
                    }
                }
            }
            return returnVal.TrimEnd(',');
        }

        /// <summary>
        /// Applies a range string such as "1-3,6" as the whole selection; an empty string leaves
        /// the selection alone.
        /// </summary>
        private void SelectManualRange(string range)
        {
           // Clearing first means the string replaces the selection rather than adding to it.
           if (range != "")
           {
                foreach (EditCoordinate coordinate in _previewLedCoords)
                {
                    coordinate.Selected = false;
                }
                _manualSelection = range;
                var split = _manualSelection.Split(',');
                foreach (string rangePart in split)
                {
                    // Parts that do not parse become 0 and are ignored, so a half-typed "1-" does
                    // nothing.
                    if (rangePart.Contains("-"))
                    {
                        string[] bounds = rangePart.Split('-');
                        int.TryParse(bounds[0], out var a);
                        int.TryParse(bounds[1], out var b);
                        // Bounds from 1 to count+1 pass this check, and reversed bounds are
                        // swapped: "5-2" selects 2 to 5.
                        if (b > 0 && a > 0 && b <= _previewLedCoordsLength+1 && a <= _previewLedCoordsLength+1)
                        {
                            if (b < a)
                            {
                                int t = b;
                                b = a;
                                a = t;
                            }
                            for (var i = a; i <= b; i++)
                            {
                                // The whole part is applied only when its upper bound is within
                                // the node count.
                                if (b <= _previewLedCoordsLength)
                                {
                                    _previewLedCoords[i - 1].Selected = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A single number selects one node at that 1-based position.
                        int.TryParse(rangePart, out var a);
                        if (a>0 && a <= _previewLedCoordsLength+1)
                        {
                            if (a <= _previewLedCoordsLength)
                            {
                                _previewLedCoords[a - 1].Selected = true;
                            }
                        }
                    }
                }
                // No commit prompt, and updateCbSubmodels false so the combo text is not rewritten
                // while it is the source of this change.
                AppendUndoRecord(true, false);
                pbLayoutPreview.Invalidate();
            }
        }

        /// <summary>
        /// Any text change, typed or from picking a row, is applied as the selection at once.
        /// </summary>
        private void cbSubModels_TextChanged(object sender, EventArgs e)
        {
            SelectManualRange(((RadMultiColumnComboBox)sender).Text);
        }

        /// <summary>
        /// Copies the chosen row's name into the name box so save and delete act on that submodel.
        /// </summary>
        private void cbSubModels_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbSubModels.DataSource is List<SubmodelData> submodels && cbSubModels.SelectedIndex >= 0 && cbSubModels.SelectedIndex < submodels.Count)
            {
                txtSubmodelName.Text = submodels[cbSubModels.SelectedIndex].Name;
            }
        }

        /// <summary>
        /// Saves the combo's current range under the typed name for this model, overwriting a
        /// submodel with the same name, then reloads the list.
        /// </summary>
        private void btnSaveSubmodel_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtSubmodelName.Text))
                {
                    MessageBox.Show("Submodel name cannot be left out.");
                    return;
                }
                if (string.IsNullOrEmpty(cbSubModels.Text))
                {
                    MessageBox.Show("Nothing was selected.  Submodel not saved.");
                    return;
                }
                // Submodels are keyed by name plus model name; a new record is made when none
                // matches.
                var currentSubmodel = DBFunctions.SubmodelValues.Where(x => x.SubmodelName == txtSubmodelName.Text && x.ModelName == _selectedNodeText).FirstOrDefault() ?? new SubmodelValues();
                currentSubmodel.SubmodelName = txtSubmodelName.Text;
                currentSubmodel.ModelName = _selectedNodeText;
                currentSubmodel.Selection = cbSubModels.Text;
                // Removing and re-adding keeps one record per name; for a new record the remove
                // does nothing.
                DBFunctions.SubmodelValues.Remove(currentSubmodel);
                DBFunctions.SubmodelValues.Add(currentSubmodel);
                // The whole submodel list is written at once; false is reported as an unknown
                // error.
                bool ret = DBFunctions.SaveToDisk(DBFunctions.SubmodelValues);
                if (ret == true)
                {
                    MessageBox.Show("Submodel " + txtSubmodelName.Text + " Successfully saved or overwritten.");
                    LoadSubmodelDDL();
                }
                else
                {
                    MessageBox.Show("Unknown error trying to save submodel.");
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("unknown save error.  Make sure all values are set.");
            }
        }

        /// <summary>
        /// Deletes the submodel with the typed name for this model, then saves the list and reloads
        /// the combo.
        /// </summary>
        private void btnDeleteSubmodel_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtSubmodelName.Text))
                {
                    MessageBox.Show("Submodel name cannot be left out.");
                    return;
                }
                var currentSubmodel = DBFunctions.SubmodelValues.Where(x => x.SubmodelName == txtSubmodelName.Text && x.ModelName == _selectedNodeText).FirstOrDefault();
                if (currentSubmodel == null)
                {
                    MessageBox.Show("Submodel " + txtSubmodelName.Text + " not found.");
                    return;

                }
                DBFunctions.SubmodelValues.Remove(currentSubmodel);
                bool ret = DBFunctions.SaveToDisk(DBFunctions.SubmodelValues);
                if (ret == true)
                {
                    MessageBox.Show("Submodel " + txtSubmodelName.Text + " Successfully removed.");
                    LoadSubmodelDDL();
                }
                else
                {
                    MessageBox.Show("Unknown error trying to remove submodel.");
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("unknown delete error.  Make sure all values are set.");
            }
        }

        /// <summary>
        /// Binds this model's saved submodels, sorted by name, to the combo.
        /// </summary>
        private void LoadSubmodelDDL()
        {

            // Columns are cleared before binding; the lookups below rely on binding creating Name
            // and Selection columns from SubmodelData's properties.
            cbSubModels.MultiColumnComboBoxElement.Columns.Clear();
            var submodelData = DBFunctions.SubmodelValues.Where(x=>x.ModelName==_selectedNodeText).Select(x=>new SubmodelData {Name = x.SubmodelName, Selection = x.Selection }).OrderBy(x => x.Name).ToList();
            cbSubModels.DataSource = submodelData;
            cbSubModels.Columns["Name"].Width = 150;
            cbSubModels.Columns["Selection"].Width = 500;
            // Showing Selection makes the combo text the range string, so picking a row selects
            // those nodes through cbSubModels_TextChanged.
            cbSubModels.DisplayMember = "Selection";
        }

        /// <summary>
        /// Row shape for the submodel combo; the property names must match the column names used in
        /// LoadSubmodelDDL.
        /// </summary>
        private class SubmodelData
        {
            public string Name { get; set; }
            public string Selection { get; set; }

        }

        private void numXCoord_ValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Moves the current light to the pixel position in the X/Y boxes; it is recorded without
        /// marking the layout uncommitted.
        /// </summary>
        private void btnSetSelectedPosition_Click(object sender, EventArgs e)
        {
            var selectedCoordinate = _previewLedCoords[(int)numLightIndex.Value - 1];
            if (selectedCoordinate != null)
            {
                selectedCoordinate.X = (float)numXCoord.Value;
                selectedCoordinate.Y = (float)numYCoord.Value;
            }
            AppendUndoRecord(true);
            pbLayoutPreview.Invalidate();
        }
    }

}
