/*
 * JSON body holding a single brightness number under "value".
 */
using Newtonsoft.Json;

namespace Artnet2Twinkly
{
    public class Brightness
    {
        [JsonProperty("value")]
        public int Value { get; set; }
    }
}
