/*
 * Computes the last channel a saved group occupies from its start channel and the LED data of the
 * root object matching its name.
 */
using System.Net.Http;

namespace Artnet2Twinkly
{
    public class SavedGroupInfo : SavedStringInfo
    {

        public int GetEndChannel()
        {
            int EndChannel = 0;
            if (this != null)
            {
                if (Program.GetIsLoggedIn())
                {
                    bool IsAGroup = TwinklyObject.GetIsAGroup(StringName ?? "");
                    if (!IsAGroup)
                    {
                        return 0;
                    }
                    else if (IsAGroup)
                    {
                        TwinklyObject.RootObject LookupRootObject = TwinklyObject.GetMatchingRootObjectByName(StringName ?? "");
                        if (LookupRootObject != null)
                        {
                            // Channels are LEDs times ledProfile length: 100 LEDs with a
                            // three-character profile give 300.
                            int TotalChannels = LookupRootObject.ledCount * LookupRootObject.ledProfile.Length;
                            // Inclusive end: start 1 plus 300 channels gives 300.
                            EndChannel = StartChannel + TotalChannels - 1;
                        }
                    }
                }
                else
                {
                    // Logged out, not a group, or no matching object all return 0.
                    return 0;
                }
            }
            return EndChannel;
        }
    }
}
