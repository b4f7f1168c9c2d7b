/*
 * NTP header values: leap indicator codes 0 to 3 fitting the two-bit field, and modes Client 3 and
 * Server 4.
 */
namespace TalraRex.LiteNetLib.Utils
{
    public enum NtpLeapIndicator
    {
        NoWarning = 0x00,
        LastMinuteHas61Seconds = 0x01,
        LastMinuteHas59Seconds = 0x02,
        AlarmCondition = 0x03
    }

    public enum NtpMode
    {
        Client = 0x03,
        Server = 0x04
    }
}
