namespace TalraRex.LiteNetLib
{
    /// <summary>
    /// Writes the copy's log lines through its own INetLogger (LiteNetLib's NetDebug.WriteError is not public).
    /// </summary>
    public static class NetDebug
    {
        public static INetLogger Logger;

        public static void WriteError(string str, params object[] args)
        {
            Logger?.WriteNet(NetLogLevel.Error, str, args);
        }
    }
}
