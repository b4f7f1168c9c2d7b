/*
 * Reasons reported for a disconnect, numbered 0 to 10 by declaration order, so inserting a member
 * renumbers every later one.
 */
namespace TalraRex.LiteNetLib
{
    public enum DisconnectReason
    {
        ConnectionFailed,
        Timeout,
        HostUnreachable,
        NetworkUnreachable,
        RemoteConnectionClose,
        DisconnectPeerCalled,
        ConnectionRejected,
        InvalidProtocol,
        UnknownHost,
        Reconnect,
        PeerToPeerConnection,
    }
}
