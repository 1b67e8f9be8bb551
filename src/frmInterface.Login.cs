/*
 * Logs in to one Twinkly string by IP address and registers it. On a login that returns a MAC
 * address, the device is stored in AllStrings under a key built from the address and added to the
 * tree view, filtered by installation when signed in to the web API. The universe bytes are then
 * rebuilt and the address leaves the retry list. A login without a MAC adds the address for retry
 * only when asked to; an exception always does, and it is logged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System.ComponentModel.DataAnnotations;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;


namespace Artnet2Twinkly
{
    public partial class frmInterface : RadForm
    {

        /// <summary>
        /// Grid is 1 and the rest follow in order, so TwinklyString is 2 and SubString is 5.
        /// </summary>
        public enum DeviceType
        {
            Grid = 1,
            TwinklyString,
            Category,
            Group,
            SubString
        }

        /// <summary>
        /// Returns the address it was given, or null when that address is null.
        /// </summary>
        private async Task<string> singleStringLogin(string? ipAddress, bool addToRetryList)
        {
            try
            {
                if (ipAddress == null)
                {
                    return null;
                }

                StringInfo? singleStringInfo = await Connection.Login(ipAddress);
                if (singleStringInfo?.Gestalt.MacAddress != null)
                {
                    var lastOctet = Convert.ToInt32(ipAddress.Split('.')[3]);
                    var thirdOctet = Convert.ToInt32(ipAddress.Split('.')[2]);
                    var addedToAllStrings = AllStrings.stringInfo.TryAdd((1000 * thirdOctet + lastOctet), singleStringInfo);

                    // True when no saved record has this MAC; the value is passed to
                    // AddStringToTreeview.
                    var hasNoSavedEntry = DBFunctions.SavedStringInfos.Where(i => i.MacAddress == singleStringInfo.Gestalt.MacAddress).Any() == false;

                    if (Program.GetIsLoggedIn())
                    {
                        var rootObject = TwinklyObject.GetObjectContainingDevice(singleStringInfo.Gestalt.DeviceName, singleStringInfo.Gestalt.MacAddress);
                        // An empty installation filter admits every device; otherwise the device's
                        // installation id must be in the filter, and a device unknown to the web
                        // API is left out with a message.
                        if(DBFunctions.SettingValues.InstallationsFilter.ToList().Contains(rootObject?.installation?.id?.ToString()) || DBFunctions.SettingValues.InstallationsFilter.Length == 0)
                        {
                            var addedtotreeview = false;

                            // Up to three attempts; once AddStringToTreeview returns true, the
                            // remaining passes do nothing.
                            for (int retryAttempts = 0; retryAttempts < 3; retryAttempts++)
                            {
                                if (!addedtotreeview)
                                {
                                    addedtotreeview = AddStringToTreeview(singleStringInfo, hasNoSavedEntry);
                                }
                            }
                        }
                        else
                        {
                            if(rootObject == null)
                            {
                                MessageBox.Show("Device found that is not known to Twinkly.  It will not appear in the treeview unless you are logged out of their servers.");
                            }
                        }
                        
                    }
                    else
                    {
                        var addedtotreeview = false;
                        for (int retryAttempts = 0; retryAttempts < 3; retryAttempts++)
                        {
                            if (!addedtotreeview)
                            {
                                addedtotreeview = AddStringToTreeview(singleStringInfo, hasNoSavedEntry);
                            }
                        }
                    }


                    // Runs for every login that returned a MAC, whether or not the tree view
                    // accepted the device.
                    AllStrings.InitializeUniverseBytes();
                    retryList.Remove(ipAddress);
                }
                else
                {
                    if (addToRetryList)
                    {
                        AddToRetryList(ipAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions always queue the address for retry, even when addToRetryList is
                // false, and the message goes to the error log.
                AddToRetryList(ipAddress);
                DBFunctions.AddErrorLogEntry("singleStringLogin - ip address:" + ipAddress, ex.Message);
            }

            return ipAddress;
        }
    }

}
