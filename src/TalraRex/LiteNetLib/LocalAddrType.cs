/*
 * Flags selecting local address families; All, 3, equals IPv4 | IPv6.
 */
using System;

namespace TalraRex.LiteNetLib
{
    [Flags]
    public enum LocalAddrType
    {
        IPv4 = 1,
        IPv6 = 2,
        All = 3
    }
}
