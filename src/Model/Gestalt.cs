/*
 * Device information as JSON: name, MAC, LED count, an optional bytes-per-LED count, LED profile,
 * product code, and a nested device_config listing string lengths per port.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Artnet2Twinkly
{
    public class Gestalt
    {
        [JsonProperty("device_name")]
        public string DeviceName { get; set; }

        [JsonProperty("mac")]
        public string MacAddress { get; set; }

        [JsonProperty("number_of_led")]
        public int NumberOfLeds { get; set; }

        /// <summary>
        /// Nullable; the code that reads it treats a missing value as 3.
        /// </summary>
        [JsonProperty("bytes_per_led")]
        public int? BytesPerLed { get; set; }

        [JsonProperty("led_profile")]
        public string LedProfile { get; set; }

        [JsonProperty("product_code")]
        public string ProductCode { get; set; }

        [JsonProperty("device_config")]
        public DeviceConfig device_config { get; set; }

        public class DeviceConfig
        {
            [JsonProperty("led_profile")]
            public string led_profile { get; set; }

            [JsonProperty("ports")]
            public List<Port> ports { get; set; }
        }

        public class Port
        {
            [JsonProperty("strings")]
            public List<PortString> strings { get; set; }
        }

        public class PortString
        {
            [JsonProperty("len")]
            public int len { get; set; }
        }
    }
}
