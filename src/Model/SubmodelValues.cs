/*
 * Holds a submodel's name, its model's name and a selection text.
 */
namespace Artnet2Twinkly
{
    public class SubmodelValues
    {
        public string SubmodelName { get; set; }
        public string ModelName { get; set; }
        public string Selection { get; set; }
    }
}
