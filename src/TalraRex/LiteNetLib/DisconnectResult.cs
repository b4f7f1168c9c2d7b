/*
 * Result of handling a disconnect: None, Reject or Disconnect, numbered 0 to 2.
 */
namespace TalraRex.LiteNetLib
{
    internal enum DisconnectResult
    {
        None,
        Reject,
        Disconnect
    }
}
