/*
 * Runs the desktop app's startup and a small embedded web server. Main allows a single running
 * instance, starts the Art-Net or DDP receiver chosen by the saved protocol setting, binds an
 * HttpListener, checks the stored Twinkly web login, then runs the main window and stops the same
 * receiver once the window closes. HandleIncomingConnections serves requests one at a time from
 * the shared listener. It answers a few /xled paths with fixed bodies, accepts the login
 * redirect's code, and otherwise renders a dashboard whose form posts drive the main window on its
 * UI thread. Static helpers convert between flat channel numbers and universe/channel pairs.
 */
using ArtNet.Packets;
using Microsoft.VisualBasic;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Artnet2Twinkly.frmInterface;

namespace Artnet2Twinkly
{
    /// <summary>
    /// Main compares these values with the integer Protocol setting, so each number is fixed and
    /// their order here doesn't matter; E131 starts no receiver in Main.
    /// </summary>
    public enum PROTOCOL_TYPE
    {
        Artnet = 1,
        DMX = 4,
        DDP = 2,
        E131 = 3
    }


    internal class Program
    {
        /// <summary>
        /// SetEnableStreaming keeps this flag and the effects timer in step; assigning the flag on
        /// its own would not switch the timer.
        /// </summary>
        private static bool _enableStreaming { get; set; } = false;
        private static bool _testMode { get; set; } = false;
        private static bool _liveOutputMode { get; set; } = false;

        /// <summary>
        /// Main sets this before the main window is built: true only when a stored web API key
        /// loads and the owned-product fetch succeeds; device logins read it through GetIsLoggedIn.
        /// </summary>
        private static bool IsLoggedIn { get; set; } = false;

        private static string appGuid = "c0a76b5a-12ab-45c5-b9d9-d693faa6e7b9";

        /// <summary>
        /// Starts as a plain Form and is replaced by the real frmInterface in Main; every cast to
        /// frmInterface in this class relies on that replacement having happened.
        /// </summary>
        public static Form frmInterface = new Form();
        /// <summary>
        /// Bound by TryBindListenerOnFreePort in Main; HandleIncomingConnections reads it, so it
        /// has to be started before requests are served.
        /// </summary>
        public static HttpListener listener;
        /// <summary>
        /// Scheme, host and port of the bound listener with no trailing slash; LaunchLoginUrl sends
        /// it as the login redirect target.
        /// </summary>
        public static string? url ;
        public static int pageViews = 0;
        public static int requestCount = 0;
        /// <summary>
        /// Shared response body; each request overwrites it completely before it is sent, which
        /// works because the request loop handles one request at a time.
        /// </summary>
        public static string? pageData;

        public static void SetEnableStreaming(bool enableStreaming)
        {
            _enableStreaming = enableStreaming;
            Effects.EnableTimer(enableStreaming);
        }
        public static bool GetEnableStreaming()
        {
            return _enableStreaming;
        }
        public static bool GetTestMode()
        {
            return _testMode;
        }
        public static void SetTestMode(bool testMode)
        {
            _testMode = testMode;
        }
        public static bool GetLiveOutputMode()
        {
            return _liveOutputMode;
        }
        public static void SetLiveOutputMode(bool liveOutputMode)
        {
            _liveOutputMode = liveOutputMode;
        }
        public static bool GetIsLoggedIn()
        {
            return Program.IsLoggedIn;
        }
        public static void SetIsLoggedIn(bool value)
        {
            Program.IsLoggedIn = value;
        }

        public static string? GetUrl()
        {
            return url;
        }

        /// <summary>
        /// Win32 call used by GetUserAttention to flash the window; the struct passed to it must
        /// match the native layout.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int FlashWindowEx(ref FLASHWINFO pwfi);

        /// <summary>
        /// Sequential layout keeps the fields in native order, and cbSize must hold the struct's
        /// marshalled size for the call to accept it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FLASHWINFO
        {
            public uint cbSize;
            public nint hwnd;
            public int dwFlags;
            public uint uCount;
            public int dwTimeout;
        }

        /// <summary>
        /// True only on Windows NT when the current identity's owner SID is the built-in
        /// Administrators group; TryBindListenerOnFreePort binds the LAN address only in that case,
        /// because a non-localhost HttpListener prefix normally needs elevation on Windows.
        /// </summary>
        public static bool GetIsElevated()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && WindowsIdentity.GetCurrent().Owner!.IsWellKnown(WellKnownSidType.BuiltinAdministratorsSid);
        }

        [STAThread]
        private static void Main()
        {
            // The count includes this process, so a value above one means another copy with the
            // same executable name is already running.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                //someone has started a second instance.. bye.
                Application.Exit();
                return;
            }

            // Sets TLS 1.2 on ServicePointManager before the web API calls below.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Settings must load first, because the protocol choice, login prompt flag and
            // universe layout used below all read DBFunctions.SettingValues.
            DBFunctions.Initialize();
            // Art-Net and DMX share the Art-Net receiver; any other protocol value, E131 included,
            // starts no receiver here.
            if (DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.Artnet || DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DMX)
            {
                ArtNetReceiver.Start();
            }
            else if (DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DDP)
            {
                DDPReceiver.init();
            }
            
            TwinklyEmulator.Initialize();

            // Bound before the login check because LaunchLoginUrl puts Program.url in the redirect
            // address; the result isn't checked, and if no port binds, listener is null and url
            // holds the last address tried.
            TryBindListenerOnFreePort(out listener, out url);
            Console.WriteLine("Listening for connections on {0}", url);

            // A stored key is tested by fetching owned products; if that fails and
            // re-authorization succeeds, the app restarts so startup runs again with the new key.
            if (TwinklyWebApi.LoadFromDisk(TwinklyWebApi.TwinklyWebApiKey))
            {
                bool isGood = TwinklyWebApi.OwnedProducts.PopulateFromWebApi();
                if (!isGood)
                {
                    Program.IsLoggedIn = false;
                    if (TwinklyWebApi.TwinklyWebApiKey.ReAuthorize())
                    {
                        Application.Restart();
                    }
                }
                else
                {
                    Program.IsLoggedIn = true;
                }
            }
            else
            {
                // With no stored key the browser login opens unless the setting turns the prompt
                // off; the login page's redirect later reaches HandleIncomingConnections carrying
                // a code.
                Program.IsLoggedIn =  false;
                if (!DBFunctions.SettingValues.DisableAutomaticLoginPrompt)
                {
                    LaunchLoginUrl();
                }
            }

            frmInterface = new frmInterface();
            // The version check receives the real form instance created on the line above.
            Connection.CheckForNewVersion((frmInterface)frmInterface);
            // Blocks until the main window closes; the shutdown below repeats the same protocol
            // test so that it stops the receiver Main started.
            Application.Run(frmInterface);


            if (DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.Artnet || DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DMX)
            {
                ArtNetReceiver.Stop();
            }
            else if(DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DDP)
            {
                DDPReceiver.StopListener();
            }
        }

        /// <summary>
        /// Closes the layout editor if one is open, marshalling Close onto the editor's thread when
        /// called from the listener, since WinForms controls may only be touched on the thread that
        /// created them.
        /// </summary>
        public static void closeFrmEditLayoutIfOpen()
        {
            if (((frmInterface)frmInterface).getInLayoutEdit())
            {
                var frmEditLayout = ((frmInterface)frmInterface).GetFrmEditLayout();
                if (frmEditLayout.InvokeRequired)
                {
                    frmEditLayout.Invoke(new MethodInvoker(() => frmEditLayout.Close()));
                }
                else
                {
                    frmEditLayout.Close();
                }
            }
        }

        /// <summary>
        /// Web mode changes close the layout editor first, then pass the mode string to
        /// AllStrings.BulkSetMode.
        /// </summary>
        public static void SetModeFromWeb(String mode)
        {
            closeFrmEditLayoutIfOpen();
            AllStrings.BulkSetMode(mode);
        }

        public static bool TryBindListenerOnFreePort(out HttpListener httpListener, out string url)
        {
            url = "";
            for (int i = 80; i < 65535; i++)
            {
                // Jumping from 81 to 8000 means 80 is the only port below 8000 that is tried.
                if( i == 81) { i = 8000; }
                // A new listener for each port, because the one whose Start failed is closed and
                // can't be started again.
                httpListener = new HttpListener();
                if(GetIsElevated())
                {
                       url = "http://" + Connection.GetLocalIP(false) + ":";
                }
                else
                {
                   url = "http://localhost:";
                }
                url += string.Format("{0}", i);
                // HttpListener prefixes must end in a slash; url itself is kept without one.
                httpListener.Prefixes.Add(url + "/");

                try
                {
                    httpListener.Start();
                    return true;
                }
                catch (Exception ex) { httpListener.Close(); }
            }
            // Reached only when every port in the range failed to start.
            httpListener = null;
            return false;
        }

        /// <summary>
        /// Each loop pass awaits one context, picks a body from the URL, writes it and closes the
        /// response before taking the next request, so the shared pageData is never built by two
        /// requests at once. An exception inside the try aborts only that response, and the loop
        /// carries on.
        /// </summary>
        public static async Task HandleIncomingConnections()
        {
            bool runServer = true;


            while (runServer)
            {
                // An exception from this await is outside the try below and ends the loop.
                HttpListenerContext ctx = await listener.GetContextAsync();
                HttpListenerResponse resp = ctx.Response;
                // Default status; only the /xled/info branch changes it.
                resp.StatusCode = 200;

                try
                {
                    string error = "";
                    bool isJson = false;
                    bool restart = false;

                    HttpListenerRequest req = ctx.Request;
                    var RawUrl = req.RawUrl;
                    string requestUrl = req.Url.ToString();
                    // Every state-changing dashboard action below is gated on this flag; the code=
                    // branch is not, and runs for any method.
                    bool fromDashboard = req.HttpMethod == "POST" && (req.Headers["Origin"] == null || req.Headers["Origin"] == req.Url.GetLeftPart(UriPartial.Authority)); // a form post from this page, or from no page (curl)

                    // The /xled branches match RawUrl exactly, so a query string or trailing slash
                    // falls through to the dashboard.
                    if (RawUrl == "/xled/v1/led/layout/full")
                    {
                        pageData = TwinklyEmulator.GetLayoutJson();
                        isJson = true;
                    }
                    else if (RawUrl == "/xled/info")
                    {
                        resp.StatusCode = (int)HttpStatusCode.NotFound;
                        resp.StatusDescription = "Not Found";
                        pageData = "This URI does not exist";
                    }
                    else if (RawUrl == "/xled/v1/login")
                    {
                        isJson = true;
                        // A fixed login reply, the same for every caller; isJson selects the
                        // application/json content type when sending.
                        pageData = "{\"authentication_token\":\"X21ic2otVG4=\",\"authentication_token_expires_in\":14400,\"challenge-response\":\"95051543c92935759d6eae27502a9aa5b77e1d1e\",\"code\":1000}";                        
                    }
                    else if (RawUrl == "/xled/v1/verify")
                    {
                        isJson = true;
                        pageData = "{\"code\":1000}";
                    }
                    else if (requestUrl.Contains("code="))
                    {
                        // Takes the text between the first and second '=', e.g. /?code=abc&x=1
                        // gives abc&x; SetCode completes before the page below is sent.
                        string code = requestUrl.Split('=')[1];

                        await TwinklyWebApi.SetCode(code);

                        pageData = @"
                        <html>
                            <head>
                                <meta http-equiv='Content-Type' content='text/html; charset=utf-8'>
                                <meta http-equiv='refresh' content='-10; url=https://www.makersite.example/artnet2twinkly/'>
                            </head>
                            <body id='successtext' style='background-color:white; color:#1B1B1B;font-size:18px;text-align:center;line-height:27px;padding-top:115px;font-weight:300;vertical-align:middle;font-family:HP Simplified'>
                                You've successfully signed in to Twinkly. You can close this tab.  Artnet2Twinkly will now reboot.
                            </body>
                        </html>
                        ";

                        // The restart runs only after the page is written and the response closed,
                        // so the browser still receives this message.
                        restart = true;
                    }
                    else if (requestUrl.ToLower().Contains("authentication") && requestUrl.ToLower().Contains("failed"))
                    {
                        pageData = "<html><head><meta name='color-scheme' content='light dark'></head><body><pre style='word-wrap: break-word; white-space: pre-wrap;'>Error: Authentication failed</pre></body></html>";
                    }
                    else
                    {
                        if (!fromDashboard)
                        {
                            // a link, or a post from another site's page, changes nothing: it gets the page
                        }
                        else if (requestUrl.ToLower().Contains("restart"))
                        {
                            restart = true;
                        }
                        else if (requestUrl.ToLower().Contains("off"))
                        {
                            SetModeFromWeb("off");
                        }
                        else if (requestUrl.ToLower().Contains("color"))
                        {
                            SetModeFromWeb("color"); 
                        }
                        else if (requestUrl.ToLower().Contains("effect"))
                        {
                            SetModeFromWeb("effect"); 
                        }
                        else if (requestUrl.ToLower().Contains("movie"))
                        {
                            SetModeFromWeb("movie");
                        }
                        else if (requestUrl.ToLower().Contains("playlist"))
                        {
                            SetModeFromWeb("playlist");
                        }
                        else if (requestUrl.ToLower().Contains("streaming"))
                        {
                            // The streaming action maps to the mode string rt.
                            SetModeFromWeb("rt"); 
                        }
                        else if (requestUrl.ToLower().Contains("selectdevice"))
                        {
                            closeFrmEditLayoutIfOpen();
                            // The body is form data and 'device=' is 7 characters, so a length
                            // over 7 means a value was sent; device=Tree+A decodes to device=Tree
                            // A and becomes Tree A.
                            using (StreamReader reader = new StreamReader(req.InputStream, req.ContentEncoding))
                            {
                                string formData = reader.ReadToEnd();
                                if( formData.Length > 7 )
                                {
                                    formData = WebUtility.UrlDecode(formData); // a browser's form post also encodes the "(" and ")" of the device text
                                    formData = formData.Substring(7);
                                    ((frmInterface)frmInterface).SelectNodeByText(formData);
                                }
                                Console.WriteLine("Received form data: " + formData);
                            }
                        }
                        else if (requestUrl.ToLower().Contains("testmode"))
                        {
                            closeFrmEditLayoutIfOpen();
                            // btnTest_Click touches controls, so from the listener thread it runs
                            // through Invoke, which waits for the UI thread to finish it.
                            if (frmInterface.InvokeRequired)
                            {
                                frmInterface.Invoke(new MethodInvoker(() => ((frmInterface)frmInterface).btnTest_Click(null,null)));
                            }
                            else
                            {
                                ((frmInterface)frmInterface).btnTest_Click(null, null);
                            }
                        }
                        else if (requestUrl.ToLower().Contains("liveselection"))
                        {
                            // If the editor isn't open yet, opening it requires a TwinklyString,
                            // Group or SubString node; otherwise error is set, and the page shows
                            // it in red.
                            if (!((frmInterface)frmInterface).getInLayoutEdit())
                            {
                                var selectedNode = ((frmInterface)frmInterface).GetSelectedNode();
                                if (selectedNode != null)
                                {
                                    if (selectedNode.DeviceType == Artnet2Twinkly.frmInterface.DeviceType.TwinklyString
                                        || selectedNode.DeviceType == Artnet2Twinkly.frmInterface.DeviceType.Group
                                        || selectedNode.DeviceType == Artnet2Twinkly.frmInterface.DeviceType.SubString)
                                    {
                                        // BeginInvoke queues the click without waiting, so the
                                        // editor may still be closed when this call returns.
                                        frmInterface.BeginInvoke(new MethodInvoker(() =>
                                        {
                                            ((frmInterface)frmInterface).btnEditSelectedNode.PerformClick();
                                        }));
                                    }
                                    else
                                    {
                                        error = "wrong node type selected";
                                    }
                                }
                                else
                                {
                                    error = "nothing is selected in the treeview";
                                }
                            }
                            // Gives the queued click time to open the editor before the check
                            // below; if the editor is still closed after 2 seconds, the posted
                            // range is ignored.
                            Thread.Sleep(2000);
                            if (((frmInterface)frmInterface).getInLayoutEdit())
                            {
                                using (StreamReader reader = new StreamReader(req.InputStream, req.ContentEncoding))
                                {
                                    string formData = reader.ReadToEnd();
                                    // Only %2C is decoded, and 'range=' is 6 characters, so
                                    // range=1-20%2C22 becomes 1-20,22 before SetWebManualRange
                                    // runs on the UI thread.
                                    formData = formData.Replace("%2C", ",");
                                    formData = formData.Substring(6);
                                    frmInterface.Invoke(new MethodInvoker(() => ((frmInterface)frmInterface).SetWebManualRange(formData)));
                                    Console.WriteLine("Received form data: " + formData);
                                }
                            }
                        }
                        // Every path that isn't one of the special cases above ends here, so each
                        // action is answered with a dashboard rebuilt from the current tree state.
                        pageData = @"<!DOCTYPE>
                        <html>
                            <head>
                                <title>Artnet2Twinkly Web Dashboard</title>
                            </head>
                            <body>
                                <form method='post' action='selectdevice'>

                                    <select name='device'>";
                        var devices = ((frmInterface)frmInterface).GetTreeviewDevices();
                        var selected = ((frmInterface)frmInterface).GetSelectedNode()?.Text ?? "";
                        pageData += "<option>  </option>";
                        foreach (var device in devices) 
                        {
                            // Device names are HTML-encoded both as the option value and as its
                            // text, so names with quotes or angle brackets survive the round trip
                            // to selectdevice.
                            pageData += "<option value='"+WebUtility.HtmlEncode(device)+"'>"+WebUtility.HtmlEncode(device)+"</option>";
                        }
                        pageData += @"
                                </select>
                                    
                                    <input type='submit' value='Select Device'>
                                    <br>Selected Device:  "+WebUtility.HtmlEncode(selected)+@"
                                </form>
                                <br>
                                <div style='color: red;'>"+error+"</div>";
                        // The range box is prefilled with the editor's current selection only
                        // while the editor is open; otherwise it starts empty.
                        string value = "";
                        if(!String.IsNullOrEmpty(selected))
                        {
                            if (((frmInterface)frmInterface).getInLayoutEdit())
                            {
                                var frmEditLayout = ((frmInterface)frmInterface).GetFrmEditLayout();
                                value = frmEditLayout.getSelectedRange();

                            }
                            pageData += @"
                                <form method = 'post' action='liveselection'>
                                    Enter a range of values either comma or hyphen separated. <br>
                                    Example:  1-20,22,33-40<br>
                                    <input type='text' id='range' name='range' value="+value+@">
                                    <input type='submit' value='Live Selection'>
                                </form>
                                <form method='post' action='testmode'>
                                    <input type='submit' value='Test String or Group (toggle on/off)'>
                                </form>
                                <hr>";
                        }

                        pageData += @"<form method='post' action='restart'>
                                    <input type='submit' value='Reboot artnet2twinly'>
                                </form>
                                <form method='post' action='off'>
                                    <input type='submit' value='Bulk Off'>
                                </form>
                                <form method='post' action='movie'>
                                    <input type='submit' value='Bulk movie mode'>
                                </form>
                                <form method='post' action='color'>
                                    <input type='submit' value='Bulk Color Assign'>
                                </form>
                                <form method='post' action='effect'>
                                    <input type='submit' value='Bulk effect Assign'>
                                </form>
                                <form method='post' action='playlist'>
                                    <input type='submit' value='Playlist (you must have one)'>
                                </form>
                                <form method='post' action='streaming'>
                                    <input type='submit' value='Streaming'>
                                </form>
                        </body></html>";
                    }

                    // /shutdown also receives the dashboard page; for a dashboard post, the loop
                    // ends after this response is sent.
                    if (fromDashboard && req.Url.AbsolutePath == "/shutdown")
                    {
                        Console.WriteLine("Shutdown requested");
                        runServer = false;
                    }

                    // ContentLength64 counts bytes, not characters, so it is taken from the UTF-8
                    // encoded array rather than from pageData.
                    byte[] data = Encoding.UTF8.GetBytes(pageData);
                    if (isJson)
                    {
                        resp.ContentType = "application/json";
                        resp.ContentEncoding = Encoding.UTF8;
                    }
                    else
                    {
                        resp.ContentType = "text/html";
                        resp.ContentEncoding = Encoding.UTF8;
                    }
                    resp.ContentLength64 = data.LongLength;

                    // Write out to the response stream (asynchronously), then close it
                    await resp.OutputStream.WriteAsync(data, 0, data.Length);
                    resp.Close();
                    if (restart)
                    {
                        Application.Restart();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Request failed: " + ex.Message);
                    // Abort drops the connection without sending a body, and the loop then waits
                    // for the next request.
                    resp.Abort();
                }
            }
        }

        /// <summary>
        /// The redirect target is the listener's address, where HandleIncomingConnections picks up
        /// the code= reply; the quoted address is handed to explorer.exe, which opens it in the
        /// default browser.
        /// </summary>
        public static void LaunchLoginUrl()
        {
            string url = "\"https://api.twinkly.com/v2/auth/login?response_type=code&client_id=YOUR_CLIENT_ID&redirect_uri=" + Program.url + "\"";
            var psi = new ProcessStartInfo("explorer.exe", url);
            Process.Start(psi);
        }

        /// <summary>
        /// Fills FLASHWINFO for the window handle given, with uCount set to uint.MaxValue, the
        /// largest repeat count; the call is made only on Windows NT.
        /// </summary>
        public static void GetUserAttention(nint handle)
        {
            var flashInfo = new FLASHWINFO();
            flashInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(typeof(FLASHWINFO)));
            flashInfo.hwnd = handle;
            flashInfo.dwFlags = 0xF;
            flashInfo.uCount = uint.MaxValue;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                FlashWindowEx(ref flashInfo);
            }
        }

        /// <summary>
        /// A universe number and a 1-based channel within it; both are null when no channel number
        /// was given.
        /// </summary>
        public class UniverseAndChannel
        {
            public int? Universe { get; set; }
            public int? Channel { get; set; }
        }

        /// <summary>
        /// Splits a 1-based flat channel number using UniverseLength and StartingUniverse; a null
        /// input gives a pair of nulls.
        /// </summary>
        public static UniverseAndChannel GetUniverseNumFromChannelNum(int? channelNum)
        {
            if (channelNum != null)
            {
                // With UniverseLength 510 and StartingUniverse 1, channel 511 gives ceil(511/510)
                // = 2 plus 0, so universe 2, and channel (510 % 510) + 1 = 1; channel 510 stays in
                // universe 1 as channel 510.
                int UniverseNum = (int)Math.Ceiling((double)channelNum / DBFunctions.SettingValues.UniverseLength) + (DBFunctions.SettingValues.StartingUniverse - 1);
                int ChannelNum = (int)((double)(channelNum - 1) % DBFunctions.SettingValues.UniverseLength) + 1;

                return new UniverseAndChannel { Universe = UniverseNum, Channel = ChannelNum };
            }
            return new UniverseAndChannel { Universe = null, Channel = null };
        }

        public static int? GetChannelNumFromUniverseAndChannel(int? universe, int? channel)
        {
            return GetChannelNumFromUniverseAndChannel(new UniverseAndChannel { Universe = universe, Channel = channel });
        }
        /// <summary>
        /// Returns null when either part is null or the channel exceeds UniverseLength; otherwise
        /// (Universe − StartingUniverse) × UniverseLength + Channel, so universe 2, channel 1 with
        /// start 1 and length 510 gives 511, undoing the split above.
        /// </summary>
        public static int? GetChannelNumFromUniverseAndChannel(UniverseAndChannel uc)
        {
            if( uc.Universe == null || uc.Channel == null || uc.Channel > DBFunctions.SettingValues.UniverseLength)
            {
                return null;
            }
            return ((uc.Universe-1)- (DBFunctions.SettingValues.StartingUniverse - 1)) * DBFunctions.SettingValues.UniverseLength + uc.Channel;
        }
    }
}
