/*
 * Builds real-time UDP packets for one device. FrameBytes holds the LED colours, sized as LED
 * count times bytes per LED, and GetFramePartWithHeader cuts it into numbered fragments behind a
 * header that carries the device token. The fill and light helpers write full-on or off values
 * through SetLed, which skips LEDs outside the buffer. Sending fragment 0 counts one frame, and
 * GetFramerate reports how many frames started within the last second.
 */
using System;
using System.Collections.Generic;

namespace Artnet2Twinkly
{
    public class Frame
    {
        /// <summary>
        /// 1 type byte, 8 token bytes, 2 zero bytes and 1 fragment number.
        /// </summary>
        private const int HeaderLength = 12;
        private const int FragmentLength = 900;

        private readonly byte[] _token = new byte[8];
        private readonly int _bytesPerLed;
        private readonly Queue<DateTime> _sentFrameTimes = new Queue<DateTime>();

        public byte[] FrameBytes { get; set; }
        public DateTime LastSentRTFrameTime { get; set; }

        public Frame(StringInfo stringInfo)
        {
            _bytesPerLed = stringInfo.Gestalt?.BytesPerLed ?? 3;
            FrameBytes = new byte[(stringInfo.Gestalt?.NumberOfLeds ?? 0) * _bytesPerLed];
            if (!string.IsNullOrEmpty(stringInfo.OAuth?.AuthenticationToken))
            {
                byte[] token = Convert.FromBase64String(stringInfo.OAuth.AuthenticationToken);
                // Longer tokens are cut to 8 bytes; shorter ones leave the rest zero.
                Array.Copy(token, _token, Math.Min(token.Length, _token.Length));
            }
        }

        /// <summary>
        /// Counts frames started in the last second, which approximates frames per second.
        /// </summary>
        public double GetFramerate()
        {
            lock (_sentFrameTimes)
            {
                DropOldFrameTimes(DateTime.Now);
                return _sentFrameTimes.Count;
            }
        }

        // Twinkly real-time v3 UDP packet: 0x03, 8-byte token, 2 zero bytes, fragment number, up to 900 bytes of data.
        public byte[] GetFramePartWithHeader(byte part)
        {
            // Only fragment 0 is timed, so a frame split across packets counts once.
            if (part == 0)
            {
                lock (_sentFrameTimes)
                {
                    DateTime now = DateTime.Now;
                    _sentFrameTimes.Enqueue(now);
                    DropOldFrameTimes(now);
                }
            }

            byte[] frameBytes = FrameBytes;
            int offset = part * FragmentLength;
            // 250 RGB LEDs give 750 bytes in one fragment. 400 RGBW LEDs give 1600 bytes: 900 in
            // fragment 0 and 700 in fragment 1. A fragment past the end gets a header-only packet.
            int length = Math.Max(0, Math.Min(FragmentLength, frameBytes.Length - offset));
            byte[] packet = new byte[HeaderLength + length];
            packet[0] = 0x03;
            Array.Copy(_token, 0, packet, 1, _token.Length);
            // Bytes 9 and 10 stay zero from array initialisation.
            packet[11] = part;
            if (length > 0)
                Array.Copy(frameBytes, offset, packet, HeaderLength, length);
            return packet;
        }

        public void ClearFrameBytes()
        {
            Array.Clear(FrameBytes, 0, FrameBytes.Length);
        }

        public void FillFrameWithColor(bool red, bool green, bool blue, bool white, int firstLedId, int length)
        {
            for (int led = firstLedId; led < firstLedId + length; led++)
            {
                SetLed(led, red, green, blue, white);
            }
        }

        // Lights every interval-th LED (1-based within the range) from startIndex, shifted by offset; the rest are off.
        public void FillFrameWithRepeatingOffset(int firstLedId, int length, int startIndex, int interval, int offset)
        {
            for (int i = 0; i < length; i++)
            {
                // LEDs before startIndex plus offset get a negative number and stay off. With
                // startIndex 1, interval 3 and offset 0, i = 0, 3, 6 are lit, which are LEDs 1, 4
                // and 7.
                int number = i + 1 - startIndex - offset;
                bool lit = number >= 0 && number % interval == 0;
                SetLed(firstLedId + i, lit, lit, lit, lit);
            }
        }

        // Selected nodes white, the highlighted node yellow, everything else off.
        public void LightSelectedNodes(List<EditCoordinate> coordinates, int highlightedIndex)
        {
            // Clears first so deselected LEDs go dark; the highlight is written last and so
            // overrides white.
            ClearFrameBytes();
            foreach (var coordinate in coordinates)
            {
                if (coordinate.Selected)
                    SetLed(coordinate.Index, true, true, true, true);
            }
            if (highlightedIndex >= 0)
                SetLed(highlightedIndex, true, true, false, false);
        }

        private void DropOldFrameTimes(DateTime now)
        {
            // Only the front needs checking because entries are appended in time order.
            while (_sentFrameTimes.Count > 0 && (now - _sentFrameTimes.Peek()).TotalSeconds > 1)
                _sentFrameTimes.Dequeue();
        }

        // RGB LEDs are R,G,B (white lights all three); RGBW LEDs are W,R,G,B.
        private void SetLed(int led, bool red, bool green, bool blue, bool white)
        {
            int start = led * _bytesPerLed;
            if (led < 0 || start + _bytesPerLed > FrameBytes.Length)
                return;
            if (_bytesPerLed == 4)
            {
                FrameBytes[start] = (byte)(white ? 255 : 0);
                FrameBytes[start + 1] = (byte)(red ? 255 : 0);
                FrameBytes[start + 2] = (byte)(green ? 255 : 0);
                FrameBytes[start + 3] = (byte)(blue ? 255 : 0);
            }
            else if (_bytesPerLed == 3)
            {
                FrameBytes[start] = (byte)(red || white ? 255 : 0);
                FrameBytes[start + 1] = (byte)(green || white ? 255 : 0);
                FrameBytes[start + 2] = (byte)(blue || white ? 255 : 0);
            }
            else
            {
                // For any other width, every byte is full on when any colour is set.
                for (int j = 0; j < _bytesPerLed; j++)
                    FrameBytes[start + j] = (byte)(red || green || blue || white ? 255 : 0);
            }
        }
    }
}
