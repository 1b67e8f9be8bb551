/*
 * Talks to the cloud REST service. Every request goes through SendAsync, which builds the URL from
 * the TwinklyWebApiUrl setting and adds a bearer header whenever an access token is held. SetCode
 * and ReAuthorize both end in RequestTokenAsync, which fills the shared TwinklyWebApiKey from the
 * response and saves it in the settings folder, where LoadFromDisk reads it back.
 * OwnedProducts.PopulateFromWebApi fetches the product list and replaces TwinklyObject.MainObject.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Artnet2Twinkly
{
    public static class TwinklyWebApi
    {
        public static ApiKey TwinklyWebApiKey { get; } = new ApiKey();

        /// <summary>
        /// One client serves all calls; each call sets its own headers on its HttpRequestMessage.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        // Product-code prefixes (inferred): Squares "TWQ...", Line "TWL...", tree topper "TWTT...".
        private const string SquarePrefix = "TWQ", LinePrefix = "TWL", TreeTopperPrefix = "TWTT";

        /// <summary>
        /// This check and the two below give false for a null code and compare case-sensitively.
        /// </summary>
        public static bool IsTwinklySquare(string productCode)
        {
            return productCode?.StartsWith(SquarePrefix, StringComparison.Ordinal) == true;
        }

        public static bool IsTwinklyLine(string productCode)
        {
            return productCode?.StartsWith(LinePrefix, StringComparison.Ordinal) == true;
        }

        public static bool IsTreeTopper(string productCode)
        {
            return productCode?.StartsWith(TreeTopperPrefix, StringComparison.Ordinal) == true;
        }

        public class ApiKey
        {
            [JsonProperty("access_token")]
            public string AccessToken { get; set; }
            [JsonProperty("refresh_token")]
            public string RefreshToken { get; set; }

            /// <summary>
            /// Blocks until new tokens are fetched and saved; gives false when there is no refresh
            /// token or the request fails.
            /// </summary>
            public bool ReAuthorize()
            {
                if (string.IsNullOrEmpty(RefreshToken))
                {
                    return false;
                }
                try
                {
                    var form = new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", RefreshToken } };
                    // Task.Run moves the awaits off the caller's synchronization context, so
                    // blocking on GetResult cannot deadlock a UI thread.
                    Task.Run(() => RequestTokenAsync(form)).GetAwaiter().GetResult();
                    return true;
                }
                catch (Exception ex)
                {
                    DBFunctions.AddErrorLogEntry("TwinklyWebApi.ReAuthorize", ex.Message);
                    return false;
                }
            }

            /// <summary>
            /// Logout is sent before the tokens are cleared so it still carries the bearer header.
            /// Its errors are only logged, and the result reports whether the key file is gone.
            /// </summary>
            public bool DeAuthorize()
            {
                try
                {
                    Task.Run(() => SendAsync(HttpMethod.Post, "auth/logout", null)).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    DBFunctions.AddErrorLogEntry("TwinklyWebApi.DeAuthorize", ex.Message);
                }
                AccessToken = null;
                RefreshToken = null;
                File.Delete(GetKeyPath());
                return !File.Exists(GetKeyPath());
            }

            internal async Task RequestTokenAsync(Dictionary<string, string> form)
            {
                // An error status throws here, before the key or the file changes. PopulateObject
                // overwrites only the fields in the reply, so a reply without refresh_token keeps
                // the old one.
                var response = await SendAsync(HttpMethod.Post, "auth/token", new FormUrlEncodedContent(form));
                response.EnsureSuccessStatusCode();
                JsonConvert.PopulateObject(await response.Content.ReadAsStringAsync(), this);
                Directory.CreateDirectory(DBFunctions.GetPath());
                File.WriteAllText(GetKeyPath(), JsonConvert.SerializeObject(this));
            }
        }

        /// <summary>
        /// Gives true only when the file exists and holds a non-empty access token.
        /// </summary>
        public static bool LoadFromDisk(ApiKey key)
        {
            if (!File.Exists(GetKeyPath()))
            {
                return false;
            }
            JsonConvert.PopulateObject(File.ReadAllText(GetKeyPath()), key);
            return !string.IsNullOrEmpty(key.AccessToken);
        }

        public static async Task SetCode(string code)
        {
            await TwinklyWebApiKey.RequestTokenAsync(new Dictionary<string, string> { { "grant_type", "authorization_code" }, { "code", code } });
        }

        public static class OwnedProducts
        {
            /// <summary>
            /// On any failure the cache is left as it was and the error is logged.
            /// </summary>
            public static bool PopulateFromWebApi()
            {
                try
                {
                    string json = Task.Run(async () =>
                    {
                        var response = await SendAsync(HttpMethod.Get, "owned-products", null);
                        response.EnsureSuccessStatusCode();
                        return await response.Content.ReadAsStringAsync();
                    }).GetAwaiter().GetResult();
                    TwinklyObject.MainObject = JsonConvert.DeserializeObject<TwinklyObject>(json);
                    return true;
                }
                catch (Exception ex)
                {
                    DBFunctions.AddErrorLogEntry("TwinklyWebApi.PopulateFromWebApi", ex.Message);
                    return false;
                }
            }
        }

        internal static Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, HttpContent content)
        {
            // TrimEnd prevents a doubled slash when the configured base URL ends with '/'.
            var request = new HttpRequestMessage(method, DBFunctions.SettingValues.TwinklyWebApiUrl.TrimEnd('/') + "/" + path) { Content = content };
            if (!string.IsNullOrEmpty(TwinklyWebApiKey.AccessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", TwinklyWebApiKey.AccessToken);
            }
            return _httpClient.SendAsync(request);
        }

        private static string GetKeyPath()
        {
            return Path.Combine(DBFunctions.GetPath(), "TwinklyWebApiKey.json");
        }
    }
}
