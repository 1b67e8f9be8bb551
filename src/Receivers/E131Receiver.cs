/*
 * Receives sACN (E1.31) DMX data on UDP port 5568. It joins the multicast group of each universe
 * from the starting universe through the one holding the end channel. Each datagram is checked
 * against the E1.31 layer identifiers and option flags before its slots are mapped to channels and
 * passed to ReceivedChannels.Write. Start-up, shutdown and the listen loop follow the same pattern
 * as the other receivers, and the min and max fields record the universes and channels seen.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Artnet2Twinkly
{
    internal static class E131Receiver
    {
        private const int Port = 5568;
        /// <summary>
        /// Offset of the first slot after the start code.
        /// </summary>
        private const int DataOffset = 126;
        /// <summary>
        /// Compared with bytes 4 to 15 of each datagram to recognise ACN packets.
        /// </summary>
        private static readonly byte[] AcnPacketIdentifier = Encoding.ASCII.GetBytes("ASC-E1.17\0\0\0");

        private static UdpClient _client;
        private static int? _minUniverseReceived;
        private static int? _maxUniverseReceived;
        private static int? _minChannelReceived;
        private static int? _maxChannelReceived;

        public static void init()
        {
            _minUniverseReceived = _maxUniverseReceived = _minChannelReceived = _maxChannelReceived = null;
            UdpClient client = null;
            try
            {
                client = new UdpClient();
                client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                client.Client.Bind(new IPEndPoint(IPAddress.Any, Port));
                // A join failure inside is only logged and does not fail init.
                JoinUniverseGroups(client);
                _client = client;
                new Thread(() => Listen(client)) { IsBackground = true, Name = "E131Receiver" }.Start();
            }
            catch (SocketException ex)
            {
                client?.Close();
                DBFunctions.AddErrorLogEntry("E131Receiver.init", ex.Message);
            }
        }

        public static void StopListener()
        {
            UdpClient client = _client;
            _client = null;
            client?.Close();
        }

        public static int? GetMinUniverseReceived()
        {
            return _minUniverseReceived;
        }

        public static int? GetMaxUniverseReceived()
        {
            return _maxUniverseReceived;
        }

        public static int? GetMinChannelReceived()
        {
            return _minChannelReceived;
        }

        public static int? GetMaxChannelReceived()
        {
            return _maxChannelReceived;
        }

        // sACN sends each universe to multicast group 239.255.{universe high byte}.{universe low byte}.
        private static void JoinUniverseGroups(UdpClient client)
        {
            // The universe range is clamped to 1 through 63999, the span sACN allows.
            int firstUniverse = Math.Max(1, DBFunctions.SettingValues.StartingUniverse);
            int lastUniverse = Math.Min(63999, Math.Max(firstUniverse, Program.GetUniverseNumFromChannelNum(DBFunctions.GetEndChannel()).Universe ?? firstUniverse));
            for (int universe = firstUniverse; universe <= lastUniverse; universe++)
            {
                try
                {
                    // Universe 300 maps to 239.255.1.44.
                    client.JoinMulticastGroup(new IPAddress(new byte[] { 239, 255, (byte)(universe >> 8), (byte)universe }));
                }
                catch (SocketException ex)
                {
                    DBFunctions.AddErrorLogEntry("E131Receiver.JoinMulticastGroup", ex.Message);
                    // After the first failed join no further groups are tried, but the socket
                    // stays open and the listener still starts.
                    return;
                }
            }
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
                    ReceivePacket(data);
                }
                catch (Exception ex)
                {
                    DBFunctions.AddErrorLogEntry("E131Receiver", ex.Message);
                }
            }
        }

        // E1.31 data packet: root layer (vector 4) at 16, framing layer (vector 2, options 112, universe 113) at 38, DMP layer (vector 2, value count 123, start code 125) at 115.
        private static void ReceivePacket(byte[] data)
        {
            // Requires at least one byte past the start code.
            if (data.Length <= DataOffset)
            {
                return;
            }
            for (int i = 0; i < AcnPacketIdentifier.Length; i++)
            {
                if (data[4 + i] != AcnPacketIdentifier[i])
                {
                    return;
                }
            }
            // Option bit 0x80 marks preview data and 0x40 a terminated stream; both are ignored.
            bool isPreview = (data[112] & 0x80) != 0, isTerminated = (data[112] & 0x40) != 0;
            // Root vector 4, framing vector 2, DMP vector 2 and a zero start code are all
            // required, so other packet types are dropped.
            if (ReadInt32(data, 18) != 4 || ReadInt32(data, 40) != 2 || data[117] != 2 || data[125] != 0 || isPreview || isTerminated)
            {
                return;
            }
            int universe = data[113] << 8 | data[114];
            // The property value count includes the start code, hence the minus 1. The result is
            // also capped by the bytes present and the universe length: count 513 in a 638-byte
            // datagram with 510-channel universes gives 510.
            int count = Math.Min(Math.Min((data[123] << 8 | data[124]) - 1, data.Length - DataOffset), DBFunctions.SettingValues.UniverseLength);
            _minUniverseReceived = Math.Min(_minUniverseReceived ?? universe, universe);
            _maxUniverseReceived = Math.Max(_maxUniverseReceived ?? universe, universe);

            int? firstChannel = Program.GetChannelNumFromUniverseAndChannel(universe, 1);
            // The universe range is updated even when the packet maps to no channel.
            if (firstChannel == null || firstChannel < 1 || count <= 0)
            {
                return;
            }
            int lastChannel = firstChannel.Value + count - 1;
            _minChannelReceived = Math.Min(_minChannelReceived ?? firstChannel.Value, firstChannel.Value);
            _maxChannelReceived = Math.Max(_maxChannelReceived ?? lastChannel, lastChannel);

            // Slots are written straight from the datagram starting at DataOffset.
            ReceivedChannels.Write(firstChannel.Value, data, DataOffset, count, _maxChannelReceived.Value);
        }

        private static int ReadInt32(byte[] data, int offset)
        {
            // Big-endian read, matching E1.31 byte order.
            return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
        }
    }
}
