/*
 * Byte packet kinds numbered 0 to 17 by declaration order, Unreliable first and Empty last;
 * reordering members changes their byte values.
 */
namespace TalraRex.LiteNetLib
{
    enum PacketProperty : byte
    {
        Unreliable,
        Channeled,
        Ack,
        Ping,
        Pong,
        ConnectRequest,
        ConnectAccept,
        Disconnect,
        UnconnectedMessage,
        MtuCheck,
        MtuOk,
        Broadcast,
        Merged,
        ShutdownOk,
        PeerNotFound,
        InvalidProtocol,
        NatMessage,
        Empty
    }
}
