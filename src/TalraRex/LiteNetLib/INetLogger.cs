/*
 * Log levels plus one logging method taking a level, a format string and params arguments.
 */
namespace TalraRex.LiteNetLib
{
    public enum NetLogLevel
    {
        Warning,
        Error,
        Trace,
        Info
    }

    public interface INetLogger
    {
        void WriteNet(NetLogLevel level, string str, params object[] args);
    }
}
