/*
 * Reads a device's sync settings from JSON. A device counts as grouped only in master or slave
 * mode, and its group key is the master ID, or the slave ID when the master ID is null or empty.
 */
using Newtonsoft.Json;

namespace Artnet2Twinkly
{
    public class LedMovieConfig
    {
        [JsonProperty("sync")]
        public Sync Sync { get; set; } = new Sync();
    }

    public class Sync
    {
        [JsonProperty("mode")]
        public string Mode { get; set; }

        [JsonProperty("slave_id")]
        public string SlaveID { get; set; }

        [JsonProperty("master_id")]
        public string MasterID { get; set; }

        public bool InAGroup()
        {
            return Mode == "master" || Mode == "slave";
        }

        public string GetGroupKey()
        {
            // StringInfo.SetMode matches this key against a group's device name.
            return string.IsNullOrEmpty(MasterID) ? SlaveID : MasterID;
        }
    }
}
