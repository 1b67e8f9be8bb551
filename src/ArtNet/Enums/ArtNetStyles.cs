/*
 * Lists the Art-Net style codes a node can report about itself.
 */
namespace ArtNet.Enums
{
    public enum ArtNetStyles
    {
        StNode = 0,
        StServer = 1,
        StMedia = 2,
        StRoute = 3,
        StBackup = 4,
        StConfig = 5
    }
}
