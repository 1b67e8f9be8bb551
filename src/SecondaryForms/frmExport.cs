/*
 * Builds a grid-based model file for one light string, or one group, from its stored LED
 * coordinates, in whichever export format the drop-down names. The constructor resolves the
 * string's StringInfo and the LED range to export; ExportSetup then splits that range into chunks,
 * or uses it whole, and calls Export once per chunk. Export normalizes the coordinates, scales
 * them so the closest pair of lights lands about one grid cell apart, and rounds them onto integer
 * cells. Lights that collide are moved to a free neighbour or to an overflow row, and empty
 * columns and rows can be removed. The grid is then either summarized in the test box or written
 * out through a save dialog. Test runs add up the largest width, largest height and collision
 * count in fields across chunks; btnSettingsDetect_Click relies on those fields to rank control
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI.Data;

namespace Artnet2Twinkly
{
    public partial class frmExport : Telerik.WinControls.UI.RadForm
    {

        /// <summary>
        /// Tree node the dialog was opened for. Its DeviceType, MacAddress, LEDString, Parent and
        /// Name choose the data source and name the output file.
        /// </summary>
        private frmInterface.MyTreeNode _treeNode;
        /// <summary>
        /// Display name of the node. It is used to look up groups and devices, as the model name in
        /// generated files, and to match saved submodels.
        /// </summary>
        private string _nodeText;
        /// <summary>
        /// Layout and device description of the string being exported. It stays null when no match
        /// is found, and the constructor then closes the form.
        /// </summary>
        private StringInfo _singleStringInfo;
        /// <summary>
        /// True when the layout source is "3d". It enables chkForce2d and decides whether real Z
        /// values are kept.
        /// </summary>
        bool _is3d = false;

        /// <summary>
        /// Widest grid seen so far in the current test run, across chunks. ExportSetup resets it to
        /// 0.
        /// </summary>
        int _largestX = 0;
        /// <summary>
        /// Tallest grid seen so far in the current test run, across chunks.
        /// </summary>
        int _largestY = 0;

        /// <summary>
        /// 1-based LED range, such as "2001-4000", of the chunk that produced _largestX.
        /// </summary>
        string _largestXSegment = "";
        string _largestYSegment = "";
        /// <summary>
        /// Sum of the lights sent to the overflow row across all chunks of a test run.
        /// btnSettingsDetect_Click uses it as its main ranking figure.
        /// </summary>
        int _wouldntFit = 0;

        /// <summary>
        /// Full LED range this dialog exports: the node's own slice when the string was split at
        /// the top level, otherwise the whole string.
        /// </summary>
        LEDString _realLedString = new LEDString();
        /// <summary>
        /// The range Export actually reads. ExportSetup rewrites it before each Export call, either
        /// to one chunk of _realLedString or to all of it.
        /// </summary>
        LEDString _chunkedLedString = new LEDString();


        public frmExport(frmInterface.MyTreeNode node, string nodeText)
        {
            InitializeComponent();

            this._treeNode = node;
            this._nodeText = nodeText;
            // The drop-down text is compared against these EXPORT_TYPE values throughout Export,
            // so the items and the default setting must use the same strings.
            ddlExportType.Items.Add(EXPORT_TYPE.XLIGHTS);
            ddlExportType.Items.Add(EXPORT_TYPE.MAGICQ);
            ddlExportType.Items.Add(EXPORT_TYPE.WLED);
            ddlExportType.Items.Add(EXPORT_TYPE.LIGHTORAMA);
            ddlExportType.Text = DBFunctions.SettingValues.DefaultExportType;
            // Z-layer and 2d options are shown only for the XLIGHTS type, since only that format
            // writes z layers.
            ToggleControlVisibility(DBFunctions.SettingValues.DefaultExportType == EXPORT_TYPE.XLIGHTS);

            // A group node is resolved through its root object by name. Any other node is matched
            // to a device, first by MAC address and then by device name.
            if (node.DeviceType == frmInterface.DeviceType.Group)
            {
                // Then this is the whole grouping, not a model so do it that way...
                var rootObject = TwinklyObject.GetMatchingRootObjectByName(this._nodeText);
                if (rootObject != null)
                {
                    _singleStringInfo = rootObject.GetStringInfo();
                }
            }
            else
            {
                if (_treeNode.MacAddress != null)
                {
                    _singleStringInfo = AllStrings.stringInfo.Where(x => x.Value.Gestalt.MacAddress == _treeNode.MacAddress).Select(x => x.Value).FirstOrDefault();
                }
                else
                {
                    _singleStringInfo = AllStrings.stringInfo.Where(x => x.Value.Gestalt.DeviceName == _nodeText).Select(x => x.Value).FirstOrDefault();
                }
                if (_singleStringInfo == null)
                {
                    // Last fallback: ask the root object with the node's MAC address for its
                    // string info.
                    _singleStringInfo = TwinklyObject.GetMatchingRootObjectByMacAddress(node.MacAddress)?.GetStringInfo();
                }

                if (_singleStringInfo == null)
                {
                    // Without string info there is nothing to export, so the form closes and the
                    // rest of the setup is skipped.
                    this.Close();
                    return;
                }
            }

            // Set up the LEDString in this dialog based on whether it was split at the top level or not
            if (node.LEDString != null)
            {
                _realLedString.FirstLedID = node.LEDString.FirstLedID;
                _realLedString.Length = node.LEDString.Length;
            }
            else
            {
                _realLedString.FirstLedID = 0;
                // With no string info the length becomes 0, which makes the chunk loop in
                // ExportSetup do no work.
                _realLedString.Length = _singleStringInfo?.Gestalt.NumberOfLeds ?? 0;
            }

            if (_singleStringInfo != null)
            {
                _is3d = _singleStringInfo.Layout.Source == "3d";
                txtLayoutType.Text = _singleStringInfo.Layout.Source;
            }
            // Forcing 2d only means something when the layout has real depth, so the check box is
            // enabled only for 3d layouts.
            chkForce2d.Enabled = _is3d;
            chkForce2d.Checked = false;
        }

        /// <summary>
        /// Builds the file text for the LED range in _chunkedLedString. In test mode it only
        /// updates the summary fields and text box; otherwise it asks for a file name and writes
        /// the file. chunkNum is appended to the file name, and a null chunkNum adds nothing.
        /// </summary>
        private void Export(bool testModeOnly, int? chunkNum = null)
        {
            bool generatedSomething = false;
            var exportType = ddlExportType.Text;
            // Exactly one of these four flags is true when the drop-down holds a listed type.
            // Every format-specific branch below tests them.
            var xlights = exportType == EXPORT_TYPE.XLIGHTS;
            var magicq = exportType == EXPORT_TYPE.MAGICQ;
            var wled = exportType == EXPORT_TYPE.WLED;
            var lor = exportType == EXPORT_TYPE.LIGHTORAMA; // .lpeprop file

            StringBuilder sb = null;

            if (this._treeNode != null)
            {
                // On virtual strings, just return the pixels in order (it's a straight line model)
                if (this._treeNode.Parent != null && this._treeNode.Parent.Name == "Virtual")
                {
                    // Virtual strings are written as a plain matrix model, sized from the saved
                    // grid's height and width. This branch builds that XML whatever export type is
                    // selected, though the file extension still follows the selection.
                    var virtualConfig = DBFunctions.GetSavedGridInfo(this._treeNode.Name);
                    sb = new StringBuilder();
                    sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + $"<matrixmodel name=\"{System.Security.SecurityElement.Escape(this._treeNode.Name)}\" parm1=\"{virtualConfig.Height}\" parm2=\"{virtualConfig.Width}\" parm3=\"1\" DisplayAs=\"Horiz Matrix\" StringType=\"RGB Nodes\" Transparency=\"0\" PixelSize=\"2\" ModelBrightness=\"\" Antialias=\"1\" StartSide=\"T\" Dir=\"L\" StrandNames=\"\" NodeNames=\"\" AlternateNodes=\"false\" SourceVersion=\"2022.03\">" + "</matrixmodel>");
                    generatedSomething = true;
                }
                else
                {
                    // Check that the grouping actually holds strings/controllers
                    if (_singleStringInfo != null)
                    {
                        // Check supported color types
                        var stringType = "";
                        // stringType and lorColorOrder are used only in the XLIGHTS and LIGHTORAMA
                        // headers. For RGB or RGBW profiles under the other two types they stay
                        // empty.
                        var lorColorOrder = "";
                        if (_singleStringInfo.Gestalt.LedProfile == "RGB")
                        {
                            if (xlights)
                            {
                                stringType = "RGB Nodes";
                            }
                            else if (lor)
                            {
                                stringType = "RGB";
                                lorColorOrder = "RGB Order";
                            }
                        }
                        else if (_singleStringInfo.Gestalt.LedProfile == "RGBW")
                        {
                            if (xlights)
                            {
                                stringType = "4 Channel WRGB";
                            }
                            else if (lor)
                            {
                                stringType = "RGBW";
                                lorColorOrder = "WRGB order";
                            }
                        }
                        else
                        {
                            // Any profile other than RGB or RGBW falls back to plain RGB values
                            // for both header fields.
                            stringType = "RGB";
                            lorColorOrder = "RGB Order";
                        }

                        // 3d checks
                        bool export3d = _is3d;
                        // zLayers is the number of Z slices in the output. It is 1 unless real 3d
                        // is kept or advanced 2d export is on.
                        int zLayers = 1;
                        // Force 2d and every non-XLIGHTS type flatten the layout, because only the
                        // XLIGHTS output writes layers.
                        if (chkForce2d.Checked || magicq || wled || lor)
                        {
                            // if we're not supporting z, default down to 2d
                            export3d = false;
                        }

                        // advanced 2d export where the number of z layers can be selected.
                        if (export3d || chkAdvanced2dExport.Checked)
                        {
                            // The spin editor value becomes the layer count. In 3d it sets the
                            // depth resolution; in advanced 2d it sets how many layers lights are
                            // spread across.
                            zLayers = Convert.ToInt32(numZLayers.Value);
                        }
                        else
                        {
                            zLayers = 1;
                        }

                        // get coordinates of all leds
                        List<Coordinate> coordinates = new List<Coordinate>();
                        // Copies only the chunk's LEDs, so every index below is relative to
                        // _chunkedLedString.FirstLedID.
                        for (int led = _chunkedLedString.FirstLedID; led < _chunkedLedString.FirstLedID + _chunkedLedString.Length; led++)
                        {
                            coordinates.Add(new Coordinate()
                            {
                                X = _singleStringInfo.Layout.Coordinates[led].X,
                                Y = _singleStringInfo.Layout.Coordinates[led].Y,
                                Z = _singleStringInfo.Layout.Coordinates[led].Z,
                            });
                        }

                        // scale z layers to -1 to 1 to the number of layers.
                        var minZ = coordinates.Select(x => x.Z).Min();
                        var maxZ = coordinates.Select(x => x.Z).Max();
                        // Each axis is divided by the larger of |min| and |max|, so both ends fit
                        // inside -1..1. For example, X from -4 to 2 gives scale min(1/4, 1/2) =
                        // 0.25, which maps the range to -1..0.5. A flat axis keeps scale 1.
                        float scaleZ = minZ == maxZ ? 1 : Math.Min((1 / Math.Abs(minZ)), 1 / Math.Abs(maxZ));

                        // normalize colums to -1 to 1
                        var minX = coordinates.Select(x => x.X).Min();
                        var maxX = coordinates.Select(x => x.X).Max();
                        float scaleX = minX == maxX ? 1 : Math.Min((1 / Math.Abs(minX)), 1 / Math.Abs(maxX));

                        // normalize rows to -1 to 1
                        var minY = coordinates.Select(x => x.Y).Min();
                        var maxY = coordinates.Select(x => x.Y).Max();
                        float scaleY = minY == maxY ? 1 : Math.Min((1 / Math.Abs(minY)), 1 / Math.Abs(maxY));

                        // Apply the normalization to every point
                        foreach (var coordinate in coordinates)
                        {
                            // Scaling is done in place on the Coordinate objects. points below
                            // refers to the same objects, so later edits reuse these values.
                            coordinate.X *= scaleX;
                            coordinate.Y *= scaleY;
                            coordinate.Z *= scaleZ;
                        }

                        // scale up to fit inside 1 + 1 for all to fit.
                        var points = coordinates.ToArray();
                        for (int i = 0; i < points.Length; i++)
                        {
                            // Shifts X into 0..2. Y is flipped to 1 - Y so that larger Y values
                            // land nearer the top row.
                            points[i].X += 1;
                            points[i].Y = (1 - points[i].Y);
                            // Maps Z from -1..1 onto layers 1..zLayers. With 8 layers, Z = -1
                            // gives 1, Z = 1 gives 8, and Z = 0 gives (int)4.5 = 4.
                            points[i].Z = zLayers == 1 ? 1 : (int)((points[i].Z + 1) / 2 * (zLayers - 1) + 1);
                            if (!export3d && chkAdvanced2dExport.Checked)
                            {
                                // override the z-layers in advanced 2d mode
                                points[i].Z = (int)(i % numZLayers.Value + 1);
                            }
                        }

                        // find smallest distance between two lights (non-zero)
                        float smallest = 99f;
                        // Looks for the smallest non-zero X/Y distance between two lights on the
                        // same layer. The check compares every pair on each layer, so its cost
                        // grows with the square of the layer's light count.
                        for (int z = 1; z <= zLayers; z++)
                        {
                            var layerPoints = points.Where(x => x.Z == z).ToArray();
                            for (int i = 0; i < layerPoints.Length - 1; i++)
                            {
                                var coord = new Vector2(layerPoints[i].X, layerPoints[i].Y);
                                for (int j = i + 1; j < layerPoints.Length; j++)
                                {
                                    var distance = Vector2.Distance(coord, new Vector2(layerPoints[j].X, layerPoints[j].Y));
                                    if (distance > 0 && distance < smallest) smallest = distance;
                                }
                            }
                        }

                        // Scales so the closest pair ends up 1 cell apart, or 0.5 with
                        // compression, which gives smaller grids but more rounding collisions. For
                        // example, smallest = 0.05 gives scaler 20, or 10 when compressed. If no
                        // non-zero distance was found, smallest stays 99.
                        var scaler = ((chkCompressHugeLayouts.Checked ? 0.5f : 1.0f) / smallest);
                        for (int i = 0; i < points.Length; i++)
                        {
                            points[i].X *= scaler;
                            points[i].Y *= scaler;
                        }

                        // Create a list of points in the proper coordinate system, along with wouldntfit.
                        var mappedCoords = new List<MappedCoordinate>();
                        var wouldntFit = new List<MappedCoordinate>();
                        // Index is the 1-based position within the chunk. The first light to round
                        // onto a cell keeps it, and later ones go to wouldntFit.
                        for (int p = 0; p < _chunkedLedString.Length; p++)
                        {
                            int xCoord = (int)Math.Round(points[p].X);
                            int yCoord = (int)Math.Round(points[p].Y);
                            int zLayer = (int)Math.Round(points[p].Z);
                            // This is a linear scan of everything placed so far for each light, so
                            // placement is quadratic in chunk length.
                            if (mappedCoords.Where(x => x.X == xCoord && x.Y == yCoord && x.Z == zLayer).Any())
                            {
                                // Then we can't place it here... move to the "wouldntfit" area on the bottom of the grid.
                                wouldntFit.Add(new MappedCoordinate() { X = xCoord, Y = yCoord, Z = zLayer, Index = p + 1 });
                                continue;
                            }
                            mappedCoords.Add(new MappedCoordinate() { X = xCoord, Y = yCoord, Z = zLayer, Index = p + 1 });
                        }

                        // How big is the grid now?
                        var largestYMappedCoords = mappedCoords.Select(x => x.Y).Max();
                        int wouldntFitCount = 0;

                        // Do the wouldnt fit calc here so we can eliminate empty rows and columns, if applicable.
                        for (int i = 0; i < wouldntFit.Count; i++)
                        {
                            // Each collided light tries the cell to its right, then the one below,
                            // then the one diagonally down-right. Earlier relocated lights are
                            // already in mappedCoords, so later ones see them.
                            if (!mappedCoords.Where(x => x.X == wouldntFit[i].X + 1 && x.Y == wouldntFit[i].Y && x.Z == wouldntFit[i].Z).Any())
                            {
                                wouldntFit[i].X++;
                            }
                            else if (!mappedCoords.Where(x => x.X == wouldntFit[i].X && x.Y == wouldntFit[i].Y + 1 && x.Z == wouldntFit[i].Z).Any())
                            {
                                wouldntFit[i].Y++;
                            }
                            else if (!mappedCoords.Where(x => x.X == wouldntFit[i].X + 1 && x.Y == wouldntFit[i].Y + 1 && x.Z == wouldntFit[i].Z).Any())
                            {
                                wouldntFit[i].X++;
                                wouldntFit[i].Y++;
                            }
                            else
                            {
                                // With no free neighbour, the light goes to the overflow row at X
                                // = 1, 2, 3 and so on. Only these lights count toward the
                                // "wouldn't fit" total.
                                wouldntFitCount++;
                                wouldntFit[i].X = wouldntFitCount;
                                wouldntFit[i].Y = largestYMappedCoords + 1;
                            }
                            mappedCoords.Add(wouldntFit[i]);
                        }

                        // Eliminate any empty columns
                        var mappedMaxX = mappedCoords.Select(x => x.X).Max();
                        var mappedMaxY = mappedCoords.Select(x => x.Y).Max();

                        // For each column index below the maximum, the loop keeps shifting every
                        // light to its right one column left while that column is empty. For
                        // example, occupied columns {0, 3} become {0, 2} and then {0, 1}.
                        if (chkSkipEmptyColumns.Checked)
                        {
                            // Figure out which columns are empty.
                            for (int i = 0; i < mappedMaxX; i++)
                            {
                                var removeColumnI = false;
                                do
                                {
                                    removeColumnI = !mappedCoords.Where(x => x.X == i).Any();
                                    if (removeColumnI)
                                    {
                                        // empty column, need to back it up.
                                        if(!(i > mappedMaxX))
                                        {
                                            // get everything that was > column i and decrement it by one.
                                            for (int x = 0; x < mappedCoords.Count; x++)
                                            {
                                                if (mappedCoords[x].X > i)
                                                {
                                                    mappedCoords[x].X--;
                                                }
                                            }
                                        }
                                        // The maximum is recomputed after every shift so that the
                                        // outer loop bound and the do-while exit test follow the
                                        // shrinking grid.
                                        mappedMaxX = mappedCoords.Select(x => x.X).Max();
                                    }
                                }
                                while (removeColumnI || i > mappedMaxX);
                            }
                        }

                        // The same compaction as for columns, applied to rows. It runs after
                        // relocation, so the overflow row is pulled up too.
                        if (chkSkipEmptyRows.Checked)
                        {
                            // Figure out which rows are empty.
                            for (int i = 0; i < mappedMaxY; i++)
                            {
                                var removeRowI = false;
                                do
                                {
                                    removeRowI = !mappedCoords.Where(x => x.Y == i).Any();
                                    if (removeRowI)
                                    {
                                        // empty row, need to back it up.
                                        if(!(i > mappedMaxY))
                                        {
                                            // get everything that was > row i and decrement it by one.
                                            for (int x = 0; x < mappedCoords.Count; x++)
                                            {
                                                if (mappedCoords[x].Y > i)
                                                {
                                                    mappedCoords[x].Y--;
                                                }
                                            }
                                            mappedMaxY = mappedCoords.Select(x => x.Y).Max();
                                        }
                                    }
                                }
                                while (removeRowI || i > mappedMaxY);
                            }
                        }

                        // Figure out the number of rows, columns, and depths.
                        var minMappedX = mappedCoords.Select(x => x.X).Min();
                        var minMappedY = mappedCoords.Select(x => x.Y).Min();
                        var minMappedZ = mappedCoords.Select(x => x.Z).Min();
                        var maxMappedZ = mappedCoords.Select(x => x.Z).Max();

                        // Get the actual dimensions now.
                        var realX = mappedMaxX - minMappedX + 1;
                        var realY = mappedMaxY - minMappedY + 1;
                        var realZ = maxMappedZ - minMappedZ + 1;
                        // Capacity is a rough guess of about three characters per cell, made to
                        // cut down on reallocations.
                        sb = new StringBuilder(realX * realY * realZ * 3);

                        // Finally...
                        if (testModeOnly)
                        {

                            // Test mode keeps the largest width and height over all chunks and
                            // records which LED range produced them. Collision counts are summed.
                            if (realX > _largestX)
                            {
                                _largestX = realX;
                                _largestXSegment = $"{(_chunkedLedString.FirstLedID + 1)}-{(_chunkedLedString.FirstLedID + _chunkedLedString.Length)}";
                            }
                            if (realY > _largestY)
                            {
                                _largestY = realY;
                                _largestYSegment = $"{(_chunkedLedString.FirstLedID + 1)}-{(_chunkedLedString.FirstLedID + _chunkedLedString.Length)}";
                            }
                            _wouldntFit += wouldntFitCount;

                            // Per-format grid dimension limit used only for the warnings below:
                            // 1000 by default, 1024 for MAGICQ and 2000 for LIGHTORAMA.
                            var max = 1000;
                            if(magicq)
                            {
                                max = 1024;
                            }
                            else if(lor)
                            {
                                max = 2000;
                            }
                            // When the chunk is the whole string, this chunk's own figures are
                            // shown. Otherwise the running totals across chunks are shown.
                            if (_chunkedLedString.Length == _singleStringInfo.Gestalt.NumberOfLeds)
                            {
                                txtExportTestInfo.Text = $"Width:  {realX}{Environment.NewLine}Height: {realY}{Environment.NewLine}Z-layers:{zLayers}{Environment.NewLine}Wouldn't Fit:{wouldntFitCount}{Environment.NewLine}";
                                if(realX > max)
                                {
                                    txtExportTestInfo.Text += $"Warning:  X dimension is larger than {max}.{Environment.NewLine}";
                                }
                                if (realY > max)
                                {
                                    txtExportTestInfo.Text += $"Warning:  Y dimension is larger than {max}.{Environment.NewLine}";
                                }
                                if(!xlights)
                                {
                                    txtExportTestInfo.Text += "Selected export doesn't support layers or 3d";
                                }
                            }
                            else
                            {
                                txtExportTestInfo.Text = $"Largest width:  {_largestX}{Environment.NewLine}  In segment:  {_largestXSegment}{Environment.NewLine}Largest height:  {_largestY}{Environment.NewLine}  In segment:  {_largestYSegment}{Environment.NewLine}Wouldnt Fit:  {_wouldntFit}{Environment.NewLine}";
                            }
                        }
                        else
                        {
                            // set up the header
                            if (xlights)
                            {
                                sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine);
                                sb.Append($"<custommodel name=\"{System.Security.SecurityElement.Escape(_nodeText)}\" parm1=\"{realX}\" parm2=\"{realY}\" Depth=\"{realZ}\" StringType=\"{stringType}\" Transparency=\"0\" PixelSize=\"2\" ModelBrightness=\"\" Antialias=\"1\" StrandNames=\"\" NodeNames=\"\" CustomModel=\"");
                            }
                            else if (wled)
                            {
                                sb.Append("{"+Environment.NewLine);
                                sb.Append("\"map\": ["+Environment.NewLine);

                            }
                            else if(lor)
                            {
                                // The LIGHTORAMA header needs a channel grid derived from the
                                // saved DMX start channel. With no saved start channel above 0,
                                // that field is left empty.
                                var universeSize =  DBFunctions.SettingValues.UniverseLength;
                                var lpepropSlotsPerPixelString = "";
                                // set up header.
                                var macAddress = _singleStringInfo?.Gestalt?.MacAddress ?? "";
                                var savedStringInfo = DBFunctions.GetSavedStringInfoByMacAddress(macAddress);
                                var bytesPerLed = (int)_singleStringInfo.Gestalt.BytesPerLed;
                                if(savedStringInfo!=null && savedStringInfo.StartChannel>0)
                                {
                                    var dmxChannelsUsed = (int)(_singleStringInfo.Gestalt.BytesPerLed * _chunkedLedString.Length);

                                    // The chunk's first channel is StartChannel + FirstLedID ×
                                    // bytesPerLed, split into a 1-based universe and channel. For
                                    // example, StartChannel 1, FirstLedID 200, 3 bytes per LED and
                                    // a universe of 510 give offset 600, universe 2, channel 91.
                                    var start_universe_num = (savedStringInfo.StartChannel + (_chunkedLedString.FirstLedID * bytesPerLed) - 1) / universeSize + 1;
                                    var start_ch_within_universe_num = (savedStringInfo.StartChannel + (_chunkedLedString.FirstLedID * bytesPerLed) - 1) % universeSize + 1;
                                    // End channel within its universe, counting the chunk's
                                    // dmxChannelsUsed channels from that start. With 100 LEDs in
                                    // the example above, (1 + 600 + 300 - 2) % 510 + 1 = 390.
                                    var end_ch_within_universe_num = (savedStringInfo.StartChannel + (_chunkedLedString.FirstLedID * bytesPerLed) + dmxChannelsUsed - 2) % universeSize + 1;
                                    lpepropSlotsPerPixelString =$"Regular,{start_universe_num},{start_ch_within_universe_num},{end_ch_within_universe_num},{dmxChannelsUsed - end_ch_within_universe_num},";
                                }
                                sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+Environment.NewLine);
                                sb.Append("<PixelEditorPropExport version=\"1\">"+Environment.NewLine);
                                // A new GUID is generated on each export, so repeated exports of
                                // the same string get different PropClass ids.
                                sb.Append($"<PropClass id=\"{Guid.NewGuid()}\" BulbShape=\"Square\" ChannelGrid=\"{lpepropSlotsPerPixelString}\" Comment=\"\" CustomBulbColor=\"FFFFFF80\" DeviceType=\"DMX\" DimmingCurveName=\"None\" IndividualChannels=\"False\" LegacySequenceMethod=\"\" MaxChannels=\"{universeSize}\" Opacity=\"255\" MasterDimmable=\"True\" PreviewBulbSize=\"2\" RgbOrder=\"{lorColorOrder}\" MasterPropId=\"\" SeparateIds=\"False\" StartLocation=\"n/a\" StringType=\"{stringType}\" TraditionalColors=\"\" TraditionalType=\"Multicolor_string_1_ch\" EffectBulbSize=\"1\" Tag=\"\" Name=\"{System.Security.SecurityElement.Escape(_nodeText)}\">"+Environment.NewLine);
                                sb.Append($"<shape ShapeName=\"Custom\" OffsetX=\"0\" OffsetY=\"0\" ScaleX=\"1\" ScaleY=\"1\" Radians=\"0\" CustomWidth=\"{realX}\" CustomHeight=\"{realY}\" CellSize=\"0\" CustomGrid=\"");
                            }

                            // Sorting by row and then column lets each row's lights be written
                            // from left to right.
                            mappedCoords = mappedCoords.OrderBy(i => i.Y).ThenBy(i => i.X).ToList();

                            // Layers are written from the highest Z down to the lowest. XLIGHTS
                            // output separates them with "|" after every layer except the last.
                            for (int z = maxMappedZ; z >= minMappedZ; z--)
                            {
                                for (int y = minMappedY; y <= mappedMaxY; y++)
                                {
                                    // With a single layer, Z is ignored so that every light lands
                                    // in the one grid.
                                    if (!mappedCoords.Where(b => b.Y == y && ( b.Z == z || zLayers == 1)).Any())
                                    {
                                        if (xlights)
                                        {
                                            // An empty XLIGHTS row is realX - 1 commas, which
                                            // gives realX empty cells. The other formats fill the
                                            // row with 0 or -1 placeholders.
                                            sb.Append(new string(',', realX - 1) + ";"+Environment.NewLine);
                                        }
                                        else if(magicq)
                                        {
                                            sb.Append(string.Join(",", Enumerable.Repeat("0", realX)) + Environment.NewLine);
                                        }
                                        else if(wled)
                                        {
                                            sb.Append(string.Join(",", Enumerable.Repeat("-1", realX)) + "," + Environment.NewLine);
                                        }
                                        else if(lor)
                                        {
                                            sb.Append(string.Join(",", Enumerable.Repeat("0", realX))+";"+Environment.NewLine);
                                        }
                                    }
                                    else
                                    {
                                        var firstInRow = true;
                                        var last = -1;
                                        var idx = 0;
                                        foreach (var mappedCoord in mappedCoords.Where(b => b.Y == y && ( b.Z == z || zLayers == 1)).OrderBy(i => i.X).ToList())
                                        {
                                            // idx is the column relative to the leftmost occupied
                                            // column. last holds the previous light's idx, or -1
                                            // before the first light, so gaps can be filled.
                                            idx = mappedCoord.X - minMappedX;
                                            if (xlights | magicq | wled | lor)
                                            {
                                                // A separating comma is added only when this light
                                                // is not right next to the previous one. The skip
                                                // text below ends with its own comma, so adjacent
                                                // lights get exactly one comma.
                                                if (!firstInRow && !(idx - 1 == last))
                                                {
                                                    sb.Append(",");
                                                }
                                                firstInRow = false;

                                                if (idx == 0)
                                                {
                                                    // This is the first LED in the row... just output the LED index
                                                    if(lor)
                                                    {
                                                        // The column-0 light is written on its own. WLED
                                                        // maps use 0-based indices, so it subtracts 1 from
                                                        // Index; the other text formats keep the 1-based
                                                        // Index.
                                                        sb.Append(ConvertToLightORamaChannel(mappedCoord.Index));
                                                    }
                                                    else
                                                    {
                                                        sb.Append(wled ? mappedCoord.Index - 1 : mappedCoord.Index);
                                                    }
                                                }
                                                else
                                                {
                                                    // This is a subsequent LED so prepend skips to it.
                                                    string skip = " ";
                                                    if(wled)
                                                    {
                                                        skip = "-1";
                                                    }
                                                    else if(magicq)
                                                    {
                                                        skip = "0";
                                                    }
                                                    else if(lor)
                                                    {
                                                        skip = "0";
                                                    }
                                                    // Fills the numSkips empty cells between the
                                                    // previous light and this one. For XLIGHTS, lights
                                                    // at idx 0 and 3 give "1" + "," + ",," + "4", and
                                                    // the spaces are removed so that empty cells stay
                                                    // blank. WLED writes "-1" and the others "0".
                                                    var numSkips = idx - 1 - last;
                                                    sb.Append(string.Join(",", Enumerable.Repeat(skip, numSkips)).Replace(" ", "") + ",");
                                                    if(lor)
                                                    {
                                                        sb.Append(ConvertToLightORamaChannel(mappedCoord.Index));
                                                    }
                                                    else
                                                    {
                                                        sb.Append(wled ? mappedCoord.Index - 1 : mappedCoord.Index).ToString();
                                                    }
                                                }
                                            }
                                            last = idx;
                                        }

                                        // Pads the row out to realX cells after the last light.
                                        // For example, the last light at idx 3 with realX = 5
                                        // gives one extra cell.
                                        if (xlights && idx != realX - 1)
                                        {
                                            sb.Append(new string(',', realX - idx - 1));
                                        }
                                        else if (magicq | wled | lor && idx != realX - 1)
                                        {
                                            sb.Append("," + string.Join(",", Enumerable.Repeat(magicq | lor ? "0" : "-1", realX - idx - 1)));
                                        }
                                        // XLIGHTS and LIGHTORAMA rows end with ";". WLED rows end
                                        // with a trailing comma, which is stripped from the final
                                        // row below.
                                        if (xlights | lor) { sb.Append(";" + Environment.NewLine); }
                                        else if (magicq | wled) { sb.Append((wled ? "," : "") + Environment.NewLine); };
                                    }
                                }

                                if (z != minMappedZ & xlights)
                                {
                                    sb.Append("|");
                                }
                            }

                            if (xlights)
                            {
                                sb.Append("\" SourceVersion=\"2021.40\" >" + Environment.NewLine);
                                // add submodels if req'd
                                if (_chunkedLedString.Length == _singleStringInfo.Gestalt.NumberOfLeds)
                                {
                                    var submodelValues = DBFunctions.SubmodelValues.Where(x => x.ModelName == _nodeText).ToList();
                                    foreach (var sm in submodelValues)
                                    {
                                        string line0 = sm.Selection;
                                        sb.Append($"\n<subModel name=\"{System.Security.SecurityElement.Escape(sm.SubmodelName)}\" layout=\"\" type=\"ranges\" bufferstyle=\"Default\" line0 = \"{line0}\">");
                                        sb.Append("\n     <ControllerConnection />");
                                        sb.Append($"\n</subModel>");
                                    }
                                }
                                // close out xlights
                                sb.Append("</custommodel>");
                            }
                            else if (lor)
                            {

                                sb.Append("\" BackgroundImage=\"\" BackgroundTransparency=\"0\" />"+ Environment.NewLine);
                                sb.Append("    <MotionRowDefaults>" + Environment.NewLine);
                                sb.Append("    </MotionRowDefaults>" + Environment.NewLine);
                                sb.Append("  </PropClass>"+Environment.NewLine);
                                sb.Append("</PixelEditorPropExport>"+Environment.NewLine);
                            }
                            else if (wled)
                            {
                                // close out json file
                                sb.Remove(sb.Length - Environment.NewLine.Length - 1, 1); // the last row takes no comma
                                sb.Append("],"+ Environment.NewLine);
                                sb.Append("\"width\":" + realX.ToString() + "," + Environment.NewLine); 
                                sb.Append("\"height\":" + realY.ToString() + Environment.NewLine);
                                sb.Append("}" + Environment.NewLine);
                            }
                            generatedSomething = true;
                        }
                    }
                }

                if (generatedSomething)
                {
                    // chunkNum is null when the string is not split, so the file name is just the
                    // node name. Chunks get suffixes 1, 2, 3 and so on.
                    this.dlgExportFile.FileName = this._treeNode.Name + chunkNum.ToString();
                    if (xlights)
                    {
                        this.dlgExportFile.DefaultExt = ".xmodel";
                        dlgExportFile.Filter = "xlight models|*.xmodel";
                    }
                    else if (magicq)
                    {
                        this.dlgExportFile.DefaultExt = ".csv";
                        dlgExportFile.Filter = "MagicQ grid models|*.csv";
                    }
                    else if (wled)
                    {
                        this.dlgExportFile.DefaultExt = ".json";
                        dlgExportFile.Filter = "WLED 2d models|*.json";
                    }
                    else if (lor)
                    {
                        this.dlgExportFile.DefaultExt = ".lpeprop";
                        dlgExportFile.Filter = "Lightorama|*.lpeprop";
                    }
                    // In split mode this dialog opens once per chunk. Cancelling skips only that
                    // chunk's file.
                    var result = this.dlgExportFile.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        System.IO.File.WriteAllText(this.dlgExportFile.FileName, sb.ToString());
                        System.Diagnostics.Process.Start("explorer.exe", System.IO.Path.GetDirectoryName(this.dlgExportFile.FileName)); // Mono cannot shell-open a folder; explorer.exe is what Windows opens it with
                    }
                }
            }
        }

        /// <summary>
        /// Converts a 1-based channel into the numbering used by the .lpeprop grid,
        /// which adds one for every completed block of 1000 channels.
        /// </summary>
        private int ConvertToLightORamaChannel(int logicalChannel)
        {
            // Index values passed in are 1-based, so anything below 1 is rejected.
            if (logicalChannel < 1)
                throw new ArgumentOutOfRangeException(nameof(logicalChannel), "Channel must be 1-based and positive.");
            int lorChannel = logicalChannel;
            int separators = logicalChannel / 1000;
            lorChannel = lorChannel + separators; // One extra for every completed block of 1000
            return lorChannel;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            ExportSetup(false);
        }

        /// <summary>
        /// Resets the cross-chunk test figures and then runs Export either once per chunk or once
        /// for the whole range. For example, 4500 LEDs with 2000 per chunk give chunks 1..2000,
        /// 2001..4000 and 4001..4500, numbered 1, 2 and 3.
        /// </summary>
        private void ExportSetup(bool testModeOnly)
        {
            this._largestX = 0;
            this._largestY = 0;
            this._wouldntFit = 0;
            if (chkSplitHugeModels.Checked)
            {
                var count = 0;
                for (int i = 0; i < _realLedString.Length; i += (int)numMaxPixelsPerChunk.Value)
                {
                    count++;
                    _chunkedLedString.FirstLedID = _realLedString.FirstLedID + i;
                    _chunkedLedString.Length = (int)numMaxPixelsPerChunk.Value;
                    // The last chunk is cut short so it does not read past the end of
                    // _realLedString.
                    if (i + _chunkedLedString.Length > _realLedString.Length)
                    {
                        _chunkedLedString.Length = _realLedString.Length - i;
                    }

                    this.Export(testModeOnly, count);
                }

            }
            else
            {
                _chunkedLedString.FirstLedID = _realLedString.FirstLedID;
                _chunkedLedString.Length = _realLedString.Length;
                this.Export(testModeOnly);
            }
        }

        private void btnTest_Click(object sender, EventArgs e)
        {

            ExportSetup(true);
        }

        /// <summary>
        /// Tries up to 30 control presets in test mode and keeps the one with the fewest overflow
        /// lights and the smallest grid. It ends by applying that preset and running a final test,
        /// so the text box shows its result.
        /// </summary>
        private void btnSettingsDetect_Click(object sender, EventArgs e)
        {
            // try a bunch of permutations of

            // remove empty rows, columns, 
            // number of z layers
            // etc.
            // until the # of wouldnt fit is 0
            // then finally start to make the size bigger.

            var bestIndex = 0;
            var bestX = 99999999;
            var bestY = 99999999;
            var bestWouldntFit = 20000;
            var zdimensionModifier = 1;

            // Presets 1 to 15 are always tried. Presets 16 and above are tried only while overflow
            // lights remain, and setControlValues changes nothing from 17 onward for 2d layouts.
            for(int i = 1; i < 31; i++)
            {
                // skip options we won't need (such as 3d)
                if ((i >= 16 && bestWouldntFit > 0) || i < 16)
                {
                    setControlValues(i);
                    // The layer count multiplies grid area in the comparison below, so a layered
                    // result wins only if width × height × layers is no larger.
                    var zdimensionModifierTemp = _is3d || chkAdvanced2dExport.Checked ? (int)numZLayers.Value : 1;
                    ExportSetup(true);

                    if (_wouldntFit < bestWouldntFit || _wouldntFit == 0)
                    {
                        // For example, 600×400 on 1 layer and 300×200 on 4 layers both score
                        // 240000, and because of <= the later one is kept.
                        if ((decimal)(_largestX * _largestY) * zdimensionModifierTemp <= (decimal)(bestX * bestY) * zdimensionModifier)
                        {
                            bestY = _largestY;
                            bestX = _largestX;
                            bestWouldntFit = _wouldntFit;
                            bestIndex = i;
                            zdimensionModifier = zdimensionModifierTemp;
                            ExportSetup(true);
                            // Stops early when nothing overflows and both dimensions are under
                            // 1000.
                            if (bestWouldntFit == 0 && _largestX < 1000 && _largestY < 1000)
                            {
                                // it can't possibly get any smaller.. these configs are valid and probably the most compact we can achieve.
                                break;
                            }
                        }
                    }
                }
            }
            setControlValues(bestIndex);
            ExportSetup(true);

        }

        /// <summary>
        /// Maps a preset number to control values. 1 is plain export with one layer. 2 to 16 turn
        /// on advanced 2d with that many layers. 17 to 31 apply only to 3d layouts: they force 2d
        /// with permutation - 15 layers and leave the other check boxes as the previous preset set
        /// them. Other values change nothing.
        /// </summary>
        private void setControlValues(int permutation)
        {
            if(permutation == 1)
            {
                chkAdvanced2dExport.Checked = false;
                chkForce2d.Checked = false;
                chkSplitHugeModels.Checked = false;
                numZLayers.Value = 1;
            }
            else if(permutation <= 16)
            {
                chkAdvanced2dExport.Checked = true;
                numZLayers.Value = permutation;
            }
            else if (permutation <= 31 && _is3d)
            {
                chkForce2d.Checked=true;
                numZLayers.Value = permutation-15;
            }
        }

        private void ddlExportType_SelectedIndexChanged(object sender, PositionChangedEventArgs e)
        {
            // Runs whenever the export type changes, so the 2d/3d controls and the help text
            // always match the selection.
            ToggleControlVisibility(ddlExportType.SelectedItem.Text == EXPORT_TYPE.XLIGHTS);
        }

        private void ToggleControlVisibility(bool visible)
        {
            chkForce2d.Visible = visible;
            rgbAdvanced2dExport.Visible=visible;
            lblNumLayers.Visible=visible;
            numZLayers.Visible=visible;
            // Builds the help label's HTML for the selected type, then appends the shared closing
            // line. An unlisted type gets only that closing line.
            var html = "";
            if(ddlExportType.Text == EXPORT_TYPE.XLIGHTS)
            {
                html += "<html><strong>XLights Custom Models</strong><ul><li>Grid size limit = 1000x1000x1000.</li><li>Unplaceable lights will appear along the bottom.</li><li>Use <em>Settings Detect</em> to auto-configure most setups.</li><li>Chunk layouts into multiple files to meet constraints.</li></ul>";
                html += "<html><u>NOTE</u>: XLights custom models may be uneditable if either dimension is greater than 1000.<br />";
            }
            else if(ddlExportType.Text == EXPORT_TYPE.WLED)
            {
                html+="<html><strong>WLED Custom Models</strong><ul><li>WLED <strong>version 0.15+ ONLY.</strong>  2d.</li><li>No hard grid size limit.</li><li>Unplaceable lights will appear along the bottom.</li><li>Use <em>Settings Detect</em> to auto-configure most setups.</li></ul>";
            }
            else if(ddlExportType.Text== EXPORT_TYPE.MAGICQ)
            {
                html+="<html><strong>Chamsys MagicQ Models</strong><ul><li>Grid size limit = 1024x1024.  2d only.</li><li>Unplaceable lights will appear along the bottom.</li><li>Use <em>Settings Detect</em> to auto-configure most setups.</li><li>Chunk layouts into multiple files to meet constraints.</li></ul>";
            }
            else if(ddlExportType.Text == EXPORT_TYPE.LIGHTORAMA)
            {
                html += "<html><strong>Lightorama Custom Models</strong><ul><li>.LPEPROP format.></li><li>grid size limit = 2000x2000.  2d only.</li><li>Unplaceable lights will appear along the bottom.</li><li>Use <em>Settings Detect</em> to auto-configure most setups.</li></ul>";
            }
            html += $"For a breakdown of all functionality, visit this website:  <a href=\"https://lightshow.example/post/exporter-information\">Exporter Information (lightshow.example)</a></html>";
            lblInfoPanel.Text = html;
        }
    }
}
