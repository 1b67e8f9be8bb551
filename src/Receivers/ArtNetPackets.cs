/*
 * Parses and builds Art-Net UDP packets. GetOpCode checks the shared header and tells which packet
 * type a datagram is. ArtNetDmxPacket then pulls the universe and channel data out of a DMX
 * packet. ArtPollReplyPacket serializes this node's poll reply into a fixed-size byte array.
 */
using System;
using System.Text;
using ArtNet.Enums;

namespace ArtNet.Packets
{
    public class ArtNetPacket
    {
        /// <summary>
        /// Eight bytes including the trailing zero; every packet starts with them.
        /// </summary>
        public static readonly byte[] Id = Encoding.ASCII.GetBytes("Art-Net\0");

        // Wire opcodes are 16-bit little-endian with a zero low byte; ArtNetOpCodes holds the high byte.
        public ArtNetOpCodes OpCode { get; set; }

        public static ArtNetOpCodes GetOpCode(byte[] data)
        {
            // Ten bytes cover the header plus both opcode bytes, so shorter data is not Art-Net.
            if (data.Length < 10)
            {
                return ArtNetOpCodes.None;
            }
            for (int i = 0; i < Id.Length; i++)
            {
                if (data[i] != Id[i])
                {
                    return ArtNetOpCodes.None;
                }
            }
            // The low byte must be zero and the high byte becomes the opcode, so a datagram with a
            // nonzero low byte gives None.
            return data[8] == 0 ? (ArtNetOpCodes)data[9] : ArtNetOpCodes.None;
        }
    }

    public class ArtNetDmxPacket : ArtNetPacket
    {
        public const int HeaderLength = 18;

        public int Universe { get; set; }
        public byte[] DmxData { get; set; }

        /// <summary>
        /// Expects at least 18 bytes, because the header fields are indexed directly.
        /// </summary>
        public ArtNetDmxPacket(byte[] data)
        {
            OpCode = ArtNetOpCodes.Dmx;
            // The universe is 15 bits: the low byte comes from offset 14 and the high seven bits
            // from offset 15.
            Universe = data[14] | (data[15] & 0x7F) << 8;
            // The length is big-endian at offsets 16..17 and is clipped to the bytes actually
            // present. A length of 512 in a 100-byte packet copies 82 bytes, and data shorter than
            // the header gives 0.
            int length = Math.Max(0, Math.Min(data[16] << 8 | data[17], data.Length - HeaderLength));
            DmxData = new byte[length];
            Array.Copy(data, HeaderLength, DmxData, 0, length);
        }
    }

    public class ArtPollReplyPacket : ArtNetPacket
    {
        public byte[] IpAddress { get; set; } = new byte[4];
        public byte NetSwitch { get; set; }
        public byte SubSwitch { get; set; }
        public string ShortName { get; set; } = "";
        public string LongName { get; set; } = "";
        public string NodeReport { get; set; } = "";
        public byte[] SwOut { get; set; } = new byte[4];
        public int NumPorts { get; set; }
        public ArtNetStyles Style { get; set; } = ArtNetStyles.StNode;
        public byte BindIndex { get; set; } = 1;

        public ArtPollReplyPacket()
        {
            OpCode = ArtNetOpCodes.PollReply;
        }

        public byte[] ToArray()
        {
            // A fixed 239-byte reply; fields not written stay zero.
            byte[] packet = new byte[239];
            Id.CopyTo(packet, 0);
            // The opcode's high byte goes at offset 9 with offset 8 left zero, the layout
            // GetOpCode reads.
            packet[9] = (byte)OpCode;
            IpAddress.CopyTo(packet, 10);
            packet[14] = 0x36;
            packet[15] = 0x19;
            packet[17] = 1;
            packet[18] = NetSwitch;
            packet[19] = SubSwitch;
            packet[23] = 0xD0;
            WriteString(packet, 26, 18, ShortName);
            WriteString(packet, 44, 64, LongName);
            WriteString(packet, 108, 64, NodeReport);
            packet[173] = (byte)NumPorts;
            // Expects NumPorts to be no greater than the four entries of SwOut.
            for (int i = 0; i < NumPorts; i++)
            {
                packet[174 + i] = 0x80;
                packet[182 + i] = 0x80;
                packet[190 + i] = SwOut[i];
            }
            packet[200] = (byte)Style;
            // The address is written a second time near the end of the reply.
            IpAddress.CopyTo(packet, 207);
            packet[211] = BindIndex;
            packet[212] = 0x08;
            return packet;
        }

        private static void WriteString(byte[] packet, int offset, int size, string value)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(value);
            // At most size - 1 bytes are copied, so the last byte of each field stays zero. Longer
            // text is cut, and non-ASCII characters become '?'.
            Array.Copy(bytes, 0, packet, offset, Math.Min(bytes.Length, size - 1));
        }
    }
}
