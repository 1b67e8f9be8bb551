/*
 * Lists the Art-Net table-of-devices control commands: none or flush.
 */
namespace ArtNet.Enums
{
    public enum ArtTodControlCommand
    {
        AtcNone = 0,
        AtcFlush = 1
    }
}
