/*
 * Callback handed the NtpPacket when an NTP response arrives.
 */
using TalraRex.LiteNetLib.Utils;

namespace TalraRex.LiteNetLib
{
    public interface INtpEventListener
    {
        void OnNtpResponse(NtpPacket packet);
    }
}
