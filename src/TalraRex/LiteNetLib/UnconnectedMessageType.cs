/*
 * Kinds of unconnected message: BasicMessage (0) or Broadcast (1).
 */
namespace TalraRex.LiteNetLib
{
    public enum UnconnectedMessageType
    {
        BasicMessage,
        Broadcast
    }
}
