/*
 * Result of a shutdown check: None, Success or WasConnected, numbered 0 to 2.
 */
namespace TalraRex.LiteNetLib
{
    internal enum ShutdownResult
    {
        None,
        Success,
        WasConnected
    }
}
