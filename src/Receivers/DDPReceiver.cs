/*
 * Receives DDP pixel data on UDP port 4048 and copies each payload into the shared channel store.
 * The DDP data offset is treated as a zero-based channel index, with no universe mapping.
 * Start-up, StopListener and the listen loop follow the same pattern as the Art-Net receiver, and
 * it records the channel span and last sender for other code to read.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Artnet2Twinkly
{
    internal static class DDPReceiver
    {
        private const int Port = 4048;
        private const int HeaderLength = 10;
        private const byte FlagTimecode = 0x10;
        private const byte FlagReply = 0x04;
        private const byte FlagQuery = 0x02;

        private static UdpClient _client;
        private static string _lastPollPacketLocation = "";
        private static int? _minChannelReceived;
        private static int? _maxChannelReceived;

        public static void init()
        {
            _lastPollPacketLocation = "";
            _minChannelReceived = _maxChannelReceived = null;
            UdpClient client = null;
            try
            {
                client = new UdpClient();
                client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                client.Client.Bind(new IPEndPoint(IPAddress.Any, Port));
                _client = client;
                new Thread(() => Listen(client)) { IsBackground = true, Name = "DDPReceiver" }.Start();
            }
            catch (SocketException ex)
            {
                client?.Close();
                DBFunctions.AddErrorLogEntry("DDPReceiver.init", ex.Message);
            }
        }

        public static void StopListener()
        {
            UdpClient client = _client;
            // Clearing the field before closing ends the listen loop whichever way Receive
            // returns.
            _client = null;
            client?.Close();
        }

        public static int? GetMinChannelReceived()
        {
            return _minChannelReceived;
        }

        public static int? GetMaxChannelReceived()
        {
            return _maxChannelReceived;
        }

        public static string GetLastPollPacketLocation()
        {
            return _lastPollPacketLocation;
        }

        private static void Listen(UdpClient client)
        {
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            while (_client == client)
            {
                byte[] data;
                try
                {
                    data = client.Receive(ref remote);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                try
                {
                    ReceivePacket(data, remote);
                }
                catch (Exception ex)
                {
                    DBFunctions.AddErrorLogEntry("DDPReceiver", ex.Message);
                }
            }
        }

        // DDP header: flags, sequence, data type, destination id, 32-bit data offset, 16-bit data length (big-endian), optional 32-bit timecode.
        private static void ReceivePacket(byte[] data, IPEndPoint remote)
        {
            if (data.Length < HeaderLength)
            {
                return;
            }
            byte flags = data[0];
            byte destination = data[3];
            // Replies, queries and packets for destination ids 246, 250 or 251 are dropped; only
            // other packets reach the channel store.
            if ((flags & (FlagReply | FlagQuery)) != 0 || destination == 246 || destination == 250 || destination == 251)
            {
                return;
            }
            // With the timecode flag set, the payload starts 4 bytes later, at offset 14.
            int headerLength = (flags & FlagTimecode) != 0 ? HeaderLength + 4 : HeaderLength;
            long offset = (long)data[4] << 24 | (long)data[5] << 16 | (long)data[6] << 8 | data[7];
            // The length field is capped at the bytes actually present, so a truncated datagram
            // writes only what arrived.
            int count = Math.Min(data[8] << 8 | data[9], data.Length - headerLength);
            // Empty payloads are dropped, as are offsets whose last channel would overflow int.
            if (count <= 0 || offset > int.MaxValue - count)
            {
                return;
            }
            _lastPollPacketLocation = remote.Address.ToString();

            // Offsets are zero-based and channels one-based: offset 510 with 30 bytes fills
            // channels 511 to 540.
            int firstChannel = (int)offset + 1;
            int lastChannel = firstChannel + count - 1;
            _minChannelReceived = Math.Min(_minChannelReceived ?? firstChannel, firstChannel);
            _maxChannelReceived = Math.Max(_maxChannelReceived ?? lastChannel, lastChannel);

            // The payload is written straight from the datagram, starting after the header.
            ReceivedChannels.Write(firstChannel, data, headerLength, count, _maxChannelReceived.Value);
        }
    }
}
