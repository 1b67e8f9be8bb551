/*
 * Holds a device's LED layout as read from JSON and converts its coordinates into a 320 by 240
 * integer space. GetMappedCoordinates computes and caches that conversion on first use, with the
 * fixed Twinkly bounds. Calling ComputeMappedCoordinates again replaces the cache, and that is the
 * only way the cache follows a later change to Coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Artnet2Twinkly
{
    public class Layout
    {
        private const int MappedWidth = 320;
        private const int MappedHeight = 240;

        /// <summary>
        /// Set only by ComputeMappedCoordinates; it stays null until then.
        /// </summary>
        private List<MappedCoordinate> _mappedCoordinates;

        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("aspectXY")]
        public string AspectXY { get; set; }

        [JsonProperty("aspectXZ")]
        public string AspectXZ { get; set; }

        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("coordinates")]
        public Coordinate[] Coordinates { get; set; }

        [JsonIgnore]
        public List<int> TwinklySquareGridConversionIndex { get; set; }

        // Twinkly space is x -1..1, y 0..1 (up), z -1..1; mapped space is X 0..320, Y 0..240 (down), Z 0..320 (front first).
        // inTwinklyRange false: the coordinates' own bounds are stretched over the mapped space instead.
        public void ComputeMappedCoordinates(bool inTwinklyRange)
        {
            var coordinates = Coordinates ?? new Coordinate[0];
            float minX = -1, maxX = 1, minY = 0, maxY = 1, minZ = -1, maxZ = 1;
            // Empty input keeps the fixed bounds, because Min and Max throw on an empty sequence.
            // A null Coordinates array counts as empty.
            if (!inTwinklyRange && coordinates.Length > 0)
            {
                minX = coordinates.Min(c => c.X);
                maxX = coordinates.Max(c => c.X);
                minY = coordinates.Min(c => c.Y);
                maxY = coordinates.Max(c => c.Y);
                minZ = coordinates.Min(c => c.Z);
                maxZ = coordinates.Max(c => c.Z);
            }

            var mapped = new List<MappedCoordinate>(coordinates.Length);
            for (int i = 0; i < coordinates.Length; i++)
            {
                // In Twinkly range, X 0 gives (0 + 1) / 2 * 320 = 160 and Y 1 gives 240 - 240 = 0,
                // the top edge. Values outside the bounds are not clamped, so they land outside
                // 0..320 or 0..240.
                mapped.Add(new MappedCoordinate
                {
                    Index = i,
                    X = Scale(coordinates[i].X, minX, maxX, MappedWidth),
                    Y = MappedHeight - Scale(coordinates[i].Y, minY, maxY, MappedHeight),
                    Z = MappedWidth - Scale(coordinates[i].Z, minZ, maxZ, MappedWidth)
                });
            }
            _mappedCoordinates = mapped;
        }

        public List<MappedCoordinate> GetMappedCoordinates()
        {
            if (_mappedCoordinates == null)
                ComputeMappedCoordinates(true);
            return _mappedCoordinates;
        }

        private static int Scale(float value, float min, float max, int size)
        {
            // Equal bounds, such as every LED sharing one Y, would divide by zero, so every value
            // goes to the middle: 120 for height 240.
            if (max == min)
                return size / 2;
            // Math.Round rounds halves to even, so 0.5 gives 0 and 1.5 gives 2.
            return (int)Math.Round((value - min) / (max - min) * size);
        }
    }
}
