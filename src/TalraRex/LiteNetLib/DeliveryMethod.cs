/*
 * Byte delivery modes whose values skip declaration order: Unreliable is 4, the others 0 to 3.
 */
namespace TalraRex.LiteNetLib
{
    public enum DeliveryMethod : byte
    {
        Unreliable = 4,
        ReliableUnordered = 0,
        Sequenced = 1,
        ReliableOrdered = 2,
        ReliableSequenced = 3
    }
}
