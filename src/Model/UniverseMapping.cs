/*
 * Holds a single start channel number.
 */
namespace Artnet2Twinkly
{
    public class UniverseMapping
    {
        public int StartChannel { get; set; }
    }
}
