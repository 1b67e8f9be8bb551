/*
 * Gathers the state of one connected Twinkly string: device info, login, layout, settings and the
 * buffers for DMX and real-time frames. SetDefaultHeaders creates the HTTP client and keeps its
 * token header in step with OAuth, so it must run before ValidateToken. Mode calls go through
 * Connection, and SetMode also fans out to group members found in AllStrings.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Artnet2Twinkly
{
    public class StringInfo
    {
        /// <summary>
        /// StoreDefaultMode remembers only these modes; any other reply from GetMode leaves
        /// DefaultMode unchanged.
        /// </summary>
        private static readonly string[] StorableModes =
        {
            Connection.Mode.Off, Connection.Mode.Color, Connection.Mode.Demo,
            Connection.Mode.Effect, Connection.Mode.Movie, Connection.Mode.Playlist
        };

        public HttpClient httpClient;
        /// <summary>
        /// Ten bytes, matching the ten channels that ReceivedChannels copies per device in DMX
        /// mode.
        /// </summary>
        public byte[] DMX = new byte[10];
        public byte[] DMXLastFrame = new byte[10];
        public bool BypassRT;

        public Gestalt Gestalt { get; set; }
        public OAuth OAuth { get; set; }
        public Layout Layout { get; set; }
        public Config Config { get; set; }
        public LedMovieConfig LedMovieConfig { get; set; }
        public Frame Frame { get; set; }
        public bool IsWiredPro { get; set; }
        public bool IsGen1 { get; set; }
        public string DefaultMode { get; set; }

        public UniverseMapping UniverseMapping { get; set; }

        public int Length
        {
            // Bytes in one frame: 250 LEDs at the default 3 bytes per LED give 750, and no Gestalt
            // gives 0.
            get { return (Gestalt?.NumberOfLeds ?? 0) * (Gestalt?.BytesPerLed ?? 3); }
        }

        public void SetDefaultHeaders()
        {
            if (httpClient == null)
                httpClient = new HttpClient();
            // Removing the header first keeps repeated calls from stacking a second token header.
            // It also drops the header when there is no token.
            httpClient.DefaultRequestHeaders.Remove("X-Auth-Token");
            if (!string.IsNullOrEmpty(OAuth?.AuthenticationToken))
                httpClient.DefaultRequestHeaders.Add("X-Auth-Token", OAuth.AuthenticationToken);
        }

        public async Task<bool> ValidateToken()
        {
            // This line sits outside the try, so OAuth must be set or the call throws to the
            // caller. Wired Pro devices use the v2 path.
            string textBaseUrl = "http://" + OAuth.IPAddress + (IsWiredPro ? "/xled/v2/verify" : "/xled/v1/verify");
            try
            {
                HttpContent body = new StringContent(new JObject { ["challenge-response"] = OAuth.ChallengeResponse }.ToString(Formatting.None), Encoding.UTF8, "application/json");
                HttpResponseMessage result = await httpClient.PostAsync(new Uri(textBaseUrl, UriKind.Absolute), body);
                string response = await result.Content.ReadAsStringAsync();
                DBFunctions.AddInitializationLogEntry("ValidateToken (url: " + textBaseUrl + ")", response);
                var jObject = JObject.Parse(response);
                // The reply's code is taken from the top level, or else from result.code.
                var code = jObject["code"] ?? jObject["result"]?["code"];
                // The result is true only when the HTTP status succeeds and the code is 1000. A
                // network failure, an unparsable reply or a null client is logged and gives false.
                return result.IsSuccessStatusCode && code?.ToString() == "1000";
            }
            catch (Exception ex)
            {
                DBFunctions.AddErrorLogEntry("ValidateToken", ex.Message);
                return false;
            }
        }

        public Task<string> GetMode()
        {
            return Connection.GetMode(this);
        }

        public async Task StoreDefaultMode()
        {
            string mode = await GetMode();
            if (StorableModes.Contains(mode))
                DefaultMode = mode;
        }

        // A StringInfo with no login of its own stands for a group named Gestalt.DeviceName: with includeGroup its members are set.
        public async Task SetMode(string mode, bool includeGroup)
        {
            if (OAuth != null)
            {
                await Connection.SetMode(this, mode);
            }
            else if (includeGroup && !string.IsNullOrEmpty(Gestalt?.DeviceName))
            {
                // Members are logged-in strings whose sync group key equals this group's name, and
                // each is set in turn, one awaited after another. Without includeGroup or a device
                // name, nothing is sent.
                var members = AllStrings.stringInfo.Values.Where(x => x?.OAuth != null && x.LedMovieConfig?.Sync?.GetGroupKey() == Gestalt.DeviceName).ToArray();
                foreach (var member in members)
                {
                    await Connection.SetMode(member, mode);
                }
            }
        }
    }
}
