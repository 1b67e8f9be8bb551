/*
 * The names of four export targets, kept as string constants.
 */
namespace Artnet2Twinkly
{
    public static class EXPORT_TYPE
    {
        public const string XLIGHTS = "xLights";
        public const string MAGICQ = "MagicQ";
        public const string WLED = "WLED";
        public const string LIGHTORAMA = "Lightorama";
    }
}
