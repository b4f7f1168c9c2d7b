/*
 * Struct grouping a disconnect's reason, its socket error code and a reader for additional data.
 */
using System.Net.Sockets;

namespace TalraRex.LiteNetLib
{
    public struct DisconnectInfo
    {
        public DisconnectReason Reason;
        public SocketError SocketErrorCode;
        public NetPacketReader AdditionalData;
    }
}
