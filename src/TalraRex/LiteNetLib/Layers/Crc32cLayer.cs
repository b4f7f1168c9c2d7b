/*
 * Guards each packet with a CRC-32C checksum: outbound appends the 4-byte sum of the payload, and
 * inbound recomputes it over everything before the last 4 bytes, zeroing length on a mismatch to
 * discard the packet.
 */
using System;
using System.Net;
using TalraRex.LiteNetLib.Utils;

namespace TalraRex.LiteNetLib.Layers
{
    public sealed class Crc32cLayer : PacketLayerBase
    {
        /// <summary>
        /// Four extra bytes per packet for the checksum trailer.
        /// </summary>
        public Crc32cLayer() : base(4) { }

        public override void ProcessInboundPacket(IPEndPoint endPoint, ref byte[] data, ref int offset, ref int length)
        {
            if (length < 5) //Minimal packet to check crc
            {
                NetDebug.WriteError("[NM] DataReceived size: bad!");
                length = 0;
                return;
            }
            // A 14-byte packet leaves check = 10 payload bytes, and length drops back to 10 once
            // the checksum matches.
            var check = length - 4;
            uint crc = CRC32C.Compute(data, offset, check);
            if (crc != BitConverter.ToUInt32(data, check))
            {
                length = 0;
                return;
            }
            length -= 4;
        }

        public override void ProcessOutBoundPacket(IPEndPoint endPoint, ref byte[] data, ref int offset, ref int length)
        {
            FastBitConverter.GetBytes(data, length, CRC32C.Compute(data, offset, length));
            length += 4;
        }
    }
}
