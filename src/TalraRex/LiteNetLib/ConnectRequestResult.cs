namespace TalraRex.LiteNetLib
{
    /// <summary>
    /// None is 0 and is therefore the value before any result is assigned.
    /// </summary>
    internal enum ConnectRequestResult
    {
        None,
        P2PLose, //when peer connecting
        Reconnection, //when peer was connected
        NewConnection //when peer was disconnected
    }
}
