/*
 * Declares a distinct mapping type that adds no members to UniverseMapping.
 */
namespace Artnet2Twinkly
{
    /// <summary>
    /// With an empty body, all state and behavior come from the base.
    /// </summary>
    public class SingleNodeMapping : UniverseMapping
    {
    }
}
