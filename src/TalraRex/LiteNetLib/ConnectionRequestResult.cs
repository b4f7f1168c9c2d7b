/*
 * Outcomes of handling a connection request: None, Accept, Reject or RejectForce, numbered 0 to 3.
 */
namespace TalraRex.LiteNetLib
{
    internal enum ConnectionRequestResult
    {
        None,
        Accept,
        Reject,
        RejectForce
    }
}
