namespace TalraRex.LiteNetLib
{
    /// <summary>
    /// Disabled is 0, so a default-constructed IPv6Mode means IPv4 only.
    /// </summary>
    public enum IPv6Mode
    {
        /// <summary>
        /// Only ipv4
        /// </summary>
        Disabled,
        /// <summary>
        /// Separate socket for ipv6
        /// </summary>
        SeparateSocket,
        /// <summary>
        /// IPv4 and IPv6 in dualmode socket
        /// </summary>
        DualMode
    }
}
