/*
 * Holds a device login reply read from JSON, plus the device address and UTC expiry that the
 * program sets itself and never serializes.
 */
using System;
using Newtonsoft.Json;

namespace Artnet2Twinkly
{
    public class OAuth
    {
        [JsonProperty("authentication_token")]
        public string AuthenticationToken { get; set; }

        [JsonProperty("authentication_token_expires_in")]
        public int TokenExpirationLength { get; set; }

        [JsonProperty("challenge-response")]
        public string ChallengeResponse { get; set; }

        /// <summary>
        /// The status code may come at the top level or inside result; ValidateToken accepts
        /// either.
        /// </summary>
        [JsonProperty("code")]
        public int Response_code { get; set; }

        [JsonProperty("result")]
        public OAuthResult result { get; set; }

        [JsonIgnore]
        public string IPAddress { get; set; }

        [JsonIgnore]
        public DateTime ExpirationTimeUTC { get; set; }

        public class OAuthResult
        {
            [JsonProperty("code")]
            public int code { get; set; }
        }
    }
}
