/*
 * The LED configuration: a list of strings, each given by its first LED index and its length.
 */
using Newtonsoft.Json;

namespace Artnet2Twinkly
{
    public class Config
    {
        [JsonProperty("strings")]
        public LEDString[] Strings { get; set; }
    }

    public class LEDString
    {
        [JsonProperty("first_led_id")]
        public int FirstLedID { get; set; }

        [JsonProperty("length")]
        public int Length { get; set; }
    }
}
