/*
 * Settings dialog that copies the shared DBFunctions.SettingValues into its controls on load and
 * copies the controls back on save, then writes the settings to disk and restarts the application.
 * The protocol choice decides which universe-related controls are visible. The load handler fills
 * the protocol, mode, export and installation lists before it applies the saved values. Other
 * buttons back up or restore all stored data as a Base64 text file of gzipped JSON, export the
 * initialization log, switch the theme at once, log in or out of the Twinkly servers, or relaunch
 * the program elevated to serve the web interface publicly. Restore, logout and save all end in
 * Application.Restart, so the new state is read at startup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Drawing.Imaging;
using Telerik.WinControls;
using System.Diagnostics;
using System.IO;

namespace Artnet2Twinkly
{
    public partial class frmAppSettings : Telerik.WinControls.UI.RadForm
    {
        /// <summary>
        /// The login button's caption reflects the login state when the dialog is built; no other
        /// code here changes it while the dialog stays open.
        /// </summary>
        public frmAppSettings()
        {
            InitializeComponent();
            if (Program.GetIsLoggedIn())
            {
                btnLoginToTwinkly.Text = "Log out from Twinkly servers";
            } else
            {
                btnLoginToTwinkly.Text = "Log into Twinkly servers";
            }
        }

        /// <summary>
        /// Any new license key is checked first, so an invalid key aborts before any setting is
        /// changed or saved. restartWebServer starts true and no path clears it, so every save that
        /// gets past the key check persists the settings and then calls Application.Restart.
        /// </summary>
        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            bool restartWebServer = true;
            var _settingsValues = DBFunctions.SettingValues;
            if (!string.IsNullOrEmpty(txtLicenseKey.Text))
            {
                License l = new License();
                // DecodeLicenseKey returns a License, and its IsAValidKey decides acceptance; the
                // key text is stored only after that check passes.
                l = l.DecodeLicenseKey(txtLicenseKey.Text);
                if (!l.IsAValidKey)
                {
                    MessageBox.Show("Invalid key entered", "Error");
                    return;
                }
                _settingsValues.LicenseKey = txtLicenseKey.Text;
                DBFunctions.License = l;
                restartWebServer = true;
            }
            _settingsValues.SkipLicenseWarning = chkLicenseExpiredNag.Checked;

            _settingsValues.AutoStartStreaming = chkStreamOnLaunch.Checked;
            _settingsValues.LocalXLights = chkLocalArtnet.Checked;
            // The decimal control values are truncated to int; numBytesPerUniverse is held to
            // 1..512 by its designer range.
            _settingsValues.UniverseLength = (int)numBytesPerUniverse.Value;
            _settingsValues.EnableStartTime = dtOnTime.Checked;
            _settingsValues.ScheduleStartTime = dtOnTime.Value;
            _settingsValues.EnableEndTime = dtOffTime.Checked;
            _settingsValues.ScheduleEndTime = dtOffTime.Value;
            _settingsValues.AutoTurnOff = chkAutoTurnOff.Checked;
            _settingsValues.DisableAutomaticLoginPrompt = chkDisableAutoLoginPrompt.Checked;
            // The picker's spaced display name is saved, not the space-stripped name passed to the
            // theme service.
            _settingsValues.ThemeName = rddbThemePicker.Text;
            _settingsValues.DefaultFallbackMode = ddlDefaultMode.Text;
            _settingsValues.SortTwinklySquareMapping = chkSortTwinklySquare.Checked;
            _settingsValues.SetGroupChannelsAlphabetically = chkSetGroupChannelsAlphabetically.Checked;
            // Installation ids are stored as strings of each checked item's Key, e.g. an item
            // keyed 42 is saved as "42"; the load handler matches against the same string form.
            _settingsValues.InstallationsFilter = lvInstallations.CheckedItems.Select(x => x.Key.ToString()).ToArray();

            _settingsValues.EnableAdvancedTest = chkTestAdvanced.Checked;
            _settingsValues.AdvancedTestInterval = (int)numInterval.Value;
            _settingsValues.AdvancedTestStartIndex = (int)numStartingIndex.Value;
            _settingsValues.IncrementAdvanceTest = chkIndexAdvance.Checked;

            _settingsValues.StartingUniverse = (int)numStartingUniverse.Value;

            // Enum.Parse throws if the drop-down text is not a PROTOCOL_TYPE name, e.g. when
            // nothing is selected.
            _settingsValues.Protocol = (int)(Enum.Parse(typeof(PROTOCOL_TYPE), ddlProtocol.Text));
            _settingsValues.UniverseMode = chkUniverseMode.Checked;

            _settingsValues.DefaultExportType = ddlDefaultExport.Text;


            DBFunctions.SaveToDisk(_settingsValues);

            if (restartWebServer)
            {
                Application.Restart();
            }

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// NumericUpDown assignments below throw ArgumentOutOfRangeException when a stored value
        /// lies outside the control's range, e.g. a UniverseLength of 0 against the 1..512 range.
        /// </summary>
        private void frmAppSettings_Load(object sender, EventArgs e)
        {
            var _settingsValues = DBFunctions.SettingValues;

            chkLicenseExpiredNag.Checked = _settingsValues.SkipLicenseWarning;

            chkStreamOnLaunch.Checked = _settingsValues.AutoStartStreaming;
            numBytesPerUniverse.Value = _settingsValues.UniverseLength;
            // An unset schedule time falls back to the current time; the Checked flag, not the
            // value, records whether that schedule end is enabled.
            dtOnTime.Value = _settingsValues.ScheduleStartTime ?? DateTime.Now;
            dtOnTime.Checked = _settingsValues.EnableStartTime;
            dtOffTime.Value = _settingsValues.ScheduleEndTime ?? DateTime.Now;
            dtOffTime.Checked = _settingsValues.EnableEndTime;
            chkLocalArtnet.Checked = _settingsValues.LocalXLights;
            chkAutoTurnOff.Checked = _settingsValues.AutoTurnOff;
            chkSortTwinklySquare.Checked = _settingsValues.SortTwinklySquareMapping;
            chkDisableAutoLoginPrompt.Checked = _settingsValues.DisableAutomaticLoginPrompt;
            chkSetGroupChannelsAlphabetically.Checked = _settingsValues.SetGroupChannelsAlphabetically;

            chkTestAdvanced.Checked = _settingsValues.EnableAdvancedTest;
            chkIndexAdvance.Checked = _settingsValues.IncrementAdvanceTest;
            numInterval.Value = _settingsValues.AdvancedTestInterval;
            numStartingIndex.Value = _settingsValues.AdvancedTestStartIndex;
            numStartingUniverse.Value = _settingsValues.StartingUniverse;

            rddbThemePicker.Text = _settingsValues.ThemeName;

            // The list is filled before Text is set, so the saved fallback mode can match one of
            // these entries.
            ddlDefaultMode.Items.Add("Previous");
            ddlDefaultMode.Items.Add("off");
            ddlDefaultMode.Items.Add("color");
            ddlDefaultMode.Items.Add("demo");
            ddlDefaultMode.Items.Add("effect");
            ddlDefaultMode.Items.Add("movie");
            ddlDefaultMode.Items.Add("playlist");
            ddlDefaultMode.Text = _settingsValues.DefaultFallbackMode;

            // When the process runs elevated, the enable button is disabled and the label reports
            // the server as enabled at Program.GetUrl().
            if (Program.GetIsElevated())
            {
                btnEnableWebServer.Enabled = false;
                lblWebServerEnabled.Text = $"" +
                    $"<html>Web Server is <span style=\"color: #00ff00\">Enabled</span><br/> at " + Program.GetUrl() + "</html>";
            }

            var installations = TwinklyObject.GetInstallations();
            foreach (var item in installations)
            {
                // Each installation is listed as "id-name", e.g. id 42 named Home shows as
                // "42-Home". The numeric id is the Key, so the save handler can read it back.
                lvInstallations.Items.Add(new Telerik.WinControls.UI.ListViewDataItem() { Key = item.id, Text = item.id.ToString() + "-" + item.name });
                // The item just added is looked up by Key; with duplicate ids First returns the
                // earliest entry, so only that entry gets checked.
                var listitem = lvInstallations.Items.Where(x => (int?)x.Key == item.id).First();

                if (_settingsValues.InstallationsFilter.Contains(listitem.Key.ToString()))
                {
                    listitem.CheckState = Telerik.WinControls.Enumerations.ToggleState.On;
                }
            }

            ddlProtocol.Items.Clear();
            ddlProtocol.Items.Add(PROTOCOL_TYPE.Artnet.ToString());
            // DMX is offered only with a valid license key or before a fixed cutoff date; Artnet,
            // DDP and E131 are always listed.
            if (DBFunctions.License.IsAValidKey || DateTime.Now < new DateTime(2026, 3, 1))
            {
                ddlProtocol.Items.Add(PROTOCOL_TYPE.DMX.ToString());
            }
            ddlProtocol.Items.Add(PROTOCOL_TYPE.DDP.ToString());
            ddlProtocol.Items.Add(PROTOCOL_TYPE.E131.ToString());
            ddlProtocol.Text = ((PROTOCOL_TYPE)_settingsValues.Protocol).ToString();
            // The handler is called directly with null arguments to match control visibility to
            // the loaded protocol. It also forces chkUniverseMode, so the saved UniverseMode is
            // applied on the next line to override that default.
            ddlProtocol_SelectedIndexChanged(null, null);
            chkUniverseMode.Checked = _settingsValues.UniverseMode;

            ddlDefaultExport.Items.Add(EXPORT_TYPE.XLIGHTS);
            ddlDefaultExport.Items.Add(EXPORT_TYPE.MAGICQ);
            ddlDefaultExport.Items.Add(EXPORT_TYPE.WLED);
            ddlDefaultExport.Items.Add(EXPORT_TYPE.LIGHTORAMA);
            ddlDefaultExport.Text = _settingsValues.DefaultExportType;
        }

        /// <summary>
        /// When logged in, the Twinkly web API key is revoked, and the app restarts only if that
        /// succeeds; otherwise a failure message is shown. When logged out, the login URL is opened
        /// and the dialog stays open.
        /// </summary>
        private void btnLoginToTwinkly_Click(object sender, EventArgs e)
        {
            if (Program.GetIsLoggedIn())
            {
                if (TwinklyWebApi.TwinklyWebApiKey.DeAuthorize())
                {
                    Application.Restart();
                } else
                {
                    MessageBox.Show("Failure");
                }
            } else
            {
                Program.LaunchLoginUrl();
            }
        }

        /// <summary>
        /// Writes the initialization log text to the chosen path, replacing any file already there,
        /// then opens the containing folder.
        /// </summary>
        private void btnExportLogFile_Click(object sender, EventArgs e)
        {
            saveFileDialog.FileName = "logfile.txt";

            DialogResult res = saveFileDialog.ShowDialog();
            if (res == DialogResult.OK)
            {
                System.IO.File.WriteAllText(saveFileDialog.FileName, DBFunctions.GetInitializationLog());

                System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(saveFileDialog.FileName)); // Mono cannot shell-open a folder; explorer.exe is what Windows opens it with

            }
        }

        /// <summary>
        /// The theme is applied at once. The menu item's text, e.g. "Office 2007 Black", becomes
        /// the theme name "Office2007Black" by removing spaces, while the picker keeps the spaced
        /// text for saving.
        /// </summary>
        private void Theme_Click(object sender, EventArgs e)
        {
            var themeName = ((RadMenuButtonItem)sender).Text;

            rddbThemePicker.Text = themeName;
            Telerik.WinControls.ThemeResolutionService.ApplicationThemeName = themeName.Replace(" ", "");
        }

        /// <summary>
        /// Relaunches this executable with the "admin" argument through the shell's runas verb,
        /// which asks Windows for elevation. This instance exits only after the elevated copy has
        /// started. Win32 errors other than the cancelled case propagate out of the handler.
        /// </summary>
        private void btnEnableWebServer_Click(object sender, EventArgs e)
        {
           ProcessStartInfo proc = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "admin");
            proc.UseShellExecute = true;
            proc.Verb = "runas";
            try
            {
                Process.Start(proc);
            }
            catch (Win32Exception ex) when (ex.NativeErrorCode == 1223)
            {
                return; // the elevation prompt was cancelled: keep running as is
            }
            Application.Exit();

        }

        /// <summary>
        /// Backup format: grid infos, string infos and settings are serialized to JSON, encoded as
        /// UTF-8, gzip-compressed and written as a single Base64 string. btnRestoreSettings_Click
        /// undoes these steps in reverse order.
        /// </summary>
        private void btnBackupSettings_Click(object sender, EventArgs e)
        {
            saveFileDialog.FileName = "backup.txt";

            DialogResult res = saveFileDialog.ShowDialog();
            if (res == DialogResult.OK)
            {
                var settings = new DBFunctions.SavedSettingsAll()
                {
                    SavedGridInfos = DBFunctions.SavedGridInfos,
                    SavedStringInfos = DBFunctions.SavedStringInfos,
                    SettingValues = DBFunctions.SettingValues
                };

                var serializedObject =  Newtonsoft.Json.JsonConvert.SerializeObject(settings);

                byte[] data = Encoding.UTF8.GetBytes(serializedObject);
                using (MemoryStream jsonStream = new MemoryStream(data))
                {
                    using (MemoryStream compressedStream = new MemoryStream())
                    {
                        // The GZipStream must be disposed before compressedStream is read, because
                        // disposal flushes the final block and the gzip footer. ToArray still
                        // works on a closed MemoryStream.
                        using (System.IO.Compression.GZipStream gs = new System.IO.Compression.GZipStream(compressedStream, System.IO.Compression.CompressionMode.Compress))
                        {
                            jsonStream.CopyTo(gs);
                        }

                        var backupText = Convert.ToBase64String(compressedStream.ToArray());
                        System.IO.File.WriteAllText(saveFileDialog.FileName, backupText);
                    }
                }


                    System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(saveFileDialog.FileName)); // Mono cannot shell-open a folder; explorer.exe is what Windows opens it with

            }
        }

        /// <summary>
        /// A failure in Base64 decoding, decompression, deserialization or saving is reported and
        /// ends the restore without a restart. The file read sits outside the try, so read errors
        /// are not caught here.
        /// </summary>
        private void btnRestoreSettings_Click(object sender, EventArgs e)
        {
            loadFileDialog.FileName = "backup.txt";

            var dialogResult = loadFileDialog.ShowDialog(this);
            if (dialogResult == DialogResult.OK)
            {
                string backupText = System.IO.File.ReadAllText(loadFileDialog.FileName);

                try
                {
                    byte[] raw = Convert.FromBase64String(backupText);
                    using (MemoryStream compressedStream = new MemoryStream(raw))
                    {
                        using (System.IO.Compression.GZipStream gs = new System.IO.Compression.GZipStream(compressedStream, System.IO.Compression.CompressionMode.Decompress))
                        {
                            using (MemoryStream jsonStream = new MemoryStream())
                            {
                                gs.CopyTo(jsonStream);
                                var unziped = jsonStream.ToArray();
                                var json = Encoding.UTF8.GetString(unziped);
                                var settings = Newtonsoft.Json.JsonConvert.DeserializeObject<DBFunctions.SavedSettingsAll>(json);
                                // Each part is written by its own SaveToDisk call; if a later call
                                // throws, the parts written before it are already on disk.
                                DBFunctions.SaveToDisk(settings.SettingValues);
                                DBFunctions.SaveToDisk(settings.SavedGridInfos);
                                DBFunctions.SaveToDisk(settings.SavedStringInfos);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Restore failed: " + ex.Message, "Error");
                    return;
                }

                // The restart makes the application load everything again from the restored files.
                Application.Restart();
            }
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("explorer.exe", DBFunctions.GetPath()); // Mono cannot shell-open a folder; explorer.exe is what Windows opens it with
        }

        /// <summary>
        /// Artnet, DMX and E131 show the universe controls, and E131 hides the localhost listener.
        /// DDP hides all of them and clears universe mode. Any other text leaves the controls
        /// unchanged. Every matched protocol overwrites chkUniverseMode, so a manual choice there
        /// lasts only until the protocol changes.
        /// </summary>
        private void ddlProtocol_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            if (ddlProtocol.Text == PROTOCOL_TYPE.Artnet.ToString() ||
                ddlProtocol.Text == PROTOCOL_TYPE.DMX.ToString())
            {
                chkUniverseMode.Checked = true;

                lblStartingUniverse.Visible = true;
                numStartingUniverse.Visible = true;
                lblBytesPerUniverse.Visible = true;
                numBytesPerUniverse.Visible = true;
                chkLocalArtnet.Visible = true;
            } else if (ddlProtocol.Text == PROTOCOL_TYPE.E131.ToString())
            {
                chkUniverseMode.Checked = true;

                lblStartingUniverse.Visible = true;
                numStartingUniverse.Visible = true;
                lblBytesPerUniverse.Visible = true;
                numBytesPerUniverse.Visible = true;
                chkLocalArtnet.Visible = false;
            }
            else if (ddlProtocol.Text == PROTOCOL_TYPE.DDP.ToString())
            {
                chkUniverseMode.Checked = false;

                lblStartingUniverse.Visible = false;
                numStartingUniverse.Visible = false;
                lblBytesPerUniverse.Visible = false;
                numBytesPerUniverse.Visible = false;
                chkLocalArtnet.Visible = false;
            }
        }
    }
}
