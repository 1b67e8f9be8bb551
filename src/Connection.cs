/*
 * Talks to networked LED string controllers over their local HTTP API. It finds this machine's
 * IPv4 addresses and probes candidate addresses for a controller. It logs in with a random
 * challenge and reads or writes status, brightness, mode, layout, timer, group and LED count.
 * Login is the main path: whether the device answers the info endpoint picks the challenge length
 * and the v1 or v2 URL prefix, then the returned token is stored before gestalt, layout, config
 * and movie config are fetched in that order. Most calls reuse the HttpClient held on each
 * StringInfo after calling SetDefaultHeaders on it, and record raw responses through the
 * DBFunctions logs. It also checks a remote page for a newer program version.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Numerics;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.GridView.GroupTemplate;

namespace Artnet2Twinkly
{
    class Connection
    {
        /// <summary>
        /// Counts every successful info-endpoint reply seen by IsWiredPro for the life of the
        /// process and is never reset here. Without the EnablePro license flag, only the first such
        /// reply is treated as a pro device. Each successful call adds one, so probing the same
        /// address twice counts it twice.
        /// </summary>
        private static int foundProDevicesCount = 0;
        public static async void CheckForNewVersion(frmInterface form)
        {
            try
            {
                Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                string version = String.Format("{0}.{1}.{2}.{3}", ver.Major, ver.Minor, ver.Build, ver.Revision);

                if (DBFunctions.License.DisableUpdateCheck == false)
                {
                    using (var client = new HttpClient())
                    {
                        // The UTC date appended as a query value makes the requested URL differ
                        // from one day to the next.
                        using (HttpResponseMessage result = await client.GetAsync("https://versioncheck.example/post/artnet2twinkly-latest-version?time=" + DateTime.UtcNow.ToLongDateString()))
                        {
                            string response = await result.Content.ReadAsStringAsync();
                            // The patterns match HTML-escaped tag text, so the page is searched as
                            // raw text rather than parsed; a missing tag gives an empty capture.
                            Regex regex = new Regex(@"&lt;ver&gt;(.*)&lt;/ver&gt;");
                            string newver = regex.Match(response).Groups[1].ToString();

                            regex = new Regex(@"&lt;update&gt;(.*)&lt;/update&gt;");
                            string description = regex.Match(response).Groups[1].ToString();

                            form.SetLatestVersion(newver);
                            // The notice appears at most once per remote version: after it is
                            // shown, that version is stored as IgnoreVersion and saved to disk, so
                            // later checks skip it.
                            if (newver != version && newver != DBFunctions.SettingValues.IgnoreVersion)
                            {
                                MessageBox.Show(description, "New Version Available:  " + newver);
                                DBFunctions.SettingValues.IgnoreVersion = newver;
                                DBFunctions.SaveToDisk(DBFunctions.SettingValues);
                            }

                        }

                    }
                }
                else
                {
                    // With update checks disabled, no request is made and the form is given the
                    // running version as the latest one.
                    form.SetLatestVersion(version);
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Fills a buffer from the cryptographic random generator and Base64-encodes it. Non-pro
        /// devices get 4 bytes, which encode to 8 characters with padding; pro devices get 32
        /// bytes, which encode to 44 characters. The encoded challenge is written to the
        /// initialization log before it is returned.
        /// </summary>
        static string GenerateChallengeKey(bool proDevice = false)
        {
            int keyLength = 4;
            if (proDevice)
                keyLength = 32;

            byte[] randomKey = new byte[keyLength];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(randomKey);
            }
            string base64KeyString = System.Convert.ToBase64String(randomKey);
            DBFunctions.AddInitializationLogEntry("GenerateChallengeKey", base64KeyString);
            return base64KeyString;
        }

        /// <summary>
        /// Masks the authentication_token value in a JSON response before it is logged, for example
        /// "authentication_token" : "abc" becomes "authentication_token":"***". Null or empty input
        /// is returned unchanged; text without that key passes through as is.
        /// </summary>
        private static string HideToken(string response)
        {
            if (string.IsNullOrEmpty(response))
                return response;
            return Regex.Replace(response, "\"authentication_token\"\\s*:\\s*\"[^\"]*\"", "\"authentication_token\":\"***\"");
        }

        /// <summary>
        /// Target for JsonConvert.PopulateObject in GetLedMovieConfig; the lower-case property
        /// names line up with the keys of the device's "group" JSON object.
        /// </summary>
        public class group
        {

            public int size { get; set; } = 0;
            public int offset { get; set; } = 0;
            public string mode { get; set; }
            public string uid { get; set; }
        }

        /// <summary>
        /// Collects IPv4 addresses only from interfaces that are up and have at least one gateway,
        /// skipping loopback addresses. Any exception shows a message box and returns whatever was
        /// gathered before it, which may be an empty array.
        /// </summary>
        public static string[] GetAllLocalIPs()
        {
            List<string> ipv4Addresses = new List<string>();
            try
            {
                // Get a list of all network interfaces (usually one per network card, dialup, and VPN connection) 
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (NetworkInterface network in networkInterfaces)
                {
                    if (network.OperationalStatus == OperationalStatus.Up)
                    {
                        // Read the IP configuration for each network 
                        IPInterfaceProperties properties = network.GetIPProperties();

                        // Each network interface may have multiple IP addresses 
                        if (properties.GatewayAddresses.Count == 0)
                            continue;
                        // An interface can carry several unicast addresses, so each one is
                        // filtered separately.
                        foreach (UnicastIPAddressInformation address in properties.UnicastAddresses)
                        {
                            // We're only interested in IPv4 addresses for now 
                            if (address.Address.AddressFamily != AddressFamily.InterNetwork)
                                continue;

                            // Ignore loop-back addresses (e.g., 127.0.0.1) 
                            if (IPAddress.IsLoopback(address.Address))
                                continue;
                            ipv4Addresses.Add(address.Address.ToString());
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("Unable to reach network.");
            }
            return ipv4Addresses.ToArray();
        }
        /// <summary>
        /// When the process is not elevated and the caller did not ask for the network address, the
        /// loopback address is returned without touching the network. Otherwise the outgoing
        /// interface address is found. On failure a message box is shown and loopback is used, so
        /// callers always get a dotted IPv4 string.
        /// </summary>
        public static string GetLocalIP(bool returnNetworkIP = false)
        {
            string returnValue;
            if (!Program.GetIsElevated() && returnNetworkIP == false)
            {
                returnValue = "127.0.0.1";
            }
            else
            {

                try
                {
                    // Connecting a UDP socket sends no packet; it only makes the OS choose a
                    // route, so LocalEndPoint then holds the address of the interface that route
                    // would use.
                    using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
                    {
                        socket.Connect("8.8.8.8", 65530);
                        IPEndPoint endPoint = socket.LocalEndPoint as IPEndPoint;
                        returnValue = endPoint.Address.ToString();
                    }

                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("Unable to reach network.");
                    returnValue = "127.0.0.1";
                }
            }

            DBFunctions.AddInitializationLogEntry("GetLocalIP_fromStringSearch=" + returnNetworkIP.ToString(), "localip=" + returnValue);
            return returnValue;
        }

        /// <summary>
        /// Replaces the last octet of the network-facing local address. For example a.b.c.20 with
        /// "57" gives a.b.c.57. If GetLocalIP falls back to loopback, the result is 127.0.0.x. The
        /// new value is inserted as given, without range checks.
        /// </summary>
        public static string BuildNewIPString(string newHostID)
        {
            string ipWithChangedID = "";
            string[] hostIdSplit = GetLocalIP(true).Split('.');
            hostIdSplit[3] = newHostID;

            ipWithChangedID = String.Join(".", hostIdSplit);

            return ipWithChangedID;
        }
        /// <summary>
        /// Builds the directed broadcast address by inverting each mask byte and OR-ing it with the
        /// address byte. For example, mask bytes 255,255,255,0 become 0,0,0,255, and OR-ing with
        /// address bytes w,x,y,7 gives w,x,y,255. Only IPv4 works, since GetSubnetMask matches IPv4
        /// entries and throws for anything else.
        /// </summary>
        public static IPAddress GetBroadcastAddress(string ip)
        {
            IPAddress address = IPAddress.Parse(ip);
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = GetSubnetMask(address).GetAddressBytes();

            if (ipAdressBytes.Length != subnetMaskBytes.Length)
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

            // The loop is fixed at four bytes, matching the IPv4 lengths checked just above.
            for (int i = 0; i < 4; i++)
            {
                subnetMaskBytes[i] = (byte)(subnetMaskBytes[i] ^ 255);

                subnetMaskBytes[i] |= ipAdressBytes[i];
            }

            return new IPAddress(subnetMaskBytes);
        }
        /// <summary>
        /// Searches every adapter, whatever its status, for a unicast IPv4 entry equal to the given
        /// address and returns that entry's mask. It throws ArgumentException when no adapter owns
        /// the address, and GetBroadcastAddress does not catch it.
        /// </summary>
        public static IPAddress GetSubnetMask(IPAddress address)
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation unicastIPAddressInformation in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        if (address.Equals(unicastIPAddressInformation.Address))
                        {
                            return unicastIPAddressInformation.IPv4Mask;
                        }
                    }
                }
            }
            throw new ArgumentException(string.Format("Can't find subnetmask for IP address '{0}'", address));
        }

        /// <summary>
        /// Probes one address for a controller. The info endpoint is tried first, then the v1
        /// status call. The address is returned on either success and an empty string otherwise, so
        /// callers filter results by emptiness. The IsWiredPro probe also advances the shared
        /// pro-device count.
        /// </summary>
        public static async Task<string> DiscoverString(string ipAddress)
        {
            if (await IsWiredPro(ipAddress) == true)
            {
                DBFunctions.AddInitializationLogEntry("DiscoverString", ipAddress + ": found a wired pro string here");
                return ipAddress;
            }
            if (await GetStatus(ipAddress))
            {
                DBFunctions.AddInitializationLogEntry("DiscoverString", ipAddress + ": found a string here");
                return ipAddress;
            }
            else
            {
                DBFunctions.AddInitializationLogEntry("DiscoverString", ipAddress + ": not found or not a string");
                return "";
            }
        }
        /// <summary>
        /// True only when the status reply is JSON whose "code" field is "1000". Timeouts, refused
        /// connections and non-JSON bodies land in the catch and give false. It uses a new
        /// HttpClient with its default timeout, not the client on StringInfo.
        /// </summary>
        private static async Task<bool> GetStatus(string ipAddress)
        {
            string textBaseUrl = "http://" + ipAddress + "/xled/v1/status";
            bool ret = false;
            try
            {
                using (var client = new HttpClient())
                {
                    Uri endPoint = new Uri(textBaseUrl, UriKind.Absolute);
                    HttpResponseMessage result = await client.GetAsync(endPoint);
                    string response = await result.Content.ReadAsStringAsync();
                    var jObject = Newtonsoft.Json.Linq.JObject.Parse(response);
                    var code = jObject["code"]?.ToString() ?? "";
                    if (code == "1000")
                    {
                        ret = true;
                    }

                    DBFunctions.AddInitializationLogEntry("GetStatus", "url: " + textBaseUrl + "; return = " + jObject.ToString());
                }

            }

            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                ret = false;
            }



            return ret;


        }

        /// <summary>
        /// Any success status from the info endpoint counts as a pro device found and increments
        /// the shared counter. It returns true only with a valid license key and either EnablePro
        /// or this being the first one found. Example: with EnablePro off, the second device that
        /// answers pushes the count to 2 and is reported false, so it is handled through the v1
        /// paths.
        /// </summary>
        public static async Task<bool> IsWiredPro(string ipAddress)
        {
            string textBaseUrl = "http://" + ipAddress + "/xled/info";

            using (var client = new HttpClient())
            {
                try
                {

                    Uri endPoint = new Uri(textBaseUrl, UriKind.Absolute);
                    HttpResponseMessage result = await client.GetAsync(endPoint);
                    if (result.IsSuccessStatusCode)
                    {
                        foundProDevicesCount += 1;
                        if (DBFunctions.License.IsAValidKey == true && (DBFunctions.License.EnablePro == true || foundProDevicesCount == 1))
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                    return false;
                }



                return false;
            }

        }
        /// <summary>
        /// Reads the "mac" field from the info endpoint. It returns null on a non-success status or
        /// any exception, including a reply with no "mac" key, where calling ToString on the
        /// missing token throws inside the try.
        /// </summary>
        public static async Task<string> GetProMacAddress(string ipAddress)
        {
            string textBaseUrl = "http://" + ipAddress + "/xled/info";
            using (var client = new HttpClient())
            {
                try
                {

                    Uri endPoint = new Uri(textBaseUrl, UriKind.Absolute);
                    HttpResponseMessage result = await client.GetAsync(endPoint);
                    if (result.IsSuccessStatusCode)
                    {
                        var response = await result.Content.ReadAsStringAsync();
                        var jObject = Newtonsoft.Json.Linq.JObject.Parse(response);

                        return (jObject["mac"]).ToString();
                    }
                }
                catch
                {

                }



                return null;
            }

        }
        /// <summary>
        /// Logs in again to a device already held in AllStrings, found by its OAuth IP address.
        /// First throws when no entry has that IP, and the catch turns this into false. The flow
        /// mirrors Login: post a fresh challenge, replace the OAuth data, validate the token, then
        /// build a new Frame. Only when all of that succeeds is the entry updated and true
        /// returned.
        /// </summary>
        public static async Task<bool> RefreshOauth(string ipAddress)
        {
            bool ret = false;
            try
            {
                StringInfo stringInfo = new StringInfo();

                var foundStringInfo = AllStrings.stringInfo.Where(x => x.Value.OAuth.IPAddress == ipAddress).First();
                stringInfo = null;
                AllStrings.stringInfo.TryGetValue(foundStringInfo.Key, out stringInfo);
                HttpContent challengeKey = new StringContent(JsonConvert.SerializeObject(new
                {
                    challenge = GenerateChallengeKey(stringInfo.IsWiredPro)
                }), Encoding.UTF8, "application/json");
                string textBaseUrl;
                if (stringInfo.IsWiredPro == true)
                {
                    textBaseUrl = "http://" + stringInfo.OAuth.IPAddress + "/xled/v2/login";

                    // For the v2 login the charset parameter is cleared, so the Content-Type
                    // header is sent as plain application/json.
                    challengeKey.Headers.ContentType.CharSet = "";
                }
                else
                {
                    textBaseUrl = "http://" + stringInfo.OAuth.IPAddress + "/xled/v1/login";

                }

                stringInfo.SetDefaultHeaders();
                HttpResponseMessage result = await stringInfo.httpClient.PostAsync(new Uri(textBaseUrl, UriKind.Absolute), challengeKey);
                if (result.IsSuccessStatusCode)
                {
                    string response = await result.Content.ReadAsStringAsync();
                    stringInfo.OAuth = JsonConvert.DeserializeObject<OAuth>(response);
                    // TokenExpirationLength from the reply is treated as minutes and converted to
                    // an absolute UTC expiry.
                    stringInfo.OAuth.ExpirationTimeUTC = DateTime.UtcNow.AddMinutes(stringInfo.OAuth.TokenExpirationLength);
                    // Success means either the top-level Response_code or the nested result.code
                    // equals 1000. In any other case nothing more happens and ret stays false.
                    if (stringInfo.OAuth.Response_code != 1000 && stringInfo.OAuth.result?.code != 1000)
                    {

                    }
                    else
                    {
                        // Deserializing replaced the whole OAuth object, so the IP address is set
                        // on it again.
                        stringInfo.OAuth.IPAddress = ipAddress;

                        // SetDefaultHeaders is called again now that OAuth holds the new login
                        // reply.
                        stringInfo.SetDefaultHeaders();

                        var valid = await stringInfo.ValidateToken();
                        if (valid == true)
                        {
                            stringInfo.Frame = new Frame(stringInfo); ;
                            // TryUpdate replaces the entry only if it still compares equal to the
                            // value read at the start.
                            AllStrings.stringInfo.TryUpdate(foundStringInfo.Key, stringInfo, foundStringInfo.Value);
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Creates a StringInfo for one address and logs in. Null is returned only when an
        /// exception occurs. A rejected login or a reply without code 1000 still returns the
        /// object, but Gestalt, Layout, Config, LedMovieConfig and Frame stay unset, so callers
        /// must check those before use.
        /// </summary>
        public static async Task<StringInfo> Login(string ipAddress)
        {
            StringInfo singleStringInfo = new StringInfo();

            // The pro check runs before the challenge is built because it decides the challenge
            // length and the API prefix.
            singleStringInfo.IsWiredPro = await IsWiredPro(ipAddress);

            try
            {
                HttpContent challengeKey = new StringContent(JsonConvert.SerializeObject(new
                {
                    challenge = GenerateChallengeKey(singleStringInfo.IsWiredPro)
                }), Encoding.UTF8, "application/json");
                string baseUrl;
                if (singleStringInfo.IsWiredPro == true)
                {
                    

                    baseUrl = "http://" + ipAddress + "/xled/v2/";
                    DBFunctions.AddInitializationLogEntry("Login (to " + ipAddress + ")", "Detected string as pro device.");
                    challengeKey.Headers.ContentType.CharSet = "";
                }
                else
                {
                    baseUrl = "http://" + ipAddress + "/xled/v1/";

                }
                string textBaseUrl = baseUrl + "login";
                singleStringInfo.SetDefaultHeaders();
                // The timeout is set before the first request, because HttpClient refuses Timeout
                // changes once it has sent one.
                singleStringInfo.httpClient.Timeout = TimeSpan.FromSeconds(5);
                HttpResponseMessage result = await singleStringInfo.httpClient.PostAsync(new Uri(textBaseUrl, UriKind.Absolute), challengeKey);
                if (result.IsSuccessStatusCode)
                {
                    string response = await result.Content.ReadAsStringAsync();
                    // The token is masked before the successful login reply is written to the log.
                    DBFunctions.AddInitializationLogEntry("Login (to " + ipAddress + ")", "Oauth result: " + HideToken(response));
                    singleStringInfo.OAuth = JsonConvert.DeserializeObject<OAuth>(response);
                    singleStringInfo.OAuth.ExpirationTimeUTC = DateTime.UtcNow.AddMinutes(singleStringInfo.OAuth.TokenExpirationLength);
                    if (singleStringInfo.OAuth.Response_code != 1000 && singleStringInfo.OAuth.result?.code != 1000)
                    {

                    }
                    else
                    {
                        singleStringInfo.OAuth.IPAddress = ipAddress;

                        singleStringInfo.SetDefaultHeaders();

                        // The validation result is not checked here; setup continues either way.
                        await singleStringInfo.ValidateToken();

                        // Gestalt must be read first: GetConfig reads device_config ports from it,
                        // and GetLayout reads DeviceName and ProductCode.
                        singleStringInfo.Gestalt = await GetGestalt(baseUrl, singleStringInfo);
                        singleStringInfo.Layout = await GetLayout(baseUrl, singleStringInfo);
                        singleStringInfo.Config = await GetConfig(baseUrl, singleStringInfo);
                        singleStringInfo.LedMovieConfig = await GetLedMovieConfig(baseUrl, singleStringInfo);

                        singleStringInfo.Frame = new Frame(singleStringInfo);


                    }
                }
                else
                {
                    // A failed login still has its body logged, then falls through and returns the
                    // partly filled object.
                    string response = await result.Content.ReadAsStringAsync();
                    DBFunctions.AddInitializationLogEntry("Login (to " + ipAddress + ")", "Oauth result: " + response);
                    
                }

            }
            catch (Exception)
            {
                return null;


            }
            return singleStringInfo;
        }
        /// <summary>
        /// A token counts as valid when GetMode returns a non-empty mode that is not exactly the
        /// InvalidToken constant. Timeouts and network errors give an empty string and therefore
        /// false.
        /// </summary>
        public static async Task<bool> ValidateOAuth(StringInfo stringInfo)
        {
            var mode = await (GetMode(stringInfo));
            var result = !string.IsNullOrEmpty(mode) && mode != Mode.InvalidToken;
            DBFunctions.AddInitializationLogEntry("ValidateOauth: " + stringInfo.OAuth.IPAddress, result.ToString());

            return result;
        }


        /// <summary>
        /// Reads gestalt with a new HttpClient rather than the authenticated one on StringInfo.
        /// Non-pro devices without BytesPerLed derive it from the LED profile length, so "RGB"
        /// gives 3 and "RGBW" gives 4. Pro devices take it from device_config, fetch the MAC
        /// separately and copy the profile across. Network and parse errors are not caught here.
        /// </summary>
        public static async Task<Gestalt> GetGestalt(string url, StringInfo stringInfo)
        {
            using (var client = new HttpClient())
            {
                Uri endPoint = new Uri(url + "gestalt", UriKind.Absolute);
                HttpResponseMessage result = await client.GetAsync(endPoint);
                string response = await result.Content.ReadAsStringAsync();

                DBFunctions.AddInitializationLogEntry("GetGestalt (url: " + url + ")", response.ToString());

                var gestalt = Newtonsoft.Json.JsonConvert.DeserializeObject<Gestalt>(response);
                if (stringInfo.IsWiredPro == false)
                {
                    if (gestalt.BytesPerLed == null)
                        gestalt.BytesPerLed = gestalt.LedProfile.Length;
                }
                else
                {
                    gestalt.BytesPerLed = gestalt.device_config.led_profile.Length;
                    gestalt.MacAddress = await GetProMacAddress(stringInfo.OAuth.IPAddress);


                    gestalt.LedProfile = gestalt.device_config.led_profile;
                }
                // Offline only: the first step fills in the MAC of a saved entry matched by IP,
                // which lets the second step find that same entry by MAC and copy the device name
                // into it.
                if (Program.GetIsLoggedIn() == false)
                {
                    var foundStringInfo = DBFunctions.SavedStringInfos.Where(x => string.IsNullOrEmpty(x.MacAddress) && x.IPAddress == stringInfo.OAuth.IPAddress).FirstOrDefault();
                    if (foundStringInfo != null)
                    {
                        foundStringInfo.MacAddress = gestalt.MacAddress;
                    }

                    foundStringInfo = DBFunctions.SavedStringInfos.Where(x => !string.IsNullOrEmpty(x.MacAddress) && x.MacAddress == gestalt.MacAddress).FirstOrDefault();
                    if (foundStringInfo != null && foundStringInfo.StringName != gestalt.DeviceName
                        && gestalt.DeviceName != null)
                    {
                        foundStringInfo.StringName = gestalt.DeviceName;
                    }
                }

                return gestalt;
            }
        }

        /// <summary>
        /// Pro devices are not queried. One LEDString is built per port from its first substring's
        /// length, with IDs running on from the previous port; ports of 100 and 150 LEDs give
        /// sections (0,100) and (100,150). Other devices read led/config from the device.
        /// </summary>
        public static async Task<Config> GetConfig(string url, StringInfo singleStringInfo)
        {
            Config config = new Config();
            if (singleStringInfo.IsWiredPro == true)
            {
                var activePortCount = singleStringInfo.Gestalt.device_config.ports.Count;
                // Only strings[0] of each port is read, so extra substrings on a port add nothing
                // to the mapping.
                config.Strings = new LEDString[activePortCount];
                int startId = 0;
                for (int i = 0; i < activePortCount; i++)
                {
                    config.Strings[i] = new LEDString
                    {
                        FirstLedID = startId,
                        Length = singleStringInfo.Gestalt.device_config.ports[i].strings[0].len,
                    };
                    startId += singleStringInfo.Gestalt.device_config.ports[i].strings[0].len;
                }

                DBFunctions.AddInitializationLogEntry("GetConfig", "detected as wired pro.  " + activePortCount.ToString() + " substrings mapped.");
            }
            else
            {
                Uri endPoint = new Uri(url + "led/config", UriKind.Absolute);
                HttpResponseMessage result = await singleStringInfo.httpClient.GetAsync(endPoint);
                string response = await result.Content.ReadAsStringAsync();
                DBFunctions.AddInitializationLogEntry("GetConfig (url: " + url + ")", response.ToString());

                config = Newtonsoft.Json.JsonConvert.DeserializeObject<Config>(response);

                foreach (var stringSection in config.Strings)
                {
                    // A section reported as starting at 0 with length 0 is given a length of 64,
                    // but only when IsTwinklySquare accepts the product code; other products keep
                    // zero.
                    if (stringSection.FirstLedID == 0 && stringSection.Length == 0)
                    {
                        if (TwinklyWebApi.IsTwinklySquare(singleStringInfo.Gestalt.ProductCode))
                        {

                            stringSection.Length = 64;

                        }

                    }

                }
            }
            return config;
        }

        /// <summary>
        /// For non-pro devices the full layout is read from the device. When logged in, a cloud
        /// layout found by MAC, or by device name if the MAC is empty, replaces it. A group gets
        /// the layout for this grouped device; otherwise the root object's layout is converted at
        /// offset 0,0. Exceptions from the cloud lookup are swallowed and leave the local layout in
        /// place. The result may be null.
        /// </summary>
        public static async Task<Layout> GetLayout(string url, StringInfo singleStringInfo)
        {
            Layout layout = null;

            if (singleStringInfo.IsWiredPro == false)
            {
                Uri endPoint = new Uri(url + "led/layout/full", UriKind.Absolute);

                HttpResponseMessage result = await singleStringInfo.httpClient.GetAsync(endPoint);
                string response = await result.Content.ReadAsStringAsync();

                DBFunctions.AddInitializationLogEntry("GetLayout (string: " + singleStringInfo.Gestalt.DeviceName + ")", response.ToString());

                // This exact body marks the device as first generation and leaves the layout null.
                if (response == "Resource not found.")
                {
                    singleStringInfo.IsGen1 = true;
                }
                else
                if (response != "Resource not found." && response.Contains("2404") == false)
                {
                    // Bodies containing "2404" skip this step, so the layout stays null.
                    // ComputeMappedCoordinates runs right after parsing, before anything reads the
                    // mapped coordinates.
                    layout = Newtonsoft.Json.JsonConvert.DeserializeObject<Layout>(response);
                    layout.ComputeMappedCoordinates(true);
                }
            }

            if (Program.GetIsLoggedIn() == true)
            {

                try
                {
                    TwinklyObject.RootObject rootObject;
                    if (!string.IsNullOrEmpty(singleStringInfo.Gestalt?.MacAddress))
                        rootObject = TwinklyObject.GetMatchingRootObjectByMacAddress(singleStringInfo.Gestalt?.MacAddress);
                    else rootObject = TwinklyObject.GetMatchingRootObjectByName(singleStringInfo.Gestalt?.DeviceName);

                    if (rootObject != null)
                    {
                        if (TwinklyObject.GetIsAGroup(rootObject?.name))
                        {
                            layout = TwinklyObject.GetStringLayoutForGroupedDevice(singleStringInfo.Gestalt.DeviceName, singleStringInfo.Gestalt.MacAddress);
                        }
                        else
                            layout = rootObject?.layout.GetConvertedLayout(0, 0);
                    }
                }
                catch (Exception)
                {
                }
            }

            // When the sort setting is on, mapped coordinates are ordered by Y and then X, and
            // their original indexes are kept as a lookup list. For example, index 0 at (1,0),
            // index 1 at (0,0) and index 2 at (0,1) produce [1,0,2].
            if( TwinklyWebApi.IsTwinklySquare(singleStringInfo.Gestalt.ProductCode))
            {
                if(DBFunctions.SettingValues.SortTwinklySquareMapping && layout != null)
                {
                    var mappedCoordinates = layout.GetMappedCoordinates();
                    mappedCoordinates = mappedCoordinates.OrderBy(i => i.Y).ThenBy(i => i.X).ToList();

                    layout.TwinklySquareGridConversionIndex = mappedCoordinates.Select(x => x.Index).ToList();
                }
            }
            return layout;
        }
        /// <summary>
        /// Uses the v2 path for pro devices and v1 otherwise. The GET sits outside the try, so
        /// network failures throw to the caller; only a body that fails to deserialize gives null.
        /// </summary>
        public static async Task<int?> GetBrightness(StringInfo singleStringInfo)
        {
            Brightness brightness = new Brightness();
            var path = "";

            if (singleStringInfo.IsWiredPro == true)
            {
                path = "/xled/v2/led/out/brightness";
            }
            else
            {
                path = "/xled/v1/led/out/brightness";

            }

            Uri endPoint = new Uri("http://" + singleStringInfo.OAuth.IPAddress + path, UriKind.Absolute);
            HttpResponseMessage result = await singleStringInfo.httpClient.GetAsync(endPoint);
            string response = await result.Content.ReadAsStringAsync();

            DBFunctions.AddInitializationLogEntry("GetBrightness (string: " + singleStringInfo.Gestalt.DeviceName + ")", response.ToString());

            try
            {
                brightness = Newtonsoft.Json.JsonConvert.DeserializeObject<Brightness>(response);

            }
            catch
            {
                return null;
            }
            return brightness.Value;
        }
        /// <summary>
        /// Posts brightness as an enabled absolute value, type A. True only on a success status;
        /// exceptions are written to the error log and give false.
        /// </summary>
        public static async Task<bool> SetBrightness(StringInfo singleStringInfo, int brightness)
        {
            var path = "";

            if (singleStringInfo.IsWiredPro == true)
            {
                path = "/xled/v2/led/out/brightness";
            }
            else
            {
                path = "/xled/v1/led/out/brightness";

            }

            Uri endPoint = new Uri("http://" + singleStringInfo.OAuth.IPAddress + path, UriKind.Absolute);
            string body = "{\"mode\":\"enabled\",\"type\":\"A\",\"value\":" + brightness + "}";
            try
            {
                HttpContent content = new StringContent(body, Encoding.UTF8, "application/json");
                HttpResponseMessage result = await singleStringInfo.httpClient.PostAsync(endPoint, content);
                if (result.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                DBFunctions.AddErrorLogEntry("SetBrightness", ex.Message);
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Always uses the v1 group endpoint and sets the device as a slave under the given uid,
        /// inserted directly into the JSON text. True only on a success status.
        /// </summary>
        public static async Task<bool> SetGroup(StringInfo singleStringInfo, string groupName)
        {
            Uri endPoint = new Uri("http://" + singleStringInfo.OAuth.IPAddress + "/xled/v1/application/group", UriKind.Absolute);
            string body = "{\"group\":{\"mode\":\"slave\",\"uid\":\"" + groupName + "\",\"compat_mode\":0}}";
            try
            {
                HttpContent content = new StringContent(body, Encoding.UTF8, "application/json");
                HttpResponseMessage result = await singleStringInfo.httpClient.PostAsync(endPoint, content);
                if (result.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                DBFunctions.AddErrorLogEntry("SetGroup", ex.Message);
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }
        }

        public static async Task<bool> SetTimer(double now, double startTime, double endTime, StringInfo singleStringInfo)
        {
            Uri endPoint = new Uri("http://" + singleStringInfo.OAuth.IPAddress + "/xled/v1/timer", UriKind.Absolute);
            // The current time is formatted with the invariant culture so the decimal separator is
            // always a dot. Start and end times are truncated to whole numbers, and the time zone
            // string is fixed rather than taken from the machine.
            string body = "{ \"time_now\":" + now.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",\"time_on\":" + (int)startTime + ",\"time_off\":" + (int)endTime + ",\"tz\":\"CST6CDT,M3.2.0,M11.1.0\"}";
            try
            {
                HttpContent content = new StringContent(body, Encoding.UTF8, "application/json");
                HttpResponseMessage result = await singleStringInfo.httpClient.PostAsync(endPoint, content);
                if (result.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                DBFunctions.AddErrorLogEntry("SetTimer", ex.Message);
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes a single string section starting at LED 0 with the new length, so a device config
        /// with several sections is replaced by one. The v1 path is used for every device.
        /// </summary>
        public static async Task<bool> SetLedCount(StringInfo singleStringInfo, int newLength)
        {
            Uri endPoint = new Uri("http://" + singleStringInfo.OAuth.IPAddress + "/xled/v1/led/config", UriKind.Absolute);
            string body = "{ \"strings\":[{ \"first_led_id\":0,\"length\":" + newLength + "}]}";
            try
            {
                HttpContent content = new StringContent(body, Encoding.UTF8, "application/json");
                HttpResponseMessage result = await singleStringInfo.httpClient.PostAsync(endPoint, content);
                if (result.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                DBFunctions.AddErrorLogEntry("SetLedCount", ex.Message);
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// The device update runs first and only warns on failure. The cloud upload then runs only
        /// when logged in. Outcomes are reported through message boxes, and the method returns true
        /// in every case, so callers cannot tell success from failure by the result.
        /// </summary>
        public static async Task<bool> UploadLayoutChangesToCloudAndDevices(StringInfo singleStringInfo)
        {

            var sendResult = await SendLayoutToString(singleStringInfo);
            if (sendResult == false)
            {
                MessageBox.Show("Sending layout to device(s) failed.  Possible loss of oauth, device is off, or Pro device.  This will correct automatically when you apply an effect.", "Warning");
            }

            if (Program.GetIsLoggedIn() == true)
            {
                var uploadSuccessful = await TwinklyObject.UploadLayout(singleStringInfo, false);
                if (uploadSuccessful == true)
                {
                    MessageBox.Show("Upload to Twinkly successful.  Please log out and log-in again in the mobile app to see the updated layout.", "Upload Success");
                }
                else
                {
                    MessageBox.Show("Upload to Twinkly failed.  Please check internet and login status and try again.", "Upload Failure");

                }
            }
            else
            {
                MessageBox.Show("Upload to Twinkly failed.  You are not logged in.", "Upload Failure");
            }


            return true;


        }
        /// <summary>
        /// When logged in, every device in the cloud object containing this one gets its own
        /// grouped coordinates, with the object's aspect ratios. Each post goes to the StringInfo
        /// in AllStrings with a matching MAC. A failure on one device sets the result false but the
        /// loop continues. When offline, this device's local layout is posted with aspect ratios of
        /// 1. Both branches use the v1 layout path.
        /// </summary>
        public static async Task<bool> SendLayoutToString(StringInfo singleStringInfo)
        {
            var deviceName = singleStringInfo.Gestalt.DeviceName;
            var macAddress = singleStringInfo.Gestalt.MacAddress;

            if (Program.GetIsLoggedIn() == true)
            {
                var twinklyObject = TwinklyObject.GetObjectContainingDevice(deviceName, macAddress);
                bool ret = true;

                foreach (var device in twinklyObject.devices)
                {
                    var body = new
                    {
                        aspectXY = twinklyObject.layout.aspectXY,
                        aspectXZ = twinklyObject.layout.aspectXZ,
                        coordinates = TwinklyObject.GetStringLayoutForGroupedDevice(device.device.name, null)?.Coordinates,
                        source = singleStringInfo.Layout.Source,
                        synthesized = false
                    };

                    // No matching StringInfo leaves this null; the next access then throws inside
                    // the try, is logged, and counts as a failure for that device.
                    var tempStringInfo = AllStrings.stringInfo.Where(x => x.Value.Gestalt.MacAddress == device.device.mac).Select(x => x.Value).FirstOrDefault();

                    try
                    {
                        Uri endPoint;
                        string textBaseUrl;
                        textBaseUrl = "http://" + tempStringInfo.OAuth.IPAddress + "/xled/v1/led/layout/full";
                        endPoint = new Uri(textBaseUrl, UriKind.Absolute);
                        HttpContent content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                        HttpResponseMessage result = await tempStringInfo.httpClient.PostAsync(endPoint, content);
                        if (result.IsSuccessStatusCode == false)
                        {
                            ret = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        DBFunctions.AddErrorLogEntry("UploadLayout", ex.Message);
                        System.Diagnostics.Debug.WriteLine(ex.Message);
                        ret = false;
                    }
                }

                return ret;
            }
            else
            {
                var body = new
                {
                    aspectXY = 1,
                    aspectXZ = 1,
                    coordinates = singleStringInfo.Layout.Coordinates,
                    source = singleStringInfo.Layout.Source,
                    synthesized = false
                };

                try
                {
                    Uri endPoint;
                    string textBaseUrl;


                    textBaseUrl = "http://" + singleStringInfo.OAuth.IPAddress + "/xled/v1/led/layout/full";
                    endPoint = new Uri(textBaseUrl, UriKind.Absolute);
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    HttpResponseMessage result = await singleStringInfo.httpClient.PostAsync(endPoint, content);
                    if (result.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    DBFunctions.AddErrorLogEntry("UploadLayout", ex.Message);
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                    return false;
                }
            }

        }
        /// <summary>
        /// Mode names compared with or sent to the device; "rt" is the real-time streaming mode.
        /// InvalidToken is what ValidateOAuth checks GetMode's result against.
        /// </summary>
        public static class Mode
        {
            public const string Off = "off";
            public const string Color = "color";
            public const string Demo = "demo";
            public const string Effect = "effect";
            public const string Movie = "movie";
            public const string Playlist = "playlist";
            public const string Streaming = "rt";
            public const string InvalidToken = "Invalid Token";
            public const string Previous = "Previous";
        }
        /// <summary>
        /// Pro devices use the v2 application/mode path; others use v1 led/mode. A body containing
        /// "invalid" in any case is returned raw instead of parsed. Otherwise the "mode" field is
        /// returned, or null when it is absent. On an exception, whatever body was read is
        /// returned, which is an empty string when the request itself failed.
        /// </summary>
        public static async Task<string> GetMode(StringInfo singleStringInfo)
        {
            string response = "";
            try
            {
                string textBaseUrl;

                if (singleStringInfo.IsWiredPro == true)
                {
                    textBaseUrl = "http://" + singleStringInfo.OAuth.IPAddress + "/xled/v2/application/mode";
                }
                else
                {
                    textBaseUrl = "http://" + singleStringInfo.OAuth.IPAddress + "/xled/v1/led/mode";

                }


                Uri endPoint = new Uri(textBaseUrl, UriKind.Absolute);
                HttpResponseMessage result = await singleStringInfo.httpClient.GetAsync(endPoint);
                response = await result.Content.ReadAsStringAsync();

                DBFunctions.AddInitializationLogEntry("GetMode (url: " + textBaseUrl + "  string:" + singleStringInfo.Gestalt.DeviceName + ")", response.ToString());

                if (response.ToLower().Contains("invalid") == false)
                {
                    var jObject = Newtonsoft.Json.Linq.JObject.Parse(response);
                    return jObject["mode"]?.ToString();
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                var errorMessage = "response: " + response + "  error:  " + ex.Message;
                DBFunctions.AddInitializationLogEntry("GetGestalt", errorMessage);
                DBFunctions.AddErrorLogEntry("GetMode", errorMessage);
                Debug.WriteLine(errorMessage);
                return response;
            }
        }

        /// <summary>
        /// A null mode falls back to the device's DefaultMode, and then to movie when that is
        /// empty. Pro devices get an extra timeout field and the v2 path. True only on a success
        /// status; exceptions are written to both logs and give false.
        /// </summary>
        public static async Task<bool> SetMode(StringInfo stringInfo, string mode = null)
        {

            if (mode == null)
            {
                mode = stringInfo.DefaultMode;
                if (string.IsNullOrEmpty(mode))
                    mode = Connection.Mode.Movie;
            }

            // When logged in, the address comes from the cloud device matched by MAC. An empty
            // string is used when no device matches, so the request has no host and ends in the
            // false path.
            var ipAddress = Program.GetIsLoggedIn() ? TwinklyObject.GetMatchingDeviceByMacAddress(stringInfo.Gestalt.MacAddress)?.device?.ip ?? "" : stringInfo.OAuth?.IPAddress;

            object body;
            Uri endPoint;
            string textBaseUrl;

            if (stringInfo.IsWiredPro == true)
            {
                body = new
                {
                    mode = mode,
                    timeout = 500
                };

                textBaseUrl = "http://" + ipAddress + "/xled/v2/application/mode";

            }
            else
            {
                body = new
                {
                    mode = mode
                };

                textBaseUrl = "http://" + ipAddress + "/xled/v1/led/mode";
            }

            try
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                endPoint = new Uri(textBaseUrl, UriKind.Absolute);
                HttpResponseMessage result = await stringInfo.httpClient.PostAsync(endPoint, content);
                DBFunctions.AddInitializationLogEntry("SetMode (url: " + textBaseUrl + ", string:" + stringInfo.Gestalt.DeviceName + ")", result.ToString());
                if (result.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                DBFunctions.AddErrorLogEntry("SetMode", ex.Message);
                DBFunctions.AddInitializationLogEntry("SetMode error", ex.Message);

                Debug.WriteLine(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Pro devices re-read gestalt and copy its "group" object into Sync. The uid goes to
        /// SlaveID for "slave" and to MasterID for "master"; any other mode sets only Sync.Mode.
        /// Other devices deserialize led/movie/config directly. Nothing here catches errors, so
        /// failures reach the caller, which is Login's catch during login.
        /// </summary>
        public static async Task<LedMovieConfig> GetLedMovieConfig(string url, StringInfo singleStringInfo)
        {
            if ( singleStringInfo.IsWiredPro)
            {
                LedMovieConfig ledMovieConfig = new LedMovieConfig();

                Uri endPoint = new Uri(url + "gestalt", UriKind.Absolute);
                HttpResponseMessage result = await singleStringInfo.httpClient.GetAsync(endPoint);
                string response = await result.Content.ReadAsStringAsync();
                // SelectToken returns null when the reply has no "group" key, and the ToString
                // call below then throws.
                var token = JObject.Parse(response).SelectToken("group");
                group group = new group();
                JsonConvert.PopulateObject(token.ToString(), group);

                DBFunctions.AddInitializationLogEntry("GetLedMovieConfig => GetGestalt (url: " + url + ")", response.ToString());


                if (group != null)
                {
                    ledMovieConfig.Sync.Mode = group.mode;
                    if (group.mode == "slave")
                    {
                        ledMovieConfig.Sync.SlaveID = group.uid;
                    }
                    else if (group.mode == "master")
                    {
                        ledMovieConfig.Sync.MasterID = group.uid;
                    }
                }

                return ledMovieConfig;

            }
            else 
            {

                Uri endPoint = new Uri(url + "led/movie/config", UriKind.Absolute);
                HttpResponseMessage result = await singleStringInfo.httpClient.GetAsync(endPoint);
                string response = await result.Content.ReadAsStringAsync();


                DBFunctions.AddInitializationLogEntry("GetLedMovieConfig (url: " + url + ")", response.ToString());

                LedMovieConfig config = Newtonsoft.Json.JsonConvert.DeserializeObject<LedMovieConfig>(response);

                return config;


            }
            
        }
    }
}
