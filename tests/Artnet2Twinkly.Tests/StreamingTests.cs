using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Telerik.WinControls.UI;
using Xunit;

namespace Artnet2Twinkly.Tests
{
    // Jobs 4 and 5: receiving Art-Net/DDP/E1.31 into the universe bytes and streaming to the devices, Test, DMX mode.
    public class StreamingTests
    {
        private const string Porch = "127.0.0.30", Tree = "127.0.0.31";

        private static StandIn TwoDevices()
        {
            StandIn devices = StandIn.Devices(Porch + ",name=Porch,mac=98:cd:ac:00:00:1e,leds=100", Tree + ",name=Tree,mac=98:cd:ac:00:00:1f,leds=100");
            Assert.True(TestSettings.PumpUntil(() => devices.Output.Contains(Tree + " Tree mac=")), devices.Output);
            return devices;
        }

        // Starts the main window with Porch on channels 1-300 and Tree on 301-600, both logged in.
        private static frmInterface Start(PROTOCOL_TYPE protocol)
        {
            string folder = TestSettings.NewSettingsFolder();
            // DefaultFallbackMode "color" is the mode the tests expect devices to return to once
            // streaming or test mode ends.
            TestSettings.Write(folder, "SettingValues.json", new SettingValues { SkipLicenseWarning = true, DisableAutomaticLoginPrompt = true, Protocol = (int)protocol, DefaultFallbackMode = "color" });
            TestSettings.Write(folder, "SavedStringInfoList.json", new List<SavedStringInfo>
            {
                new SavedStringInfo { ID = 1, StringName = "Porch", MacAddress = "98:cd:ac:00:00:1e", IPAddress = Porch, StartChannel = 1 },
                new SavedStringInfo { ID = 2, StringName = "Tree", MacAddress = "98:cd:ac:00:00:1f", IPAddress = Tree, StartChannel = 301 }
            });
            // Strings left over from an earlier test would otherwise be counted in the login wait
            // below.
            AllStrings.stringInfo.Clear();
            DBFunctions.Initialize();
            Assert.True(Program.TryBindListenerOnFreePort(out Program.listener, out Program.url));
            var form = new frmInterface();
            Program.frmInterface = form;
            form.Show();
            // A string counts as logged in once its Frame exists. On timeout the window and
            // listener are shut down before failing.
            if (!TestSettings.PumpUntil(() => AllStrings.stringInfo.Values.Count(x => x?.Frame != null) == 2))
            {
                Close(form);
                Assert.Fail("the strings did not log in");
            }
            return form;
        }

        private static void Close(frmInterface form)
        {
            form.Close();
            Program.listener.Stop();
        }

        /// <summary>
        /// Reads a private instance field of the form. A wrong name makes GetField return null, and
        /// the call then throws NullReferenceException.
        /// </summary>
        private static T Field<T>(frmInterface form, string name) => (T)typeof(frmInterface).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// Finds the live string by the IP address in its OAuth data; null entries are skipped, and
        /// Single throws if none or several match.
        /// </summary>
        private static StringInfo Device(string ip) => AllStrings.stringInfo.Values.Single(x => x?.OAuth?.IPAddress == ip);

        private static string Mode(string ip)
        {
            var mode = Device(ip).GetMode();
            TestSettings.PumpUntil(() => mode.IsCompleted);
            return mode.Result;
        }

        private static bool ModeCalls(StandIn devices, int count) => TestSettings.PumpUntil(() => Regex.Matches(devices.Output, "POST /xled/v1/led/mode 200").Count == count);

        private static void Send(int port, byte[] packet)
        {
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.33"), 0))) udp.Send(packet, packet.Length, "127.0.0.1", port);
        }

        private static byte[] ArtDmx(int universe, byte[] data, int? length = null)
        {
            // length overrides only the declared length, for example 4 data bytes declared as 512.
            int n = length ?? data.Length;
            // ArtDmx layout: ID, opcode 0x5000 low byte first, protocol version 14, zero sequence
            // and physical bytes, the universe's low byte (SubUni) then its high byte (Net), and
            // the length high byte first.
            return Encoding.ASCII.GetBytes("Art-Net\0").Concat(new byte[] { 0, 0x50, 0, 14, 0, 0, (byte)universe, (byte)(universe >> 8), (byte)(n >> 8), (byte)n }).Concat(data).ToArray();
        }

        // Root layer vector 4 at 18, framing vector 2 at 40, options 112, universe 113, DMP vector 117, value count 123, start code 125.
        private static byte[] E131(int universe, byte[] data, byte options = 0, byte startCode = 0)
        {
            byte[] p = new byte[126 + data.Length];
            Encoding.ASCII.GetBytes("ASC-E1.17\0\0\0").CopyTo(p, 4);
            (p[21], p[43], p[112], p[113], p[114], p[117], p[124], p[125]) = (4, 2, options, (byte)(universe >> 8), (byte)universe, 2, (byte)(data.Length + 1), startCode);
            data.CopyTo(p, 126);
            return p;
        }

        private static byte[] Filled(int count, byte value) => Enumerable.Repeat(value, count).ToArray();

        [Fact]
        public void ReceiveArtNetPutsStreamedStringsInRtSendsEachItsSliceAndStopRestoresTheFallbackMode()
        {
            using (StandIn devices = TwoDevices())
            {
                frmInterface form = Start(PROTOCOL_TYPE.Artnet);
                ArtNetReceiver.Start();
                try
                {
                    // Clicking the private stream button starts streaming and switches both
                    // devices to rt, which gives two mode POSTs.
                    Field<RadButton>(form, "btnStream").PerformClick();
                    Assert.True(ModeCalls(devices, 2));
                    Assert.Equal("rt", Mode(Porch));

                    // Porch takes channels 1-300 (indexes 0-299) and Tree takes 301-600 (indexes
                    // 300-599). The markers sit at each string's start and on Tree's last three
                    // channels.
                    byte[] channels = new byte[600];
                    new byte[] { 1, 2, 3 }.CopyTo(channels, 0);
                    new byte[] { 4, 5, 6 }.CopyTo(channels, 300);
                    new byte[] { 7, 8, 9 }.CopyTo(channels, 597);
                    // Universe 1 carries indexes 0-509 and universe 2 the remaining 90. So 7, 8, 9
                    // at index 597 arrive as universe 2's bytes 87-89 and become Tree's frame
                    // bytes 297-299.
                    Send(6454, ArtDmx(1, channels.Take(510).ToArray()));
                    Send(6454, ArtDmx(2, channels.Skip(510).ToArray()));

                    Assert.True(TestSettings.PumpUntil(() => devices.Output.Contains(Porch + " rt v3 frag=0 bytes=300 first=010203 000000 000000 000000 ... from")
                        && devices.Output.Contains(Tree + " rt v3 frag=0 bytes=300 first=040506 000000 000000 000000 ... from")
                        && Device(Tree).Frame.FrameBytes[297] == 7), devices.Output);
                    Assert.Equal(new byte[] { 7, 8, 9 }, Device(Tree).Frame.FrameBytes.Skip(297));

                    // Received universes and channels are shown as ranges covering both packets.
                    form.PopulateArtnetTextbox();
                    string info = Field<RadLabel>(form, "txtArtnetInfo").Text;
                    Assert.Contains("Received Universes:" + Environment.NewLine + "1-2", info);
                    Assert.Contains("Received channels:" + Environment.NewLine + "1-600", info);

                    // A second click stops streaming and sets each device back to the fallback
                    // mode, which adds two more mode POSTs.
                    Field<RadButton>(form, "btnStream").PerformClick();
                    Assert.True(ModeCalls(devices, 4));
                    Assert.Equal("color", Mode(Porch));
                    Assert.Equal("color", Mode(Tree));

                    // With no strings named, every string's stale token is renewed.
                    Device(Porch).OAuth.ExpirationTimeUTC = DateTime.UtcNow.AddMinutes(-1);
                    var repair = AllStrings.ValidateAndRepairOauth(false);
                    Assert.True(TestSettings.PumpUntil(() => repair.IsCompleted));
                    Assert.True(Device(Porch).OAuth.ExpirationTimeUTC > DateTime.UtcNow);
                }
                finally
                {
                    ArtNetReceiver.Stop();
                    Close(form);
                }
            }
        }

        [Fact]
        public void TestCyclesRedGreenBlueWhiteOnTheSelectedStringAndASecondClickRestoresTheFallbackMode()
        {
            using (StandIn devices = TwoDevices())
            {
                frmInterface form = Start(PROTOCOL_TYPE.Artnet);
                try
                {
                    var tree = Field<RadTreeView>(form, "tvStrings");
                    // Porch is selected only once its node is marked found. The test then waits
                    // until the form reports that node's MAC address, so the Test button acts on
                    // Porch.
                    Assert.True(TestSettings.PumpUntil(() => tree.Nodes.OfType<frmInterface.MyTreeNode>().Any(x => x.Name == "Porch" && x.IsFound)));
                    tree.SelectedNode = tree.Nodes.Single(x => x.Name == "Porch");
                    Assert.True(TestSettings.PumpUntil(() => form.GetSelectedNode()?.MacAddress == Device(Porch).Gestalt.MacAddress));
                    Field<RadButton>(form, "btnStringTest").PerformClick();

                    string[] cycle = { "ff0000", "00ff00", "0000ff", "ffffff" };
                    // Matches Porch frames whose first four LEDs all share one colour and captures
                    // that colour.
                    var frames = new Regex(Regex.Escape(Porch) + " rt v3 frag=0 bytes=300 first=(\\w{6}) \\1 \\1 \\1 \\.\\.\\. from");
                    // Collapses runs of the same colour: ff0000, ff0000, 00ff00 becomes ff0000,
                    // 00ff00, leaving one entry per colour change.
                    Func<List<string>> seen = () => frames.Matches(devices.Output).Cast<Match>().Select(m => m.Groups[1].Value)
                        .Aggregate(new List<string>(), (list, c) => { if (list.LastOrDefault() != c) list.Add(c); return list; });
                    // Any five consecutive steps of the four-colour cycle include the wrap from
                    // white back to red.
                    Assert.True(TestSettings.PumpUntil(() => seen().Count >= 5, 9000), devices.Output);
                    List<string> colours = seen();
                    for (int i = 1; i < colours.Count; i++)
                    {
                        // Each colour must be the successor of the one before it: after ffffff
                        // (index 3), (3 + 1) % 4 = 0 expects ff0000. The first colour seen may be
                        // any of the four.
                        Assert.Equal(cycle[(Array.IndexOf(cycle, colours[i - 1]) + 1) % 4], colours[i]);
                    }
                    // Test frames go only to the selected string.
                    Assert.DoesNotContain(Tree + " rt", devices.Output);

                    Field<RadButton>(form, "btnStringTest").PerformClick();
                    Assert.True(ModeCalls(devices, 2));
                    Assert.Equal("color", Mode(Porch));
                    Assert.False(Program.GetTestMode());
                }
                finally
                {
                    Close(form);
                }
            }
        }

        [Fact]
        public void DmxCommandModeRefusesWithoutALicenceAndStopsReceiving()
        {
            using (StandIn devices = TwoDevices())
            {
                frmInterface form = Start(PROTOCOL_TYPE.DMX);
                // The fresh settings folder holds no licence key, so SendDMXCommand refuses
                // straight away.
                Assert.False(DBFunctions.License.IsAValidKey);
                Assert.Equal("Pro key is required for DMX", Assert.Throws<Exception>(() => Effects.SendDMXCommand(Device(Porch))).Message);
                ArtNetReceiver.Start();
                try
                {
                    Field<RadButton>(form, "btnStream").PerformClick();
                    Assert.True(ModeCalls(devices, 2));
                    Assert.True(form.GetStreaming());

                    // Porch's 10 DMX channels: brightness 200, colour mode, red.
                    Send(6454, ArtDmx(1, new byte[] { 200, 10, 255, 0, 0, 0, 0, 0, 0, 0 }));
                    // The first DMX packet makes the form leave streaming, write the licence error
                    // to ErrorLog.txt in the settings folder and return both devices to the
                    // fallback mode. No colour or brightness request reaches a device.
                    Assert.True(TestSettings.PumpUntil(() => !form.GetStreaming()));
                    Assert.Contains("Pro key is required for DMX", File.ReadAllText(Path.Combine(DBFunctions.GetPath(), "ErrorLog.txt")));
                    Assert.True(ModeCalls(devices, 4));
                    Assert.Equal("color", Mode(Porch));
                    Assert.DoesNotContain("/xled/v1/led/color", devices.Output);
                    Assert.DoesNotContain("brightness", devices.Output);
                }
                finally
                {
                    ArtNetReceiver.Stop();
                    Close(form);
                }
            }
        }

        // A 20x20 virtual grid on channel 1 needs channels 1-1200: three universes of 510.
        private static byte[] UniverseBytesForAGrid(int startingUniverse = 1)
        {
            string folder = TestSettings.NewSettingsFolder();
            // Universe numbering starts at startingUniverse: with 15, the grid's universes are 15,
            // 16 and 17, and index 0 is universe 15's first channel.
            TestSettings.Write(folder, "SettingValues.json", new SettingValues { StartingUniverse = startingUniverse });
            TestSettings.Write(folder, "SavedGridInfoList.json", new List<SavedGridInfo> { new SavedGridInfo { ID = 1, GridName = "Matrix", StartChannel = 1, Width = 20, Height = 20 } });
            AllStrings.stringInfo.Clear();
            DBFunctions.Initialize();
            AllStrings.InitializeUniverseBytes();
            // The tests keep polling the returned array as packets arrive, so it is the array the
            // receivers write into.
            return AllStrings.GetAllUniverseBytes();
        }

        [Fact]
        public void ArtDmxLandsByUniverseWithinTheUniverseLengthAndArtPollGetsOneReplyPerSubnetOfTheUniversesNeeded()
        {
            byte[] bytes = UniverseBytesForAGrid(startingUniverse: 15);
            ArtNetReceiver.Start();
            try
            {
                // This is a universe 15 packet with a wrong ID, which must be ignored. Universe 14
                // lies below the grid's first universe, so its data has no place in the array.
                Send(6454, Encoding.ASCII.GetBytes("Art-Nex\0").Concat(ArtDmx(15, Filled(4, 0xEE)).Skip(8)).ToArray());
                Send(6454, ArtDmx(14, Filled(4, 0xDD)));
                // It declares 512 bytes but carries 4; only those 4 land, so index 514 stays 0.
                Send(6454, ArtDmx(16, new byte[] { 1, 2, 3, 4 }, 512));
                // Sent after universe 16, its 512 bytes are cut at the 510-channel universe
                // length; otherwise 0x11 would overwrite indexes 510 and 511.
                Send(6454, ArtDmx(15, Filled(512, 0x11)));
                Send(6454, ArtDmx(17, new byte[] { 0x77, 0x77 }));
                // Universe 17 starts at 2 × 510 = 1020, and it was the last packet sent.
                Assert.True(TestSettings.PumpUntil(() => bytes[1020] == 0x77));
                Assert.All(bytes.Take(510), b => Assert.Equal(0x11, b));
                Assert.Equal(new byte[] { 1, 2, 3, 4, 0 }, bytes.Skip(510).Take(5));
                // The reported ranges include universe 14 even though its data was not placed.
                // Channel 1022 is universe 17's second channel.
                Assert.Equal("14-17 1-1022", $"{ArtNetReceiver.GetMinUniverseReceived()}-{ArtNetReceiver.GetMaxUniverseReceived()} {ArtNetReceiver.GetMinChannelReceived()}-{ArtNetReceiver.GetMaxChannelReceived()}");
                Assert.False(ArtNetReceiver.GetPollPacketReceived());

                using (var udp = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.35"), 0)))
                {
                    // ArtPoll: opcode 0x2000 low byte first, version 14, then TalkToMe and
                    // priority left as zero.
                    byte[] poll = Encoding.ASCII.GetBytes("Art-Net\0").Concat(new byte[] { 0, 0x20, 0, 14, 0, 0 }).ToArray();
                    udp.Send(poll, poll.Length, "127.0.0.1", 6454);
                    // Each Receive waits up to 3 s, and a missing reply raises a SocketException.
                    udp.Client.ReceiveTimeout = 3000;
                    IPEndPoint from = null;
                    byte[][] replies = { udp.Receive(ref from), udp.Receive(ref from) };
                    // Universes 15-17 (a 20x20 grid): 15 is in subnet 0, 16 and 17 in subnet 1.
                    Assert.All(replies, r => Assert.Equal(new byte[] { 0, (byte)ArtNet.Enums.ArtNetOpCodes.PollReply }, r.Skip(8).Take(2)));
                    Assert.All(replies, r => Assert.Equal((byte)ArtNet.Enums.ArtNetStyles.StNode, r[200]));
                    // ArtPollReply offsets: 18 NetSwitch, 19 SubSwitch, 173 NumPortsLo, 190 onward
                    // SwOut, 200 Style, 211 BindIndex. The first reply has one port at universe 15
                    // with bind index 1; the second has two ports with low nibbles 0 and 1 and
                    // bind index 2.
                    Assert.Equal(new byte[] { 0, 0, 1, 15, 1 }, new[] { replies[0][18], replies[0][19], replies[0][173], replies[0][190], replies[0][211] });
                    Assert.Equal(new byte[] { 0, 1, 2, 0, 1, 2 }, new[] { replies[1][18], replies[1][19], replies[1][173], replies[1][190], replies[1][191], replies[1][211] });
                }
                Assert.True(ArtNetReceiver.GetPollPacketReceived());
                // The poll source is the address this client bound.
                Assert.Equal("127.0.0.35", ArtNetReceiver.GetLastPollPacketLocation());
            }
            finally
            {
                ArtNetReceiver.Stop();
            }
        }

        [Fact]
        public void DdpDataLandsAtItsOffsetAfterAnyTimecodeAndQueriesAreIgnored()
        {
            byte[] bytes = UniverseBytesForAGrid();
            DDPReceiver.init();
            try
            {
                // DDP header: flags, sequence, data type, ID, a 4-byte offset and a 2-byte length,
                // both big-endian. Flags 0x42 mark a query, so its 0xEE bytes must not land; index
                // 3, which no later packet writes, proves it.
                Send(4048, new byte[] { 0x42, 1, 1, 1, 0, 0, 0, 0, 0, 4, 0xEE, 0xEE, 0xEE, 0xEE });
                // Flags 0x50 add a 4-byte timecode after the header, so 9, 9, 9, 9 are skipped and
                // 1, 2, 3 land at offset 0x0258 = 600.
                Send(4048, new byte[] { 0x50, 1, 1, 1, 0, 0, 2, 0x58, 0, 3, 9, 9, 9, 9, 1, 2, 3 });
                // The length is declared as 10 but only 3 bytes are carried, and just those land
                // at offset 0.
                Send(4048, new byte[] { 0x41, 1, 1, 1, 0, 0, 0, 0, 0, 10, 4, 5, 6 });
                // Offset 0x03E8 = 1000 is channel 1001, the highest channel seen.
                Send(4048, new byte[] { 0x41, 1, 1, 1, 0, 0, 3, 0xE8, 0, 1, 0x77 });
                Assert.True(TestSettings.PumpUntil(() => bytes[1000] == 0x77));

                Assert.Equal(new byte[] { 4, 5, 6, 0 }, bytes.Take(4));
                Assert.Equal(new byte[] { 1, 2, 3 }, bytes.Skip(600).Take(3));
                Assert.Equal("1-1001", $"{DDPReceiver.GetMinChannelReceived()}-{DDPReceiver.GetMaxChannelReceived()}");
                Assert.Equal("127.0.0.33", DDPReceiver.GetLastPollPacketLocation());
            }
            finally
            {
                DDPReceiver.StopListener();
            }
        }

        [Fact]
        public void E131DataLandsByUniverseAndPreviewOrNonZeroStartCodePacketsAreDropped()
        {
            byte[] bytes = UniverseBytesForAGrid();
            E131Receiver.init();
            try
            {
                // In E1.31 option bit 0x40 is Stream_Terminated and 0x80 is Preview_Data. These
                // two packets and the one with a non-zero start code are all dropped, so universe
                // 1's bytes stay 0.
                Send(5568, E131(1, Filled(4, 0xEE), options: 0x40));
                Send(5568, E131(1, Filled(4, 0xCC), options: 0x80));
                Send(5568, E131(1, Filled(4, 0xDD), startCode: 0xDD));
                Send(5568, E131(2, new byte[] { 1, 2, 3 }));
                Send(5568, E131(3, new byte[] { 0x77 }));
                Assert.True(TestSettings.PumpUntil(() => bytes[1020] == 0x77));

                Assert.All(bytes.Take(510), b => Assert.Equal(0, b));
                Assert.Equal(new byte[] { 1, 2, 3, 0 }, bytes.Skip(510).Take(4));
                // Dropped packets are not counted: the ranges start at universe 2, channel 511.
                Assert.Equal("2-3 511-1021", $"{E131Receiver.GetMinUniverseReceived()}-{E131Receiver.GetMaxUniverseReceived()} {E131Receiver.GetMinChannelReceived()}-{E131Receiver.GetMaxChannelReceived()}");
            }
            finally
            {
                E131Receiver.StopListener();
            }
        }

        private static StringInfo StringAt(string ip, int leds, int bytesPerLed = 3)
        {
            // Builds a string with no device behind it. The token decodes to the 8 bytes 1-8,
            // which appear raw in the real-time header.
            var stringInfo = new StringInfo { Gestalt = new Gestalt { DeviceName = "Square", MacAddress = "98:cd:ac:00:00:22", NumberOfLeds = leds, BytesPerLed = bytesPerLed },
                OAuth = new OAuth { IPAddress = ip, AuthenticationToken = Convert.ToBase64String(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }) } };
            stringInfo.Frame = new Frame(stringInfo);
            return stringInfo;
        }

        [Fact]
        public void FramesGoOutAsV3FragmentsInTwinklySquareOrderOnlyWhileStreamingAndTheLimiterHoldsTheTargetFramerate()
        {
            TestSettings.NewSettingsFolder();
            DBFunctions.Initialize();
            StringInfo big = StringAt("127.0.0.32", 400);
            big.Frame.FrameBytes[900] = 0x55;
            byte[][] parts = Enumerable.Range(0, 3).Select(i => big.Frame.GetFramePartWithHeader((byte)i)).ToArray();
            // 400 LEDs × 3 bytes = 1200 bytes. With 900 data bytes per fragment after a 12-byte
            // header, the fragments are 912, then 300 + 12 = 312, then a third of header only.
            Assert.Equal(new[] { 912, 312, 12 }, parts.Select(p => p.Length));
            // Header: version 3, the 8 token bytes, two zero bytes, then the fragment number. Byte
            // 900 opens fragment 1.
            Assert.Equal(new byte[] { 3, 1, 2, 3, 4, 5, 6, 7, 8, 0, 0, 1, 0x55 }, parts[1].Take(13));

            StringInfo square = StringAt("127.0.0.32", 4);
            // Entry k gives where LED k goes: LED 0 (10) moves to slot 2 and LED 1 (20) to slot 0,
            // so the output is 20, 40, 10, 30.
            square.Layout = new Layout { TwinklySquareGridConversionIndex = new List<int> { 2, 0, 3, 1 } };
            square.Frame.FrameBytes = new byte[] { 10, 10, 10, 20, 20, 20, 30, 30, 30, 40, 40, 40 };
            // This saved entry shares the square's MAC address, and the limiter settings below are
            // set on it.
            var saved = new SavedStringInfo { StringName = "Square", MacAddress = square.Gestalt.MacAddress, StartChannel = 1 };
            DBFunctions.SavedStringInfos.Add(saved);
            // Listens where the frames are sent: the device's IP address at UDP port 7777.
            using (var device = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.32"), 7777)))
            {
                device.Client.ReceiveTimeout = 300;
                IPEndPoint from = null;
                // Drains the socket until a 300 ms receive timeout and returns how many datagrams
                // arrived.
                Func<int> received = () => { int n = 0; try { while (true) { device.Receive(ref from); n++; } } catch (SocketException) { } return n; };
                Effects.SendRTFrame(square);
                // Until streaming is enabled, SendRTFrame sends nothing.
                Assert.Equal(0, received());
                Program.SetEnableStreaming(true);
                try
                {
                    // Twice, as the keep-alive resends an unchanged frame; an RGBW square's LEDs move four bytes each.
                    for (int i = 0; i < 2; i++)
                    {
                        Effects.SendRTFrame(square);
                        Assert.Equal(new byte[] { 20, 20, 20, 40, 40, 40, 10, 10, 10, 30, 30, 30 }, device.Receive(ref from).Skip(12));
                    }
                    StringInfo rgbw = StringAt("127.0.0.32", 2, 4);
                    (rgbw.Layout, rgbw.Frame.FrameBytes) = (new Layout { TwinklySquareGridConversionIndex = new List<int> { 1, 0 } }, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
                    Effects.SendRTFrame(rgbw);
                    // The index {1, 0} swaps the two LEDs as whole 4-byte groups.
                    Assert.Equal(new byte[] { 5, 6, 7, 8, 1, 2, 3, 4 }, device.Receive(ref from).Skip(12));

                    // Limiter at 10 fps: 11 frames pass within a second, the rest wait 100 ms each.
                    (saved.DisableFrameLimiter, saved.TargetFramerate, square.Layout) = (false, 10, null);
                    var watch = Stopwatch.StartNew();
                    for (int i = 0; i < 15; i++) Effects.SendRTFrame(square);
                    // 250 ms is only a lower bound, and all 15 frames must still arrive, none
                    // dropped.
                    Assert.True(watch.ElapsedMilliseconds >= 250, watch.ElapsedMilliseconds + " ms");
                    Assert.Equal(15, received());
                }
                finally
                {
                    // Streaming is a static program-wide switch, so it is turned off even when an
                    // assert fails.
                    Program.SetEnableStreaming(false);
                }
            }
        }
    }
}
