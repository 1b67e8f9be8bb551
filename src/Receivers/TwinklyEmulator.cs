/*
 * Builds the JSON layout reply for the emulated device from every string that has layout
 * coordinates and a saved start channel. The UUID set by Initialize goes into each reply, and it
 * is null before Initialize runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Artnet2Twinkly
{
    // The program answers the xled layout call as one Twinkly device whose LEDs are the mapped channels, three per LED,
    // from the first mapped channel on, so a sequencer can import every mapped string as a single model.
    internal static class TwinklyEmulator
    {
        private const int ChannelsPerLed = 3;

        private static string _uuid;

        public static void Initialize()
        {
            // One upper-case UUID per run, so every layout reply names the same device.
            _uuid = Guid.NewGuid().ToString().ToUpperInvariant();
        }

        public static string GetLayoutJson()
        {
            var mapped = new List<(int StartChannel, int BytesPerLed, StringInfo StringInfo)>();
            foreach (StringInfo stringInfo in AllStrings.stringInfo.Values)
            {
                if (stringInfo?.Gestalt == null || stringInfo.Layout?.Coordinates == null)
                {
                    continue;
                }
                SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByGestalt(stringInfo.Gestalt);
                // Strings without a start channel are left out.
                if (savedStringInfo != null && savedStringInfo.StartChannel > 0)
                {
                    mapped.Add((savedStringInfo.StartChannel, stringInfo.Gestalt.BytesPerLed ?? 3, stringInfo));
                }
            }

            Coordinate[] coordinates = new Coordinate[0];
            if (mapped.Count > 0)
            {
                int firstChannel = mapped.Min(x => x.StartChannel);
                int lastChannel = mapped.Max(x => x.StartChannel + x.StringInfo.Gestalt.NumberOfLeds * x.BytesPerLed - 1);
                // This is the count of three-channel LEDs across the mapped range, rounded up.
                // Channels 1..300 give (300 - 1 + 3) / 3 = 100.
                coordinates = new Coordinate[(lastChannel - firstChannel + ChannelsPerLed) / ChannelsPerLed];
                foreach (var device in mapped)
                {
                    Coordinate[] deviceCoordinates = device.StringInfo.Layout.Coordinates;
                    int ledCount = Math.Min(device.StringInfo.Gestalt.NumberOfLeds, deviceCoordinates.Length);
                    for (int led = 0; led < ledCount; led++)
                    {
                        // An LED's slot is its channel offset divided by three, so strings with
                        // other byte counts per LED are placed by channel. Overlapping strings
                        // overwrite earlier ones. With 4 bytes per LED, LED 3 at offset 12 lands
                        // in slot 4.
                        coordinates[(device.StartChannel - firstChannel + led * device.BytesPerLed) / ChannelsPerLed] = deviceCoordinates[led];
                    }
                }
                for (int i = 0; i < coordinates.Length; i++)
                {
                    // Slots that no string covers get a default Coordinate, so the array holds no
                    // nulls.
                    coordinates[i] ??= new Coordinate();
                }
            }

            // The source is 3d if any string is 3d, else 2d if any is 2d, else linear. Linear is
            // also the answer when nothing is mapped and the array is empty.
            string source = mapped.Any(x => x.StringInfo.Layout.Source == "3d") ? "3d"
                : mapped.Any(x => x.StringInfo.Layout.Source == "2d") ? "2d" : "linear";

            return JsonConvert.SerializeObject(new
            {
                aspectXY = 1.0,
                aspectXZ = 1.0,
                coordinates = coordinates,
                source = source,
                synthesized = false,
                uuid = _uuid,
                code = 1000
            });
        }
    }
}
