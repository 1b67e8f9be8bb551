/*
 * Stores incoming channel data in the shared universe buffer. While the main window streams, it
 * also pushes each mapped device's slice out, as a DMX command or as a real-time frame. Devices
 * are matched by their saved start channel, and a device is sent only once its channels are in,
 * which can take several packets.
 */
using System;

namespace Artnet2Twinkly
{
    internal static class ReceivedChannels
    {
        private const int DMXChannelsPerDevice = 10;

        // Writes channels firstChannel.. into the universe bytes, then forwards each streamed device whose data is complete:
        // its last channel arrived, or this packet reaches the highest channel the controller sends.
        public static void Write(int firstChannel, byte[] data, int offset, int count, int maxChannelReceived)
        {
            // Channels are 1-based, so channel 1 is universe byte 0. No buffer, an empty packet or
            // a first channel below 1 does nothing.
            byte[] universeBytes = AllStrings.GetAllUniverseBytes();
            if (universeBytes == null || count <= 0 || firstChannel < 1)
            {
                return;
            }
            if (firstChannel - 1 < universeBytes.Length)
            {
                // Channels past the end of the buffer are dropped.
                Array.Copy(data, offset, universeBytes, firstChannel - 1, Math.Min(count, universeBytes.Length - (firstChannel - 1)));
            }

            // The data is stored even when not streaming, so readers of the universe bytes still
            // see it.
            if (!(Program.frmInterface is frmInterface form && form.GetStreaming()))
            {
                return;
            }

            int lastChannel = firstChannel + count - 1;
            bool isDMX = DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DMX;
            foreach (StringInfo stringInfo in AllStrings.stringInfo.Values)
            {
                if (stringInfo?.Gestalt == null || stringInfo.Frame?.FrameBytes == null)
                {
                    continue;
                }
                SavedStringInfo savedStringInfo = DBFunctions.GetSavedStringInfoByGestalt(stringInfo.Gestalt);
                if (savedStringInfo == null || !savedStringInfo.StreamTo || savedStringInfo.StartChannel < 1)
                {
                    continue;
                }
                int start = savedStringInfo.StartChannel;
                // In DMX mode each device takes ten control channels; otherwise it takes one
                // frame, LEDs times bytes per LED.
                int length = isDMX ? DMXChannelsPerDevice : stringInfo.Gestalt.NumberOfLeds * (stringInfo.Gestalt.BytesPerLed ?? 3);
                int end = start + length - 1;
                // Skips devices this packet does not touch. It also waits when the device runs
                // past this packet while higher channels are still to come. Example: a device on
                // channels 1..750, fed by packets 1..510 and 511..750 with 750 as the highest
                // channel, waits on the first packet and sends on the second.
                if (end < firstChannel || start > lastChannel || (end > lastChannel && lastChannel < maxChannelReceived))
                {
                    continue;
                }
                // Clipped to what the buffer holds from the start channel on.
                int available = Math.Min(length, universeBytes.Length - (start - 1));
                if (available <= 0)
                {
                    continue;
                }

                if (isDMX)
                {
                    Array.Copy(universeBytes, start - 1, stringInfo.DMX, 0, Math.Min(available, stringInfo.DMX.Length));
                    try
                    {
                        Effects.SendDMXCommand(stringInfo);
                    }
                    catch (Exception ex)
                    {
                        // A failed DMX send stops streaming and ends the call, so later devices
                        // are not sent this time.
                        DBFunctions.AddErrorLogEntry("DMX receive", ex.Message);
                        form.SetStreaming(false);
                        return;
                    }
                }
                else
                {
                    Array.Copy(universeBytes, start - 1, stringInfo.Frame.FrameBytes, 0, Math.Min(available, stringInfo.Frame.FrameBytes.Length));
                    // Errors from SendRTFrame are not caught here and reach the caller.
                    Effects.SendRTFrame(stringInfo);
                }
            }
        }
    }
}
