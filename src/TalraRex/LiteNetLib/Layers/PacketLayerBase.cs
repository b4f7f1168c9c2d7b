/*
 * Base for packet layers that transform a packet buffer in place, inbound and outbound, through
 * ref data, offset and length.
 */
using System.Net;

namespace TalraRex.LiteNetLib.Layers
{
    public abstract class PacketLayerBase
    {
        /// <summary>
        /// Bytes a layer adds to each outbound packet; set once by the constructor.
        /// </summary>
        public readonly int ExtraPacketSizeForLayer;

        public abstract void ProcessInboundPacket(IPEndPoint endPoint, ref byte[] data, ref int offset, ref int length);
        public abstract void ProcessOutBoundPacket(IPEndPoint endPoint, ref byte[] data, ref int offset, ref int length);

        protected PacketLayerBase(int extraPacketSizeForLayer)
        {
            ExtraPacketSizeForLayer = extraPacketSizeForLayer;
        }
    }
}
