/*
 * Contract for types that write themselves to a NetDataWriter and read themselves back from a
 * NetDataReader.
 */
namespace TalraRex.LiteNetLib.Utils
{
    public interface INetSerializable
    {
        void Serialize(NetDataWriter writer);
        void Deserialize(NetDataReader reader);
    }
}
