/*
 * Callback receiving the peer and an attached user object when a message is delivered.
 */
namespace TalraRex.LiteNetLib
{
    public interface IDeliveryEventListener
    {
        void OnMessageDelivered(NetPeer peer, object userData);
    }
}
