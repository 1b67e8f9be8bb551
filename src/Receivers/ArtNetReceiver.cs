/*
 * Listens for Art-Net on UDP port 6454, answering polls with node replies and copying DMX payloads
 * into the shared channel store through ReceivedChannels.Write. Start binds the socket and starts
 * a background thread. Stop clears the shared client before closing it, which fails the loop's
 * identity check and makes the blocked Receive throw, so the thread returns. The min and max
 * fields record the universe and channel span seen since the last Start, and the getters expose
 * them along with the last sender's address.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ArtNet.Enums;
using ArtNet.Packets;

namespace Artnet2Twinkly
{
    internal static class ArtNetReceiver
    {
        private const int Port = 6454;

        private static UdpClient _client;
        private static string _listeningIP;
        private static string _lastPollPacketLocation = "";
        private static bool _pollPacketReceived;
        private static int _pollReplyCount;
        private static int? _minUniverseReceived;
        private static int? _maxUniverseReceived;
        private static int? _minChannelReceived;
        private static int? _maxChannelReceived;

        public static void Start()
        {
            bool localOnly = DBFunctions.SettingValues.LocalXLights;
            // Null means bind to all interfaces; GetListeningIP then resolves the address lazily.
            _listeningIP = localOnly ? IPAddress.Loopback.ToString() : null;
            _pollPacketReceived = false;
            _lastPollPacketLocation = "";
            // Ranges restart with each Start so they describe only the current session.
            _minUniverseReceived = _maxUniverseReceived = _minChannelReceived = _maxChannelReceived = null;
            UdpClient client = null;
            try
            {
                client = new UdpClient();
                client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                client.Client.Bind(new IPEndPoint(localOnly ? IPAddress.Loopback : IPAddress.Any, Port));
                _client = client;
                new Thread(() => Listen(client)) { IsBackground = true, Name = "ArtNetReceiver" }.Start();
            }
            catch (SocketException ex)
            {
                // A failed bind leaves _client unchanged and logs the error; no thread is started.
                client?.Close();
                DBFunctions.AddErrorLogEntry("ArtNetReceiver.Start", ex.Message);
            }
        }

        public static void Stop()
        {
            UdpClient client = _client;
            // Clearing the field first ends the listen loop even if the thread wakes on a packet
            // rather than on the close.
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

        public static string GetLastPollPacketLocation()
        {
            return _lastPollPacketLocation;
        }

        public static bool GetPollPacketReceived()
        {
            return _pollPacketReceived;
        }

        public static string GetListeningIP()
        {
            // Looked up once, then cached until Start resets the field.
            return _listeningIP ??= Connection.GetLocalIP(true);
        }

        private static void Listen(UdpClient client)
        {
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            // Each thread serves only its own client; once Stop or a later Start replaces _client,
            // the old loop ends.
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
                    // Closing the client disposes it, which is how this thread normally ends.
                    return;
                }

                try
                {
                    switch (ArtNetPacket.GetOpCode(data))
                    {
                        case ArtNetOpCodes.Poll:
                            _pollPacketReceived = true;
                            // Both polls and DMX update the sender address, so it names whichever
                            // controller was heard from last.
                            _lastPollPacketLocation = remote.Address.ToString();
                            SendPollReplies(client, remote);
                            break;
                        case ArtNetOpCodes.Dmx:
                            // Datagrams shorter than the DMX header are dropped before the packet
                            // object is built.
                            if (data.Length >= ArtNetDmxPacket.HeaderLength)
                            {
                                _lastPollPacketLocation = remote.Address.ToString();
                                ReceiveDmx(new ArtNetDmxPacket(data));
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A bad packet is logged and skipped without stopping the listener.
                    DBFunctions.AddErrorLogEntry("ArtNetReceiver", ex.Message);
                }
            }
        }

        private static void ReceiveDmx(ArtNetDmxPacket packet)
        {
            int universe = packet.Universe;
            _minUniverseReceived = Math.Min(_minUniverseReceived ?? universe, universe);
            _maxUniverseReceived = Math.Max(_maxUniverseReceived ?? universe, universe);

            // Data beyond the configured universe length is ignored.
            int count = Math.Min(packet.DmxData.Length, DBFunctions.SettingValues.UniverseLength);
            int? firstChannel = Program.GetChannelNumFromUniverseAndChannel(universe, 1);
            // Empty packets, and universes that map to no channel or to one below 1, are dropped
            // after the universe range is updated.
            if (firstChannel == null || firstChannel < 1 || count == 0)
            {
                return;
            }
            // A 510-byte payload starting at channel 1021 covers channels 1021 to 1530.
            int lastChannel = firstChannel.Value + count - 1;
            _minChannelReceived = Math.Min(_minChannelReceived ?? firstChannel.Value, firstChannel.Value);
            _maxChannelReceived = Math.Max(_maxChannelReceived ?? lastChannel, lastChannel);

            ReceivedChannels.Write(firstChannel.Value, packet.DmxData, 0, count, _maxChannelReceived.Value);
        }

        // One reply per block of up to four output universes (a reply's ports share Net and SubNet), from the starting universe to the last one needed.
        private static void SendPollReplies(UdpClient client, IPEndPoint remote)
        {
            byte[] ip = IPAddress.Parse(GetListeningIP()).GetAddressBytes();
            int firstUniverse = DBFunctions.SettingValues.StartingUniverse;
            // The last universe comes from the end channel and never falls below the starting
            // universe, so at least one reply goes out.
            int lastUniverse = Math.Max(firstUniverse, Program.GetUniverseNumFromChannelNum(DBFunctions.GetEndChannel()).Universe ?? firstUniverse);
            byte bindIndex = 1;
            int universe = firstUniverse;
            while (universe <= lastUniverse)
            {
                List<int> ports = new List<int>();
                do
                {
                    ports.Add(universe++);
                }
                while (ports.Count < 4 && universe <= lastUniverse && universe >> 4 == ports[0] >> 4);

                // The counter runs across all polls, and its last four digits appear in
                // NodeReport.
                _pollReplyCount++;
                ArtPollReplyPacket reply = new ArtPollReplyPacket
                {
                    IpAddress = ip,
                    NetSwitch = (byte)(ports[0] >> 8 & 0x7F),
                    SubSwitch = (byte)(ports[0] >> 4 & 0x0F),
                    ShortName = "Artnet2Twinkly",
                    LongName = "Artnet2Twinkly - Art-Net to Twinkly bridge",
                    NodeReport = string.Format("#0001 [{0:D4}] Artnet2Twinkly ready", _pollReplyCount % 10000),
                    NumPorts = ports.Count,
                    BindIndex = bindIndex++
                };
                for (int i = 0; i < ports.Count; i++)
                {
                    // Net and SubNet take the upper bits of the first port and SwOut the low four
                    // bits of each: universe 300 (0x12C) gives Net 1, SubNet 2, SwOut 12.
                    reply.SwOut[i] = (byte)(ports[i] & 0x0F);
                }
                byte[] bytes = reply.ToArray();
                // Each reply is sent to the endpoint the poll came from.
                client.Send(bytes, bytes.Length, remote);
            }
        }
    }
}
