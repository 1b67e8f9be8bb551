/*
 * Three point types: float layout coordinates serialized as x, y and z; integer mapped positions
 * with an LED index; and editable float points carrying selection and visibility flags.
 */
using Newtonsoft.Json;

namespace Artnet2Twinkly
{
    public class Coordinate
    {
        [JsonProperty("x")]
        public float X { get; set; }

        [JsonProperty("y")]
        public float Y { get; set; }

        [JsonProperty("z")]
        public float Z { get; set; }
    }

    public class MappedCoordinate
    {
        public int Index { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
    }

    public class EditCoordinate
    {
        public int Index { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public bool Selected { get; set; }
        public bool Visible { get; set; }
    }
}
