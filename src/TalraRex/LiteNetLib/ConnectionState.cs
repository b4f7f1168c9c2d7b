/*
 * Byte bit flags for a connection's state, one bit each from 0x02 up; Any covers every bit except
 * Disconnected.
 */
using System;

namespace TalraRex.LiteNetLib
{
    [Flags]
    public enum ConnectionState : byte
    {
        Outgoing = (1 << 1), //0x02
        Connected = (1 << 2), //0x04
        ShutdownRequested = (1 << 3), //0x08
        Disconnected = (1 << 4), //0x10
        Any = Outgoing | Connected | ShutdownRequested //0x0E
    }
}
