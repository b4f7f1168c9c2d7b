/*
 * Checks two LiteNetLib packet layers on plain byte arrays. The peer is passed as null, and data,
 * offset and length go by ref because the layers rewrite them.
 */
using System;
using System.Linq;
using TalraRex.LiteNetLib.Layers;
using Xunit;

namespace Game.Tests.Net
{
    public class PacketLayerTests
    {
        [Fact]
        public void XorLayerRoundTripsWithTheSameKeyAndLeavesDataWithoutKey()
        {
            var packet = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            var data = (byte[])packet.Clone();
            // Only the window from offset 2 for 6 bytes is processed, so bytes 0, 1, 8 and 9 lie
            // outside it.
            int offset = 2, length = 6;
            var layer = new XorEncryptLayer("key");
            layer.ProcessOutBoundPacket(null, ref data, ref offset, ref length);
            Assert.NotEqual(packet, data);
            // The outbound pass leaves the bytes before the offset unchanged.
            Assert.Equal(packet.Take(2), data.Take(2));
            layer.ProcessInboundPacket(null, ref data, ref offset, ref length);
            Assert.Equal(packet, data);

            // A layer built without a key leaves the bytes as they are, so data still equals
            // packet.
            var plain = new XorEncryptLayer();
            plain.ProcessOutBoundPacket(null, ref data, ref offset, ref length);
            Assert.Equal(packet, data);
        }

        [Fact]
        public void Crc32cLayerAppendsChecksumAndDropsBadOrShortPackets()
        {
            var layer = new Crc32cLayer();
            // 16 bytes hold 8 of payload, which leaves room for the 4-byte checksum the outbound
            // pass writes after them; length becomes 8 + 4 = 12.
            var data = new byte[16];
            for (var i = 0; i < 8; i++) data[i] = (byte)(i * 7);
            int offset = 0, length = 8;
            layer.ProcessOutBoundPacket(null, ref data, ref offset, ref length);
            Assert.Equal(12, length);

            var good = (byte[])data.Clone();
            int goodLength = length;
            layer.ProcessInboundPacket(null, ref good, ref offset, ref goodLength);
            Assert.Equal(8, goodLength);

            var bad = (byte[])data.Clone();
            // Flipping one payload byte makes the checksum check fail, and the layer drops the
            // packet by setting its length to 0.
            bad[3] ^= 0xFF;
            int badLength = length;
            layer.ProcessInboundPacket(null, ref bad, ref offset, ref badLength);
            Assert.Equal(0, badLength);

            // A length of 4 leaves room for the checksum and no payload, and such a packet is
            // dropped as well.
            int shortLength = 4;
            layer.ProcessInboundPacket(null, ref data, ref offset, ref shortLength);
            Assert.Equal(0, shortLength);
        }
    }
}
