/*
 * Holds the owned-products list fetched from the cloud service in one static instance and answers
 * lookups against it: the product or device for a name or MAC address, StringInfo descriptions for
 * a whole product or one device of a group, and the slice of the product's compressed layout that
 * one device owns. PopulateFromWebApi replaces MainObject, and every static lookup reads whatever
 * instance is current, so before a successful fetch they find nothing. UploadLayout goes the other
 * way, editing the cached product in place and sending it back with a PUT.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Artnet2Twinkly
{
    // The owned products from Twinkly's cloud (GET owned-products): {"objects":[RootObject...]}; lower-case names are the JSON keys.
    public class TwinklyObject
    {
        /// <summary>
        /// Starts with an empty list, so lookups made before the first fetch return nothing instead
        /// of throwing.
        /// </summary>
        internal static TwinklyObject MainObject = new TwinklyObject();

        public List<RootObject> objects { get; set; } = new List<RootObject>();

        public class RootObject
        {
            public string id { get; set; }
            public string name { get; set; }
            public int ledCount { get; set; }
            public string ledProfile { get; set; }
            public Installation installation { get; set; }
            public Layout layout { get; set; }
            /// <summary>
            /// The empty default keeps Length checks and ordering working when the JSON has no
            /// devices key.
            /// </summary>
            public Device[] devices { get; set; } = new Device[0];

            /// <summary>
            /// Describes the whole product as one device, with one string per device in part order,
            /// each starting where the previous one ended; for example, parts with 200 and 250 LEDs
            /// give strings (0,200) and (200,250).
            /// </summary>
            public StringInfo GetStringInfo()
            {
                var ordered = devices.OrderBy(x => x.part).ToArray();
                var strings = new LEDString[ordered.Length];
                int firstLedId = 0;
                for (int i = 0; i < ordered.Length; i++)
                {
                    strings[i] = new LEDString { FirstLedID = firstLedId, Length = ordered[i].device.ledCount };
                    firstLedId += ordered[i].device.ledCount;
                }
                // A MAC is set only for a single-device product, so later lookups for a group fall
                // back to name matching. BytesPerLed is the profile's letter count, so "RGB" gives
                // 3. Count 0 converts every coordinate.
                return new StringInfo
                {
                    Gestalt = new Gestalt
                    {
                        DeviceName = name,
                        MacAddress = devices.Length == 1 ? devices[0].device.mac : null,
                        NumberOfLeds = ledCount,
                        LedProfile = ledProfile,
                        BytesPerLed = ledProfile?.Length,
                        ProductCode = ordered.FirstOrDefault()?.device.product_code
                    },
                    Config = new Config { Strings = strings },
                    Layout = layout?.GetConvertedLayout(0, 0)
                };
            }
        }

        public class Installation
        {
            /// <summary>
            /// Nullable; GetInstallations groups every null id into one entry.
            /// </summary>
            public int? id { get; set; }
            public string name { get; set; }
        }

        /// <summary>
        /// part is the device's position in a group; the LED ranges are assigned by ordering on it.
        /// </summary>
        public class Device
        {
            public int part { get; set; }
            public DeviceInfo device { get; set; }
        }

        public class DeviceInfo
        {
            public string name { get; set; }
            public string mac { get; set; }
            public string ip { get; set; }
            public int ledCount { get; set; }
            public string ledProfile { get; set; }
            public string product_name { get; set; }
            public string product_code { get; set; }
        }

        // coords: base64 of raw-deflated little-endian float32 x,y,z triples, one per LED.
        public class Layout
        {
            public double aspectXY { get; set; }
            public double aspectXZ { get; set; }
            public string source { get; set; }
            public string coords { get; set; }

            /// <summary>
            /// The reverse of the decoding in GetConvertedLayout: 12 bytes per LED from three
            /// floats written by BinaryWriter, then raw deflate, then base64.
            /// </summary>
            public static string GetCompressedCoords(Coordinate[] coordinates)
            {
                var ms = new MemoryStream();
                using (var writer = new BinaryWriter(new DeflateStream(ms, CompressionMode.Compress)))
                {
                    foreach (var c in coordinates)
                    {
                        writer.Write(c.X);
                        writer.Write(c.Y);
                        writer.Write(c.Z);
                    }
                }
                // ToArray is called after the using block because disposing the writer closes the
                // DeflateStream, which flushes its last compressed block; MemoryStream.ToArray
                // still works once the stream is closed.
                return Convert.ToBase64String(ms.ToArray());
            }

            // Coordinates [start, start+count) of the layout; count 0 means up to the end.
            public Artnet2Twinkly.Layout GetConvertedLayout(int start, int count)
            {
                var coordinates = new List<Coordinate>();
                if (!string.IsNullOrEmpty(coords))
                {
                    var raw = new MemoryStream();
                    using (var deflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(coords)), CompressionMode.Decompress))
                    {
                        deflate.CopyTo(raw);
                    }
                    raw.Position = 0;
                    var reader = new BinaryReader(raw);
                    // Only whole 12-byte triples are read, so 100 decompressed bytes yield 8
                    // coordinates.
                    for (long i = 0; i < raw.Length / 12; i++)
                    {
                        coordinates.Add(new Coordinate { X = reader.ReadSingle(), Y = reader.ReadSingle(), Z = reader.ReadSingle() });
                    }
                }
                // Skip and Take clamp silently, so a start past the end gives no coordinates. The
                // aspect ratios are formatted with the current culture.
                var layout = new Artnet2Twinkly.Layout
                {
                    Source = source,
                    AspectXY = aspectXY.ToString(),
                    AspectXZ = aspectXZ.ToString(),
                    Coordinates = coordinates.Skip(start).Take(count == 0 ? coordinates.Count : count).ToArray()
                };
                // This runs after slicing, so it sees only the selected coordinates.
                layout.ComputeMappedCoordinates(true);
                return layout;
            }
        }

        public static TwinklyObject GetMainObject()
        {
            return MainObject;
        }

        /// <summary>
        /// Keeps one installation per id, the first one seen, and skips products that have none.
        /// </summary>
        public static IEnumerable<Installation> GetInstallations()
        {
            return MainObject.objects.Select(x => x.installation).Where(x => x != null).GroupBy(x => x.id).Select(x => x.First());
        }

        /// <summary>
        /// Collects the device IPs of products whose installation id is in the InstallationsFilter
        /// setting, or of every product when the filter is empty. Empty IPs are dropped and
        /// duplicates are kept.
        /// </summary>
        public static List<string> GetFilteredIpAddresses()
        {
            var filter = DBFunctions.SettingValues.InstallationsFilter;
            return MainObject.objects
                .Where(x => filter.Length == 0 || filter.Contains(x.installation?.id?.ToString()))
                .SelectMany(x => x.devices)
                .Select(x => x.device.ip)
                .Where(x => !string.IsNullOrEmpty(x))
                .ToList();
        }

        /// <summary>
        /// Matches product names only, never device names, and requires more than one device.
        /// </summary>
        public static bool GetIsAGroup(string name)
        {
            return MainObject.objects.Any(x => x.name == name && x.devices.Length > 1);
        }

        /// <summary>
        /// Product names win; only when none matches is the name looked for among device names.
        /// </summary>
        public static RootObject GetMatchingRootObjectByName(string name)
        {
            return MainObject.objects.FirstOrDefault(x => x.name == name)
                ?? MainObject.objects.FirstOrDefault(x => x.devices.Any(d => d.device.name == name));
        }

        public static RootObject GetMatchingRootObjectByMacAddress(string macAddress)
        {
            return MainObject.objects.FirstOrDefault(x => x.devices.Any(d => d.device.mac == macAddress));
        }

        /// <summary>
        /// A non-empty MAC decides alone, with no fallback to the name when it finds nothing.
        /// </summary>
        public static RootObject GetObjectContainingDevice(string name, string? macAddress)
        {
            return string.IsNullOrEmpty(macAddress) ? GetMatchingRootObjectByName(name) : GetMatchingRootObjectByMacAddress(macAddress);
        }

        public static Device? GetMatchingDeviceByMacAddress(string macAddress)
        {
            return MainObject.objects.SelectMany(x => x.devices).FirstOrDefault(x => x.device.mac == macAddress);
        }

        public static Device GetMatchingDeviceByName(string name)
        {
            return MainObject.objects.SelectMany(x => x.devices).FirstOrDefault(x => x.device.name == name);
        }

        /// <summary>
        /// The start is the sum of the LED counts of devices ahead in part order; with parts of
        /// 200, 250 and 300 LEDs, the third device gets coordinates 450 to 749. Returns null when
        /// the product, the device or the layout is missing.
        /// </summary>
        public static Artnet2Twinkly.Layout GetStringLayoutForGroupedDevice(string name, string? macAddress)
        {
            var rootObject = GetObjectContainingDevice(name, macAddress);
            var ordered = rootObject?.devices.OrderBy(x => x.part).ToList();
            var device = ordered?.FirstOrDefault(x => string.IsNullOrEmpty(macAddress) ? x.device.name == name : x.device.mac == macAddress);
            if (device == null || rootObject.layout == null)
            {
                return null;
            }
            int start = ordered.TakeWhile(x => x != device).Sum(x => x.device.ledCount);
            return rootObject.layout.GetConvertedLayout(start, device.device.ledCount);
        }

        /// <summary>
        /// Presents one device of a group as its own string starting at LED 0 and carries its IP
        /// for direct connection; the MAC takes precedence over the name.
        /// </summary>
        public static StringInfo GetStringInfoForGroupedDeviceByMacAddress(string macAddress, string name = null)
        {
            var device = string.IsNullOrEmpty(macAddress) ? GetMatchingDeviceByName(name) : GetMatchingDeviceByMacAddress(macAddress);
            if (device == null)
            {
                return null;
            }
            return new StringInfo
            {
                Gestalt = new Gestalt
                {
                    DeviceName = device.device.name,
                    MacAddress = device.device.mac,
                    NumberOfLeds = device.device.ledCount,
                    LedProfile = device.device.ledProfile,
                    BytesPerLed = device.device.ledProfile?.Length,
                    ProductCode = device.device.product_code
                },
                OAuth = new OAuth { IPAddress = device.device.ip },
                Config = new Config { Strings = new[] { new LEDString { FirstLedID = 0, Length = device.device.ledCount } } },
                Layout = GetStringLayoutForGroupedDevice(device.device.name, device.device.mac)
            };
        }

        /// <summary>
        /// Returns false, with no request sent, when no product matches. A non-success status or
        /// any exception, which is logged, also gives false.
        /// </summary>
        public static async Task<bool> UploadLayout(StringInfo stringInfo, bool updateLedCount)
        {
            var rootObject = GetObjectContainingDevice(stringInfo.Gestalt.DeviceName, stringInfo.Gestalt.MacAddress);
            if (rootObject == null)
            {
                return false;
            }
            if (updateLedCount)
            {
                // Only the device with the same MAC is updated, but the product total is still
                // recomputed from all devices.
                var device = rootObject.devices.FirstOrDefault(x => x.device.mac == stringInfo.Gestalt.MacAddress);
                if (device != null)
                {
                    device.device.ledCount = stringInfo.Gestalt.NumberOfLeds;
                }
                rootObject.ledCount = rootObject.devices.Sum(x => x.device.ledCount);
            }
            // Only the source text is copied back; the stored coords stay as they were.
            if (rootObject.layout != null && stringInfo.Layout != null)
            {
                rootObject.layout.source = stringInfo.Layout.Source;
            }
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(rootObject), Encoding.UTF8, "application/json");
                var response = await TwinklyWebApi.SendAsync(HttpMethod.Put, "owned-products/" + Uri.EscapeDataString(rootObject.id ?? ""), content);
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                DBFunctions.AddErrorLogEntry("TwinklyObject.UploadLayout", ex.Message);
                return false;
            }
        }
    }
}
